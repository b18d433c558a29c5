using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// Sits on every screen prefab. screenType is the screen's value in its controller's enum
    /// (MainMenuScreens, InGameScreens or RegistrationScreens); callers cast GetScreenType() to theirs.
    /// </summary>
    public class ScreenScript : MonoBehaviour
    {
        public int screenType;

        public RegistrationScreens registrationScreens
        {
            get { return (RegistrationScreens)screenType; }
        }

        public RegistrationScreens GetScreenType()
        {
            return registrationScreens;
        }

        /// <summary>Shows the screen, or closes it: a closed screen leaves its layer at the end of the frame.</summary>
        public void ToggleScreen(bool isShow)
        {
            if (isShow)
            {
                gameObject.SetActive(true);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
