/*
 * Shows the signed-in player's name, balance and avatar from DataManager each time the object is
 * enabled, so returning to this screen always shows current values. Choosing a game records its
 * type on GlobalGameManager and reopens the bet panel. Exiting tears down the singletons that
 * outlive scene loads and goes back to the first scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace tp
{
    /// <summary>
    /// The home screen after signing in: the player's name, balance and avatar, the game choice that
    /// opens its boot list, and the way back to the hub.
    /// </summary>
    public class HomeScreenManager : MonoBehaviour
    {
        public static HomeScreenManager instance;
        public GameObject findingTable, loadingpanel, error_win;
        public GameObject betPanel;
        public Sprite[] avtarSprite;
        /// <summary>
        /// The stake amounts offered for a table, from lowest to highest.
        /// </summary>
        public float[] entryFee = {1, 5, 10, 20, 50, 100, 150, 200, 500, 800, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000};
        public Image profileImg;
        public Text userNameTxt, amountTxt;

        void Awake()
        {
            // Overwritten by whichever instance wakes last, so only one home screen should exist
            // at a time.
            instance = this;
        }

        void OnEnable()
        {
            setHomeScreenValues();
        }

        public void setHomeScreenValues()
        {
            userNameTxt.text = DataManager.Instance.userName;
            // Formatted with exactly two decimals, so 12.5 shows as "12.50".
            amountTxt.text = DataManager.Instance.amount.ToString("0.00");
            // avtarId is 1-based and clamped from below: an id of 3 picks sprite index 2, while 0
            // or a negative id picks the first sprite.
            profileImg.sprite = avtarSprite[Mathf.Max(DataManager.Instance.avtarId, 1) - 1];
        }

        public void OnGameSelect(int gameType)
        {
            // The int from the UI button is cast straight to the enum, so each button's value must
            // match a Teenpatti_Games member.
            GlobalGameManager.instance.Teenpatti_GameType = (Teenpatti_Games)gameType;
            // Switching the panel off and then on runs its OnDisable and OnEnable again even when
            // it is already open, so it rebuilds for the newly chosen game type.
            betPanel.SetActive(false);
            betPanel.SetActive(true);
        }

        public void ExitGame()
        {
            // TestSocketIO marks its object DontDestroyOnLoad, so these objects would otherwise
            // survive the scene change. Destroying them makes the first scene build fresh ones.
            Destroy(GlobalGameManager.instance.gameObject);
            Destroy(TestSocketIO.Instance.gameObject);
            Destroy(DataManager.Instance.gameObject);
            SceneManager.LoadScene(0);
        }
    }
}
