// Stand-in for UnityEngine.Networking (UnityWebRequest, handlers), WWW and WWWForm: requests go out through
// HttpClient with their addresses rewritten by stubs/hosts.json, and finish on the frame loop's thread; while
// Application.internetReachability is NotReachable they fail as a connection error, as on an offline device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>stubs/hosts.json: every server address the code names, pointed at this machine.</summary>
    public static class HostMap
    {
        static List<KeyValuePair<string, string>> map;
        /// <summary>The file: GAMES_HOSTS, else stubs/hosts.json in the first folder upward that has one.</summary>
        public static string FilePath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAMES_HOSTS");
                if (!string.IsNullOrEmpty(env)) return env;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (File.Exists(Path.Combine(d.FullName, "stubs", "hosts.json"))) return Path.Combine(d.FullName, "stubs", "hosts.json");
                return null;
            }
        }
        static List<KeyValuePair<string, string>> Map
        {
            get
            {
                if (map == null)
                {
                    string file = FilePath;
                    map = file == null ? new List<KeyValuePair<string, string>>()
                        : JObject.Parse(File.ReadAllText(file)).Properties().Where(p => p.Value.Type == JTokenType.String)
                            .Select(p => new KeyValuePair<string, string>(p.Name.TrimEnd('/'), ((string)p.Value).TrimEnd('/')))
                            .OrderByDescending(p => p.Key.Length).ToList();
                }
                return map;
            }
        }
        public static string Rewrite(string url)
        {
            if (url == null) return null;
            foreach (var p in Map)
                if (url.StartsWith(p.Key, StringComparison.OrdinalIgnoreCase) && (url.Length == p.Key.Length || "/?:#".IndexOf(url[p.Key.Length]) >= 0 && (url[p.Key.Length] != ':' || p.Key.Count(ch => ch == ':') > 1)))
                    return p.Value + url.Substring(p.Key.Length);
            return url;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
        const string Boundary = "----UnityFormBoundary";
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream")); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", ContentType } }; } }
        internal string ContentType { get { return files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=" + Boundary; } }
        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
                var ms = new MemoryStream();
                void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (var f in fields) W("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                foreach (var f in files)
                {
                    W("--" + Boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length);
                    W("\r\n");
                }
                W("--" + Boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>The obsolete WWW: starts its request when made; a coroutine yields it until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest request;
        public WWW(string url) { request = Networking.UnityWebRequest.Get(url); request.SendWebRequest(); }
        public WWW(string url, WWWForm form) { request = Networking.UnityWebRequest.Post(url, form); request.SendWebRequest(); }
        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            request = new Networking.UnityWebRequest(url, postData == null ? "GET" : "POST", new Networking.DownloadHandlerBuffer(), postData == null ? null : new Networking.UploadHandlerRaw(postData));
            foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }
        public override bool keepWaiting { get { return !request.isDone; } }
        public bool isDone { get { return request.isDone; } }
        /// <summary>
        /// Progress is only ever 0 or 1 in this stub, while Unity reports fractional progress
        /// during a transfer.
        /// </summary>
        public float progress { get { return request.isDone ? 1f : 0f; } }
        public string url { get { return request.url; } }
        public string text { get { return request.isDone ? request.downloadHandler.text : ""; } }
        public byte[] bytes { get { return request.isDone ? request.downloadHandler.data : new byte[0]; } }
        public string error { get { return request.error; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
        public void Dispose() { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] received = new byte[0];
        public byte[] data { get { return received; } }
        public string text { get { return Encoding.UTF8.GetString(received); } }
        public bool isDone { get; internal set; }
        internal virtual void Receive(byte[] body) { received = body; isDone = true; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get; private set; }
        internal override void Receive(byte[] body)
        {
            base.Receive(body);
            var t = new Texture2D(2, 2);
            texture = t.LoadImage(body) ? t : null;
        }
        public static Texture2D GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerTexture)?.texture; }
    }
    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public string contentType { get; set; }
        public byte[] data { get { return payload; } }
        public void Dispose() { }
    }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { payload = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal void Finish() { Complete(); }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE";
        static readonly HttpClient client = new HttpClient();
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        public UnityWebRequest() { method = "GET"; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; }
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return result != Result.InProgress; } }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get { return (ulong)(downloadHandler?.data.Length ?? 0); } }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }
        public string GetRequestHeader(string name) { return headers.TryGetValue(name, out string v) ? v : null; }
        public string GetResponseHeader(string name) { return responseHeaders.TryGetValue(name.ToLowerInvariant(), out string v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { return new Dictionary<string, string>(responseHeaders); }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, "DELETE", new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Put(string uri, string body) { return Put(uri, Encoding.UTF8.GetBytes(body)); }
        public static UnityWebRequest Put(string uri, byte[] body) { return new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(body)); }
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            var r = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(form.data) { contentType = form.ContentType });
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""))) { contentType = "application/x-www-form-urlencoded" });
        }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            return new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType });
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var f in formFields) form.AddField(f.Key, f.Value);
            return Post(uri, form);
        }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            // A request built without a download handler gets a buffer here, so its body can still
            // be read. In Unity such a request keeps a null download handler and the body is
            // discarded.
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            bool offline = Application.internetReachability == NetworkReachability.NotReachable;
            Task.Run(() => offline ? throw new HttpRequestException("Network is unreachable") : SendAsync()).ContinueWith(t => EngineLoop.Post(() =>
            {
                if (t.IsFaulted)
                {
                    // Every failure, including a timeout or offline mode, gives this same error
                    // text here, while Unity's message depends on the cause, such as a timeout.
                    result = Result.ConnectionError;
                    error = "Cannot connect to destination host";
                    Debug.LogWarning("[net] " + method + " " + url + ": " + t.Exception.GetBaseException().Message);
                }
                else
                {
                    var (code, body) = t.Result;
                    responseCode = code;
                    downloadHandler.Receive(body);
                    result = code >= 400 ? Result.ProtocolError : Result.Success;
                    error = code >= 400 ? "HTTP/1.1 " + code + " " + ReasonPhrase(code) : null;
                }
                op.Finish();
            }));
            return op;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        async Task<(long, byte[])> SendAsync()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), HostMap.Rewrite(url));
            if (uploadHandler != null && uploadHandler.payload != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.payload);
                string type = headers.TryGetValue("Content-Type", out string ct) ? ct : uploadHandler.contentType ?? "application/octet-stream";
                message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
            }
            foreach (var h in headers)
                if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            // A timeout of zero falls back to 30 seconds here, whereas in Unity zero means the
            // request never times out.
            using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30)))
            {
                HttpResponseMessage response = await client.SendAsync(message, cts.Token);
                foreach (var h in response.Headers.Concat(response.Content.Headers)) responseHeaders[h.Key.ToLowerInvariant()] = string.Join(",", h.Value);
                return ((long)response.StatusCode, await response.Content.ReadAsByteArrayAsync());
            }
        }

        static string ReasonPhrase(long code)
        {
            return code == 400 ? "Bad Request" : code == 401 ? "Unauthorized" : code == 403 ? "Forbidden" : code == 404 ? "Not Found" : code == 500 ? "Internal Server Error" : "Error";
        }
        /// <summary>
        /// Abort does nothing here, while in Unity it stops the transfer and the request ends with
        /// an error.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null); }
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return GetTexture(uri); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public struct Scene
    {
        /// <summary>
        /// Every Scene value reports the active scene's name and index, because this struct holds
        /// no handle; isLoaded is always true.
        /// </summary>
        public string name { get { return EngineLoop.activeSceneName; } }
        public int buildIndex { get { return EngineLoop.activeSceneIndex; } }
        public bool isLoaded { get { return true; } }
        public GameObject[] GetRootGameObjects() { return EngineLoop.Roots.Where(g => !g.keptOnLoad).ToArray(); }
    }
    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded() { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
        public static int sceneCountInBuildSettings { get { return EngineLoop.SceneCount; } }
        public static Scene GetActiveScene() { return new Scene(); }
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestScene(EngineLoop.SceneName(sceneBuildIndex)); }
        public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
        /// <summary>
        /// The mode is ignored, so an additive load replaces the current scene as a single load
        /// does, unlike Unity, which keeps the scenes already loaded; sceneLoaded always passes
        /// Single.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineLoop.RequestScene(EngineLoop.SceneName(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineLoop.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
    }
}
