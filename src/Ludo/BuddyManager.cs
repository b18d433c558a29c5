/*
 * Shows the buddy list from BuddyList in Container and highlights one of two tab buttons. Both
 * tabs rebuild the same list and differ only in which ButtonUIManager image gets the highlight
 * sprite. Start simulates a click on the buddy tab so that view appears first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;


namespace Ludo
{
    [Serializable]
    public class ButtonUIManager
    {
        public Text HeaderText;
        public Sprite[] ButtonBg;
        public Image[] ButtonImages;

        /// <summary>
        /// Resets every image to ButtonBg[0], then gives the chosen one ButtonBg[1]. ButtonBg needs
        /// at least two sprites, and index must be a valid ButtonImages index.
        /// </summary>
        public void OnClickChangeButtonBg(int index)
        {
            for (int i = 0; i < ButtonImages.Length; i++)
            {
                ButtonImages[i].sprite = ButtonBg[0];
            }
            ButtonImages[index].sprite = ButtonBg[1];
        }
    }
    public class BuddyManager : MonoBehaviour
    {
        public List<BuddyData> BuddyList;
        [SerializeField] public ButtonUIManager _buttonManager = new ButtonUIManager();
        public Button FbButton;
        public Button BuddyButton;

        public GameObject BuddyPrefab;
        public Transform Container;
        public ButtonUIManager ButtonManager => _buttonManager;

        private void Start()
        {
            FbButton.onClick.AddListener(() => { SpawnBuddyList(BuddyList); _buttonManager.OnClickChangeButtonBg(0); });
            BuddyButton.onClick.AddListener(() => { SpawnBuddyList(BuddyList); _buttonManager.OnClickChangeButtonBg(1); });
            // Invoke runs the listener just added, so the list is built and the buddy tab
            // highlighted before any user input.
            BuddyButton.onClick.Invoke();
        }

        public void OnClickBackButton()
        {
            MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
        }

        void ClearContainer()
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same during
            // this loop and every child is reached.
            for (int i = 0; i < Container.childCount; i++)
            {
                Destroy(Container.GetChild(i).gameObject);
            }
        }
        void SpawnBuddyList(List<BuddyData> buddyList)
        {
            ClearContainer();
            for (int i = 0; i < buddyList.Count; i++)
            {
                GameObject row = Instantiate(BuddyPrefab, Container);
                BuddyData buddy = buddyList[i];
                // Rows alternate backgrounds: even indexes are transparent and odd ones are white.
                row.GetComponent<Image>().color = (i % 2 == 0) ? Color.clear : Color.white;
                InitiatPrefab(row, buddy);
            }
        }
        void InitiatPrefab(GameObject gm, BuddyData dt)
        {
            // The prefab needs children named "Image", "Button" and "Text"; the Button child's
            // Image shows the entry's AddButton sprite.
            gm.transform.Find("Image").GetComponent<Image>().sprite = dt.profile;
            gm.transform.Find("Button").GetComponent<Image>().sprite = dt.AddButton;
            gm.transform.Find("Text").GetComponent<Text>().text = dt.name;
        }
    }
    [Serializable]
    public class BuddyData
    {
        public String name;
        public Sprite profile;
        public Sprite AddButton;
        public Action OnAction;
    }
}
