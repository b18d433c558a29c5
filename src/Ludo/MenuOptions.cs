/*
 * Handles a screen whose only button action is "back" to the main menu, honouring and then setting
 * MainMenuController's shared button lock like the other menu handlers.
 */
using UnityEngine;

namespace Ludo
{
    public class MenuOptions : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }
        public void OnClickOnButton(string eventName)
        {
            if (MainMenuController.instance.ISButtonLock())
            {
                return;
            }
            SoundManager.instance.PlaySound(Sounds.Click);
            MainMenuController.instance.ToggleButtonLock(true);
            // Event names other than "back" do nothing but still leave the lock set.
            switch (eventName)
            {
                case "back":
                    MainMenuController.instance.ShowScreen(MainMenuScreens.MainMenu);
                    break;

            }
        }

    }
}
