// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, Input, SystemInfo, Handheld and
// the serialization attributes. Native calls write one log line saying what was asked.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's static runtime services with values a host can set. Time moves only through
    /// Advance, and Debug prints to standard output and raises Application.logMessageReceived.
    /// Input reports keys given to PressKey during the following frame only.
    /// </summary>
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return EngineLoop.frame; } }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.Raise(text, type == LogType.Exception ? Environment.StackTrace : "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        /// <summary>
        /// The stack trace passed on is the current call stack, not the exception's own trace that
        /// Unity reports.
        /// </summary>
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
        public static void Break() { }
    }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8, LinuxPlayer = 13, WindowsEditor = 7 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string text, string stack, LogType type) { logMessageReceived?.Invoke(text, stack, type); }

        static string dataPath;
        /// <summary>The data folder (PlayerPrefs and files): GAMES_DATA_DIR, else ~/.local/share/games-client.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAMES_DATA_DIR");
                    if (string.IsNullOrEmpty(dataPath))
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "games-client");
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
            set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }
        public static string dataPathRoot { get { return AppContext.BaseDirectory; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.games.client";
        public static string productName { get; set; } = "Games";
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always reports Android, a mobile player and not the editor, whatever the host is; Unity
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static bool quitRequested { get; private set; }
        public static event Action quitting;
        public static void OpenURL(string url) { Console.Out.WriteLine("[native] OpenURL " + url); }
        public static void Quit()
        {
            Console.Out.WriteLine("[native] Application.Quit");
            quitRequested = true;
            quitting?.Invoke();
        }
        /// <summary>
        /// The exit code is dropped; Unity uses it as the process exit code.
        /// </summary>
        public static void Quit(int exitCode) { Quit(); }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        /// <summary>
        /// Fixed at 320; Unity reports the device's dpi, or 0 when it is unknown.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323, Mouse1 = 324
    }

    /// <summary>Keys and the pointer: nothing is read from a device; a host or test presses keys for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static int downFrame = -1;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return 0; } }
        public static bool anyKeyDown { get { return downFrame == EngineLoop.frame && down.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return downFrame == EngineLoop.frame && down.Contains(key); }
        /// <summary>
        /// Unlike Unity, where GetKey stays true while a key is held, a key counts as held only on
        /// the frame it is pressed, and key-up and touches never occur.
        /// </summary>
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return downFrame == EngineLoop.frame && down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetMouseButtonDown(button); }
        public static bool GetMouseButtonUp(int button) { return false; }
        /// <summary>Holds the key down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (downFrame != EngineLoop.frame + 1) down.Clear();
            downFrame = EngineLoop.frame + 1;
            down.Add(key);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "host"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string processorType { get { return Environment.ProcessorCount + " cores"; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.Out.WriteLine("[native] Handheld.Vibrate"); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    /// <summary>
    /// Unity adds the required component when this one is added; here the attribute does nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}
