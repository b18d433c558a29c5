/*
 * Shows and edits the player's settings. Start loads a SettingsData from GlobalGameManager, wires
 * the buttons to handlers in code, and draws the current state with UpdateData. Each toggle
 * handler flips one field and updates its sprite or tick; SaveSettingsAndApply then writes the
 * whole object back and refreshes sounds. The remaining buttons log out, share the referral code
 * or return to the Ludo menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class KhiladiSettings : MonoBehaviour
    {
        /// <summary>
        /// Kept for the screen's lifetime and written back in full on each change, so every save
        /// stores all toggles together.
        /// </summary>
        private SettingsData settingsData;
        public Image musicImage, notification, vibration, gameChat;
        public Sprite onSprite, offSprite;
        public Button musicButton, notificationButton, vibrationButton, gameChatButton, OnlineStatus, BuddyRequest, FriendsNotification, FacebookLogout, BackButton;
        public GameObject statusTick, buddyTick, friendsTick;

        private void Start()
        {
            // Must be loaded before UpdateData and before any click, since every toggle handler
            // reads and writes this object.
            settingsData = GlobalGameManager.instance.GetSettingsData();
            musicButton.onClick.AddListener(() => OnclickMusic());
            notificationButton.onClick.AddListener(() => OnclickNotification());
            vibrationButton.onClick.AddListener(() => OnClickOnVirbation());
            gameChatButton.onClick.AddListener(() => OnClickOnGameChat());
            OnlineStatus.onClick.AddListener(() => OnClickOnOnlineSTatus());
            BuddyRequest.onClick.AddListener(() => OnClickOnBuddyRequest());
            FriendsNotification.onClick.AddListener(() => OnClickOnFriendsNotification());
            FacebookLogout.onClick.AddListener(() => OnClickOnFacebookLogout());
            BackButton.onClick.AddListener(() => OnCLickOnBack());
            UpdateData();
        }

        public void shareroomcode()
        {
            // Passes the player's referral code to the native share helper.
            NativeFunctionalityIntegration.SharedInstance.ShareReferalCode(GlobalGameManager.instance.GetPlayerPersonalDetails().referralCode);
        }


        private void OnCLickOnBack()
        {
            MainMenuController.instance.ShowScreen(MainMenuScreens.LudoMenu);
        }

        private void OnClickOnFacebookLogout()
        {
            // Logs out first, then switches to the login subscreen.
            GlobalGameManager.instance.LogOut();
            MainMenuController.instance.ShowRegistrionSubScreen(RegistrationScreens.Login);
        }

        /// <summary>
        /// Four settings are shown as on or off sprites and three as tick objects. This method only
        /// reads settingsData and saves nothing.
        /// </summary>
        private void UpdateData()
        {
            if (settingsData.isMusicOn == true)
            {
                musicImage.sprite = onSprite;
            }
            else
            {
                musicImage.sprite = offSprite;
            }
            if (settingsData.notification == true)
            {
                notification.sprite = onSprite;
            }
            else
            {
                notification.sprite = offSprite;
            }
            if (settingsData.vibration == true)
            {
                vibration.sprite = onSprite;
            }
            else
            {
                vibration.sprite = offSprite;
            }
            if (settingsData.gameChat == true)
            {
                gameChat.sprite = onSprite;
            }
            else
            {
                gameChat.sprite = offSprite;
            }
            statusTick.SetActive(settingsData.OnlineStatus);
            buddyTick.SetActive(settingsData.BuddyRequest);
            friendsTick.SetActive(settingsData.FriendsNotification);
        }

        private void OnClickOnOnlineSTatus()
        {
            // Each tick toggle flips its flag, mirrors it on the tick object and saves at once.
            settingsData.OnlineStatus = !settingsData.OnlineStatus;
            statusTick.SetActive(settingsData.OnlineStatus);
            SaveSettingsAndApply();
        }

        private void OnClickOnBuddyRequest()
        {
            settingsData.BuddyRequest = !settingsData.BuddyRequest;
            buddyTick.SetActive(settingsData.BuddyRequest);
            SaveSettingsAndApply();
        }

        private void OnClickOnFriendsNotification()
        {
            settingsData.FriendsNotification = !settingsData.FriendsNotification;
            friendsTick.SetActive(settingsData.FriendsNotification);
            SaveSettingsAndApply();
        }

        private void OnClickOnGameChat()
        {
            settingsData.gameChat = !settingsData.gameChat;
            if (settingsData.gameChat == true)
            {
                gameChat.sprite = onSprite;
            }
            else
            {
                gameChat.sprite = offSprite;
            }
            SaveSettingsAndApply();
        }

        private void OnclickNotification()
        {
            settingsData.notification = !settingsData.notification;
            if (settingsData.notification == true)
            {
                notification.sprite = onSprite;
            }
            else
            {
                notification.sprite = offSprite;
            }
            SaveSettingsAndApply();
        }

        /// <summary>
        /// Called after every toggle; it stores the settings first and then refreshes sounds.
        /// </summary>
        void SaveSettingsAndApply()
        {
            GlobalGameManager.instance.SetSettingsData(settingsData);
            SoundManager.instance.UpdateSounds(false);
        }

        private void OnclickMusic()
        {
            settingsData.isMusicOn = !settingsData.isMusicOn;
            if (settingsData.isMusicOn == true)
            {
                musicImage.sprite = onSprite;
            }
            else
            {
                musicImage.sprite = offSprite;
            }
            SaveSettingsAndApply();
        }

        private void OnClickOnVirbation()
        {
            settingsData.vibration = !settingsData.vibration;
            if (settingsData.vibration == true)
            {
                vibration.sprite = onSprite;
            }
            else
            {
                vibration.sprite = offSprite;
            }
            // Vibration is also applied to SoundManager directly, before the save that the other
            // toggles rely on.
            SoundManager.instance.SetVibrate(settingsData.vibration);

            SaveSettingsAndApply();
        }
    }
}
