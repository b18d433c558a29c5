/*
 * Signs the player in through the Facebook SDK and passes the profile to RegistrationManager.
 * Login asks for public_profile and email read permissions. If the user ends up logged in, it
 * queries id, name and email and fills a SocialRegistrationDTO flagged as Facebook, with an empty
 * profile URL.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace Ludo
{
    public class FacebookHandller : MonoBehaviour
    {
        public static FacebookHandller instance;

        private void Awake()
        {
            instance = this;
        }

        public void Login()
        {
            FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, result =>
            {
                // When the user is not logged in after the dialog, the method ends without any
                // callback to RegistrationManager.
                if (!FB.IsLoggedIn)
                {
                    return;
                }
                FB.API("/me?fields=id,name,email", HttpMethod.GET, profile =>
                {
                    SocialRegistrationDTO dto = new SocialRegistrationDTO();
                    dto.userId = profile.ResultDictionary["id"].ToString();
                    dto.name = profile.ResultDictionary["name"].ToString();
                    dto.email = profile.ResultDictionary["email"].ToString();
                    dto.profileurl = "";
                    dto._isFB = true;
                    RegistrationManager.instance.OnSocialLoginCompleted(dto);
                });
            });
        }

        public void LogOut()
        {
            FB.LogOut();
        }
    }
}
