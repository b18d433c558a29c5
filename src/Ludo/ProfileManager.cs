/*
 * Fills the profile screen from the player details stored in GlobalGameManager: the name, mobile
 * number, balance with an "Rs" suffix, the shared profile sprite and a list of win/loss rows.
 * Start reads the data, appends three IdValue rows to profileElementData and spawns one
 * ScrollViewSpawner element per entry. Avatar picks and downloaded profile images write to the
 * static GlobalGameManager.userProfileSprite, which other screens read. Button handlers go through
 * MainMenuController's button lock and screen switching.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class ProfileManager : ScrollViewSpawner
    {
        public GameObject avatarsPopUP;

        [SerializeField] Image ProfileImage = default;
        [SerializeField] Text Username = default;
        public List<IdValue> profileElementData = new List<IdValue>();
        public Text Username2, mobile_no, balance, accountno;
        private PlayerProgressData playerProgressData;
        private PlayerPersonalDetails playerGameDetails;
        void Start()
        {
            playerProgressData = GlobalGameManager.instance.GetPlayerProgressData();
            playerGameDetails = GlobalGameManager.instance.GetPlayerPersonalDetails();
            Username.text = playerGameDetails.userName;
            Username2.text = playerGameDetails.userName;
            mobile_no.text = playerGameDetails.mobileNo;
            balance.text = playerGameDetails.coins + "Rs";
            accountno.text = "";
            ProfileImage.sprite = GlobalGameManager.userProfileSprite;
            // The result of GetUserLevel is passed to AddElementData, whose rows are built only
            // from playerGameDetails.
            float[] level = System.Array.ConvertAll(Utility.GetUserLevel(playerProgressData), v => (float)v);
            AddElementData(level);
            SpawnAllElements();
        }

        public void logout()
        {
            GlobalGameManager.instance.LogOut();
            MainMenuController.instance.ShowRegistrionSubScreen(RegistrationScreens.Login);
            // Runs after the login screen is shown and removes every stored PlayerPrefs key, not
            // only the ones for this player.
            PlayerPrefs.DeleteAll();
        }

        public void OnClickOnClose()
        {
            MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
        }

        /// <summary>
        /// Appends rather than replaces, so any entries already in profileElementData stay ahead of
        /// these three rows. Total Games is computed as totalLoss + totalWin inside the
        /// interpolation.
        /// </summary>
        private void AddElementData(float[] playerLevel)
        {
            profileElementData.Add(new IdValue() { id = "Total Games ", value = $"{playerGameDetails.totalLoss + playerGameDetails.totalWin}" });
            profileElementData.Add(new IdValue() { id = "Total Wins ", value = $"{playerGameDetails.totalWin}" });
            profileElementData.Add(new IdValue() { id = "Total Lose ", value = $"{playerGameDetails.totalLoss}" });
        }

        /// <summary>
        /// Clearing first keeps a second call from leaving old rows next to the new ones.
        /// </summary>
        void SpawnAllElements()
        {
            ClearContainer();
            SpawnElement();
        }

        void SpawnElement()
        {
            for (int i = 0; i < profileElementData.Count; i++)
            {
                // base.SpawnElement is called explicitly because this class declares its own
                // parameterless SpawnElement, which hides the base one.
                GameObject element = base.SpawnElement();

                // Each spawned element must have children named "ID" and "value" that carry Text
                // components.
                element.transform.Find("ID").GetComponent<Text>().text = profileElementData[i].id;
                element.transform.Find("value").GetComponent<Text>().text = profileElementData[i].value;
            }
        }

        public void OnClickOnButton(string eventName)
        {
            if (MainMenuController.instance.ISButtonLock())
            {
                Debug.Log("Button is lock");
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            // The lock is set before the switch. While it stays set, every later click returns at
            // the check above, including clicks with unhandled event names.
            MainMenuController.instance.ToggleButtonLock(true);

            switch (eventName)
            {
                case "back":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.PlayerProfileMenu);
                    break;
                case "closeAvatar":
                    avatarsPopUP.SetActive(false);
                    break;
                case "changePhoto":
                    avatarsPopUP.SetActive(true);
                    break;
                case "invite":
                    NativeFunctionalityIntegration.SharedInstance.ShareReferalCode(GlobalGameManager.instance.GetPlayerPersonalDetails().referralCode);
                    break;

                default:
                    Debug.LogError("UnHandlled Event found in playerProfileManager = " + eventName);
                    break;
            }
        }

        public void OnClickOnAvatar(Image avatarImage)
        {
            avatarsPopUP.SetActive(false);
            ProfileImage.sprite = avatarImage.sprite;
            // Only the sprite's name is stored in progress data. The sprite itself goes to the
            // static userProfileSprite, which the winner screen also uses for the local player's
            // photo.
            playerProgressData.profilePicture = avatarImage.sprite.name ?? "";
            GlobalGameManager.userProfileSprite = avatarImage.sprite;
        }

        public void OnImageDownloadComplete(Sprite downloadedSprite, string imageName)
        {
            // Only a non-null image tagged "profile" replaces the shared sprite; the Image on this
            // screen is not updated here.
            if (imageName == "profile" && downloadedSprite != null)
            {
                GlobalGameManager.userProfileSprite = downloadedSprite;
            }
        }
    }

    /// <summary>
    /// Label/value pair for one profile row.
    /// </summary>
    public class IdValue
    {
        public string id;
        public string value;
    }
}
