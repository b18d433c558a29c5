// Stand-in for PlayerPrefs (a JSON file in Application.persistentDataPath), JsonUtility (handing on to
// Newtonsoft.Json with Unity's rules) and Resources (blank placeholders named after their path; a text
// asset is read from a Resources folder when one ships it).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity storage in three parts. PlayerPrefs keeps typed JSON tokens loaded lazily
    /// from one file. JsonUtility serializes public and SerializeField fields through
    /// Newtonsoft.Json. Resources returns placeholder objects and reads text from disk only for
    /// text assets.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, JToken> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JToken>();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        /// <summary>
        /// Every set or delete rewrites the file at once; Unity writes changes on Save or when the
        /// application quits.
        /// </summary>
        static void Set(string key, JToken value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, new JValue(value)); }
        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out JToken v) && v.Type == JTokenType.Float ? (float)v : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    public static class JsonUtility
    {
        sealed class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var members = new List<MemberInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)));
                return members;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Error = (s, e) => { e.ErrorContext.Handled = e.CurrentObject != null; },
        };
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }
        public static void FromJsonOverwrite(string json, object target) { JsonConvert.PopulateObject(json, target, settings); }
    }

    public static class Resources
    {
        /// <summary>Folders searched for shipped text assets: GAMES_RESOURCES (':'-separated), else ./Resources.</summary>
        static IEnumerable<string> Roots
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAMES_RESOURCES");
                return string.IsNullOrEmpty(env) ? new[] { Path.Combine(AppContext.BaseDirectory, "Resources") } : env.Split(':');
            }
        }
        static string ShippedText(string path)
        {
            foreach (string root in Roots)
                foreach (string ext in new[] { ".txt", ".json", ".csv", "" })
                {
                    string file = Path.Combine(root, path + ext);
                    if (File.Exists(file)) return File.ReadAllText(file);
                }
            return null;
        }
        static Object Placeholder(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                string text = ShippedText(path);
                return text == null ? null : new TextAsset(text) { name = name };
            }
            if (type == typeof(Sprite) || type == typeof(Object)) return Sprite.Blank(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(GameObject)) return null;
            return null;
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            // A missing path still gives a blank sprite, and a GameObject always gives null; Unity
            // returns null when no asset exists at the path and the stored prefab when one does.
            if (type == typeof(Object)) return ShippedText(path) is string t ? new TextAsset(t) { name = Path.GetFileName(path) } : Sprite.Blank(Path.GetFileName(path));
            return Placeholder(path, type);
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>Every asset of the folder: the shipped files listed there, else ten blank placeholders.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var names = Roots.Where(r => Directory.Exists(Path.Combine(r, path)))
                .SelectMany(r => Directory.GetFiles(Path.Combine(r, path))).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n).ToList();
            // An empty or missing folder yields ten blank placeholders, where Unity returns an
            // empty array.
            if (names.Count == 0) names = Enumerable.Range(0, 10).Select(i => path + "_" + i).ToList();
            return names.Select(n => (T)(Placeholder(path + "/" + n, typeof(T)) ?? Placeholder(n, typeof(Sprite)))).ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll<Sprite>(path); }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
