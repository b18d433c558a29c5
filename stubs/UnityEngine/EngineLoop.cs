// The engine host's part of the Unity stand-in: the scene's root objects, the frame loop in Unity's order
// (Awake/OnEnable on activation, Start before the first Update, Update, coroutines, Invoke, LateUpdate,
// end-of-frame coroutines, Destroy), the queue that network callbacks are posted to, and the scene table.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> scenesByName = new Dictionary<string, Action>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static GameObject assetHolder;
        static string pendingScene;
        static AsyncOperation pendingSceneOperation;
        internal static int frame;
        internal static string activeSceneName = "";
        internal static int activeSceneIndex = -1;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float repeat; }

        public static int MainThreadId { get; private set; } = Thread.CurrentThread.ManagedThreadId;
        internal static IEnumerable<GameObject> Roots { get { return roots; } }

        /// <summary>Where prefabs live: an inactive holder outside the scene, so they never run.</summary>
        public static Transform Assets
        {
            get
            {
                if (assetHolder == null)
                {
                    assetHolder = new GameObject("[Assets]", true);
                    roots.Remove(assetHolder);
                    assetHolder.activeSelfField = false;
                }
                return assetHolder.transform;
            }
        }
        internal static bool IsAssetHolder(GameObject go) { return go == assetHolder; }
        internal static void AddRoot(GameObject go) { if (go != assetHolder && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>Runs an action on the loop's thread at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        // Scene table: the host registers the scenes by build index order and name.
        public static void DefineScene(int buildIndex, string name, Action build)
        {
            while (sceneNames.Count <= buildIndex) sceneNames.Add(null);
            sceneNames[buildIndex] = name;
            scenesByName[name] = build;
        }
        public static void DefineScene(string name, Action build) { DefineScene(Math.Max(sceneNames.Count, 10), name, build); }
        internal static int SceneIndex(string name) { return sceneNames.IndexOf(name); }
        internal static string SceneName(int index) { return index >= 0 && index < sceneNames.Count ? sceneNames[index] : null; }
        internal static int SceneCount { get { return sceneNames.Count(n => n != null); } }
        internal static AsyncOperation RequestScene(string name)
        {
            if (name == null || !scenesByName.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            pendingScene = name;
            pendingSceneOperation = new AsyncOperation();
            return pendingSceneOperation;
        }
        /// <summary>Loads a scene at once: destroys the objects not kept on load and builds the scene.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject root in roots.ToList())
                if (!root.keptOnLoad) DestroyNow(root);
            activeSceneName = name;
            activeSceneIndex = SceneIndex(name);
            Time.levelLoadTime = Time.time;
            scenesByName[name]();
            SceneManagement.SceneManager.RaiseSceneLoaded();
        }

        // Lifecycle
        internal static void Created(GameObject go) { Sync(go); }
        internal static void ComponentAdded(Component c) { if (c is MonoBehaviour) Sync(c.gameObject, false); }
        internal static void ActivationChanged(GameObject go, bool wasActive) { if (wasActive != go.activeInHierarchy) Sync(go); }
        internal static void EnabledChanged(MonoBehaviour mb, bool enabled) { SyncOne(mb); }

        static void Sync(GameObject go, bool subtree = true)
        {
            IEnumerable<Transform> ts = subtree ? go.transform.SelfAndDescendants() : new[] { go.transform };
            foreach (Transform t in ts.ToList())
                foreach (Component c in t.gameObject.components.ToList())
                    if (c is MonoBehaviour mb) SyncOne(mb);
        }

        static void SyncOne(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObject == null) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    CallMessage(mb, "Awake", null);
                    if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
                }
                if (mb.enabled && !live.Contains(mb))
                {
                    live.Add(mb);
                    if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
                    CallMessage(mb, "OnEnable", null);
                }
                else if (!mb.enabled && live.Contains(mb))
                {
                    live.Remove(mb);
                    CallMessage(mb, "OnDisable", null);
                }
            }
            else if (live.Contains(mb))
            {
                live.Remove(mb);
                CallMessage(mb, "OnDisable", null);
                StopAllCoroutines(mb);
            }
        }

        internal static void CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            string key = type.FullName + "." + name + withArg;
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => withArg == (x.GetParameters().Length == 1) ? 0 : 1).FirstOrDefault();
            return methodCache[key] = m;
        }

        // Destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                foreach (Transform t in go.transform.SelfAndDescendants().ToList()) t.gameObject.destroyed = true;
                go.transform.DetachForDestroy();
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (live.Remove(mb)) CallMessage(mb, "OnDisable", null);
                if (mb.awoken) CallMessage(mb, "OnDestroy", null);
                StopAllCoroutines(mb);
                invokes.RemoveAll(i => i.owner == mb);
                pendingStart.Remove(mb);
            }
            c.destroyed = true;
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        internal static void StopCoroutine(MonoBehaviour owner, object key)
        {
            foreach (Coroutine c in coroutines.ToList())
                if (c.owner == owner && (c == key as Coroutine || c.root == key || (key is string s && c.methodName == s))) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.owner == owner) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = frame;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; break; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                c.waiting = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime wr) c.resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                break;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= c.resumeAt;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.lastFrame == frame && !endOfFrame || c.owner.destroyed) continue;
                bool ready;
                try { ready = Ready(c, endOfFrame); }
                catch (Exception e) { Debug.LogException(e); c.done = true; continue; }
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        // Invoke
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.at) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (!i.owner.destroyed) CallMessage(i.owner, i.method, null);
            }
        }

        // The frame
        public static void Step(float deltaTime)
        {
            MainThreadId = Thread.CurrentThread.ManagedThreadId;
            // What the host's taps destroyed between frames goes before this frame's replies, as a tap's Destroy ends with its own frame.
            RunDestroys();
            frame++;
            Time.Advance(deltaTime);
            while (posted.TryDequeue(out Action a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingSceneOperation;
                pendingScene = null;
                LoadSceneNow(name);
                op.Complete();
            }
            while (pendingStart.Count > 0)
            {
                MonoBehaviour mb = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (mb.destroyed || mb.started || !live.Contains(mb)) continue;
                mb.started = true;
                CallMessage(mb, "Start", null);
            }
            // No FixedUpdate is sent anywhere in this loop, while Unity calls FixedUpdate at a
            // fixed step before Update.
            CallAll("Update");
            RunCoroutines(false);
            RunInvokes();
            CallAll("LateUpdate");
            // The 2D overlap check runs after LateUpdate, so trigger and collision messages arrive
            // late in the frame; Unity raises them in its fixed-step physics pass before Update.
            Physics2D.Simulate();
            RunCoroutines(true);
            RunDestroys();
        }

        static void RunDestroys()
        {
            foreach (var d in destroyQueue.ToList())
                if (d.Value <= Time.time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in live.ToList())
                if (mb.started && live.Contains(mb) && !mb.destroyed) CallMessage(mb, message, null);
        }

        /// <summary>Sends OnApplicationQuit to every live script, as the engine does when the app closes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in live.ToList()) CallMessage(mb, "OnApplicationQuit", null);
        }

        /// <summary>Runs the loop at the wall clock's pace for the given seconds (or until stop answers true).</summary>
        public static void Run(float seconds, Func<bool> stop = null)
        {
            var watch = Stopwatch.StartNew();
            double last = 0;
            while (watch.Elapsed.TotalSeconds < seconds && (stop == null || !stop()))
            {
                Thread.Sleep(15);
                double now = watch.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
            }
        }

        /// <summary>Destroys every object and forgets all state: a fresh engine (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear(); live.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            while (posted.TryDequeue(out _)) { }
            scenesByName.Clear(); sceneNames.Clear();
            pendingScene = null;
            assetHolder = null;
            activeSceneName = "";
            activeSceneIndex = -1;
        }
    }
}
