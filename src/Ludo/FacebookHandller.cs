using System;
using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// The Facebook sign-in. There is no Facebook here: Login never signs in by itself; it hands
    /// RegistrationManager.OnSocialLoginCompleted the account the GAMES_SOCIAL_LOGIN setting names
    /// ("id,name,email"), and without the setting it only writes that nobody signed in.
    /// </summary>
    public class FacebookHandller : MonoBehaviour
    {
        public static FacebookHandller instance;

        private void Awake()
        {
            instance = this;
        }

        public void Login()
        {
            string account = Environment.GetEnvironmentVariable("GAMES_SOCIAL_LOGIN");
            Debug.Log("[native] Facebook Login: " + (string.IsNullOrEmpty(account) ? "nobody signed in" : account));
            if (!string.IsNullOrEmpty(account))
            {
                string[] parts = account.Split(',');
                SocialRegistrationDTO dto = new SocialRegistrationDTO();
                dto.userId = parts[0];
                dto.name = parts.Length > 1 ? parts[1] : "";
                dto.email = parts.Length > 2 ? parts[2] : "";
                dto.profileurl = "";
                dto._isFB = true;
                RegistrationManager.instance.OnSocialLoginCompleted(dto);
            }
        }

        public void LogOut()
        {
            Debug.Log("[native] Facebook LogOut");
        }
    }
}
