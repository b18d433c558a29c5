/*
 * Backs the in-game settings panel. It reads the shared SettingsData from GlobalGameManager, wires
 * each button to a toggle and keeps each on/off sprite in step with its flag. Each toggle flips
 * one flag, swaps its sprite, hands the data back and asks SoundManager to reapply sounds.
 * Vibration and chat also notify their own receivers first.
 */
using System.Collections.Generic; using UnityEngine.UI;
namespace Ludo
{
    using UnityEngine;

    public class SetingsInGame : MonoBehaviour
    {

        /// <summary>
        /// Obtained from GetSettingsData in Start; the toggles change it, and SaveSettingsAndApply
        /// hands it back.
        /// </summary>
        SettingsData settingsData;
        public Button musicButton;
        public Button notificationButton;
        public Button vibrationButton;
        public Button BackButton;
        public Button gameChatButton;
        public Image musicImage;
        public Image notification;
        public Image vibration, gameChat;
        public Sprite onSprite, offSprite;
        void Start()
        {
            settingsData = GlobalGameManager.instance.GetSettingsData();
            musicButton.onClick.AddListener(() => { OnclickMusic(); });
            notificationButton.onClick.AddListener(() => { OnclickNotification(); });
            vibrationButton.onClick.AddListener(() => { OnClickOnVirbation(); });
            gameChatButton.onClick.AddListener(() => { OnClickOnGameChat(); });
            BackButton.onClick.AddListener(() => { OnCLickOnBack(); });
            // Sprites are synced once when the panel opens; after that each toggle updates its own
            // sprite.
            UpdateData();
        }
        void OnCLickOnBack()
        {
            // Closing only destroys the panel, because each toggle has already saved its change.
            InGameUiManager.instance.DestroyOldScreen(InGameScreens.Settings);
        }
        void OnClickOnGameChat()
        {
            settingsData.gameChat = !settingsData.gameChat;
            // The chat event is raised after the flip and before the data is stored.
            settingsData.CallChatEVent();
            if (settingsData.gameChat)
                gameChat.sprite = onSprite;
            else
                gameChat.sprite = offSprite;
            SaveSettingsAndApply();
        }
        private void SaveSettingsAndApply()
        {
            // Stores the settings first and then reapplies sounds, so the music toggle takes
            // effect at once.
            GlobalGameManager.instance.SetSettingsData(this.settingsData);
            SoundManager.instance.UpdateSounds();
        }

        private void UpdateData()
        {
            if (settingsData.isMusicOn)
            {
                musicImage.sprite = onSprite;
            }
            else
            {
                musicImage.sprite = offSprite;
            }
            if (settingsData.notification)
                notification.sprite = onSprite;
            else
                notification.sprite = offSprite;
            if (settingsData.vibration)
                vibration.sprite = onSprite;
            else
                vibration.sprite = offSprite;
            if (settingsData.gameChat)
                gameChat.sprite = onSprite;
            else
                gameChat.sprite = offSprite;
        }

        private void OnclickNotification()
        {
            settingsData.notification = !settingsData.notification;
            if (settingsData.notification)
                notification.sprite = onSprite;
            else
                notification.sprite = offSprite;
            SaveSettingsAndApply();
        }

        private void OnclickMusic()
        {
            settingsData.isMusicOn = !settingsData.isMusicOn;
            if (settingsData.isMusicOn)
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
            if (settingsData.vibration)
                vibration.sprite = onSprite;
            else
                vibration.sprite = offSprite;
            // Vibration is applied directly to SoundManager before the common save.
            SoundManager.instance.SetVibrate(settingsData.vibration);
            SaveSettingsAndApply();
        }
    }
}
