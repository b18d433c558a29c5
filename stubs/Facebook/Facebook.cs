// Stand-in for the Facebook SDK for Unity (Facebook.Unity): it never signs in by itself. The account
// is the run's setting GAMES_FACEBOOK, the JSON of what the Graph API would give for it:
// {"id", "name", "email", "friends": [{"id", "name"}]}. LogInWithReadPermissions hands the callback
// that account (cancelled when the setting is unset), and API answers /me and /me/friends from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public static class FB
    {
        public static bool IsLoggedIn { get; private set; }

        static Dictionary<string, object> Account()
        {
            string json = Environment.GetEnvironmentVariable("GAMES_FACEBOOK");
            if (string.IsNullOrEmpty(json)) return null;
            using (JsonDocument doc = JsonDocument.Parse(json)) return (Dictionary<string, object>)Value(doc.RootElement);
        }

        static object Value(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Value).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>
        /// Permissions are ignored here, unlike the SDK, which asks for them in a login dialog; the
        /// callback runs before this returns, with user_id taken from the account's id.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Dictionary<string, object> account = Account();
            IsLoggedIn = account != null;
            var result = new Result { Cancelled = account == null };
            if (account != null) result.ResultDictionary["user_id"] = account["id"];
            callback?.Invoke(result);
        }

        /// <summary>
        /// The method argument is ignored, and only /me and /me/friends are answered, from the
        /// account setting, where the SDK sends any query to the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            Dictionary<string, object> account = IsLoggedIn ? Account() : null;
            var result = new Result();
            if (account == null) result.Error = "not logged in";
            else if (query.StartsWith("/me/friends")) result.ResultDictionary["data"] = account.TryGetValue("friends", out object friends) ? friends : new List<object>();
            else if (query.StartsWith("/me")) result.ResultDictionary = account.Where(p => p.Key != "friends").ToDictionary(p => p.Key, p => p.Value);
            else result.Error = "no such query: " + query;
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }
    }
}
