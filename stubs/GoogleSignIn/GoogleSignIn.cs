// Stand-in for Google sign-in: there is no Google account here, so it never signs in by itself. SignIn hands
// the callback the account that the run's setting GAMES_GOOGLE gives (JSON: {"id", "name", "email"}); without
// the setting the sign-in is cancelled and the callback is not called.
using System;
using System.Text.Json;

namespace GoogleSignIn
{
    public class GoogleAccount
    {
        public string Id, Name, Email;
    }

    public static class GoogleAuth
    {
        public static void SignIn(Action<GoogleAccount> signedIn)
        {
            string json = Environment.GetEnvironmentVariable("GAMES_GOOGLE");
            if (string.IsNullOrEmpty(json)) return;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement account = doc.RootElement;
                signedIn(new GoogleAccount { Id = account.GetProperty("id").GetString(), Name = account.GetProperty("name").GetString(), Email = account.GetProperty("email").GetString() });
            }
        }
    }
}
