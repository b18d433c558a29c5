using System;
using LitJson;

namespace Ludo
{
    /// <summary>
    /// Google sign-in: there is no Google account here, so it never signs in by itself. It hands
    /// RegistrationManager the account that the GAMES_GOOGLE setting gives (JSON: id, name, email),
    /// and cancels without it.
    /// </summary>
    public static class GoogleHandller
    {
        public static void Login()
        {
            string json = Environment.GetEnvironmentVariable("GAMES_GOOGLE");
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonData account = JsonMapper.ToObject(json);
            RegistrationManager.instance.OnSocialLoginCompleted(new SocialRegistrationDTO { userId = account["id"].ToString(), name = account["name"].ToString(), email = account["email"].ToString(), profileurl = "" });
        }
    }
}
