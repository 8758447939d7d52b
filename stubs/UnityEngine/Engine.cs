// Stand-in for the Unity player loop and its static services: the scene registry, script
// lifecycle, coroutines, the frame loop in fixed 0.02 s steps, scenes by name, Time, Application,
// PlayerPrefs (saved to a file), Debug, Input, Screen, Resources and IMGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: what a Unity player does around the scripts.</summary>
    public static class Engine
    {
        public const float StepSeconds = 0.02f;
        internal static bool loading;
        internal static bool buildingAsset;
        static bool tearingDown;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static string pendingScene;
        static readonly Queue<Action> inputQueue = new Queue<Action>();
        /// <summary>Host: runs an input action (a tap) in the next frame's event-system turn, after physics and before Update.</summary>
        public static void QueueInput(Action action) => inputQueue.Enqueue(action);
        /// <summary>Scene builders by name, registered by the host.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Debug.Log lines: (type, text).</summary>
        public static event Action<string> LogWritten;
        public static event Action QuitRequested;
        public static event Action<string> UrlOpened;
        public static event Action<string> SceneLoading;
        /// <summary>Runs once a frame after the coroutines (tweens hook in here).</summary>
        public static event Action AfterUpdate;
        public static bool QuitWasRequested { get; private set; }
        internal static int frame;
        /// <summary>Counts the resets, so stand-ins outside this assembly can drop their own state.</summary>
        public static int Generation { get; private set; }

        /// <summary>Everything made while the scope is open is an asset (a prefab), outside the scene.</summary>
        public static IDisposable AssetScope() { buildingAsset = true; return new Scope(() => buildingAsset = false); }
        sealed class Scope : IDisposable { readonly Action a; public Scope(Action a) { this.a = a; } public void Dispose() => a(); }

        /// <summary>Clears every object, service state and hook: a fresh player.</summary>
        public static void Reset()
        {
            tearingDown = true;
            try { foreach (var go in objects.Where(g => g.transform.parent == null && !g.isAsset).ToList()) DestroyNow(go); }
            finally { tearingDown = false; }
            objects.Clear(); behaviours.Clear(); destroys.Clear(); Coroutines.all.Clear();
            pendingScene = null; inputQueue.Clear(); loading = false; buildingAsset = false; frame = 0;
            LogWritten = null; QuitRequested = null; UrlOpened = null; SceneLoading = null; AfterUpdate = null;
            QuitWasRequested = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.catalog.Clear(); LayerMask.ResetNames();
            Physics2D.Reset(); Physics.Reset(); GUILayout.Reset(); Camera.allCamerasList.Clear();
            // Random is seeded with the same value on every reset, so each run draws the same
            // numbers, where Unity seeds it differently at each launch.
            SceneManager.Reset(); Application.Reset(); Advertisements.Advertisement.Reset(); Purchasing.Store.Reset(); Generation++; Screen.sleepTimeout = 0; Random.InitState(12345);
        }

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var root in objects.Where(g => !g.destroyed && !g.isAsset && g.transform.parent == null).ToList())
                foreach (var t in root.transform.SelfAndDescendants()) yield return t.gameObject;
        }
        public static IEnumerable<GameObject> AllSceneObjects() => SceneObjects();

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour b)
            {
                behaviours.Add(b);
                if (!loading && b.gameObject.activeInHierarchy) Wake(b);
            }
        }
        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Messages.Call(b, "Awake", Array.Empty<object>()); }
            if (!b.destroyed && b.enabled && !b.enabledState && b.gameObject.activeInHierarchy)
            {
                b.enabledState = true;
                Messages.Call(b, "OnEnable", Array.Empty<object>());
            }
        }
        internal static void AwakeTree(GameObject root)
        {
            foreach (var t in root.transform.SelfAndDescendants().ToList())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToList())
                        if (c is MonoBehaviour b && !b.destroyed) Wake(b);
        }
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (loading || go.isAsset) return;
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                foreach (var c in t.gameObject.components.ToList())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    if (nowActive && t.gameObject.activeInHierarchy) Wake(b);
                    else if (!nowActive) Disable(b, true);
                }
        }
        static void Disable(MonoBehaviour b, bool stopCoroutines)
        {
            if (stopCoroutines) Coroutines.StopAll(b);
            if (b.enabledState)
            {
                b.enabledState = false;
                Messages.Call(b, "OnDisable", Array.Empty<object>());
            }
        }
        internal static void EnabledChanged(Behaviour be)
        {
            if (!(be is MonoBehaviour b) || loading || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Disable(b, false);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            // An asset passed to Destroy is destroyed at once here, where Unity refuses to destroy
            // assets this way and logs an error.
            if (obj.isAsset) { DestroyNow(obj); return; }
            destroys.Add((obj, Time.time + delay));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var tree = go.transform.SelfAndDescendants().ToList();
                foreach (var t in tree)
                    foreach (var c in t.gameObject.components.ToList()) if (c is MonoBehaviour b) Disable(b, true);
                foreach (var t in tree)
                    foreach (var c in t.gameObject.components.ToList())
                        if (c is MonoBehaviour b && b.awoken && !b.destroyed) Messages.Call(b, "OnDestroy", Array.Empty<object>());
                foreach (var t in tree)
                    foreach (var c in t.gameObject.components.OfType<Collider2D>().ToList()) if (!tearingDown) Physics2D.Removing(c);
                go.transform.parent?.children.Remove(go.transform);
                foreach (var t in tree)
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) { c.destroyed = true; if (c is MonoBehaviour b) behaviours.Remove(b); }
                    objects.Remove(t.gameObject);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here, where Unity logs an error and
                // keeps it.
                if (c is Transform) return;
                if (c is MonoBehaviour b)
                {
                    Disable(b, true);
                    if (b.awoken) Messages.Call(b, "OnDestroy", Array.Empty<object>());
                    behaviours.Remove(b);
                }
                if (c is Collider2D col && !tearingDown) Physics2D.Removing(col);
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- the loop ----
        /// <summary>Runs whole frames of 0.02 s until the given simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            int steps = (int)Math.Round(seconds / StepSeconds);
            for (int i = 0; i < steps; i++) Step();
        }
        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
        public static void Step()
        {
            frame++;
            Time.Advance(StepSeconds);
            RunStarts();
            // Every frame runs exactly one FixedUpdate and physics step, since frame and fixed
            // step are both 0.02 s; a changed fixedDeltaTime only changes the step handed to
            // Physics2D, not how often it runs, where Unity runs zero or several fixed steps per
            // frame as real frame time demands.
            if (Time.timeScale > 0)
            {
                Time.inFixed = true;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Physics.Simulate();
                Time.inFixed = false;
                RunStarts();
            }
            while (inputQueue.Count > 0) inputQueue.Dequeue()();
            Broadcast("Update");
            Coroutines.Resume(false);
            AfterUpdate?.Invoke();
            Broadcast("LateUpdate");
            UI.LayoutGroup.LayoutAll();
            GUILayout.BeginFrame();
            Broadcast("OnGUI");
            GUILayout.EndFrame();
            Coroutines.Resume(true);
            Input.EndFrame();
            // a Destroy asked for while the frame's destroys run (an OnDestroy's) goes in the same frame
            for (var due = Due(); due.Count > 0; due = Due())
                foreach (var d in due)
                {
                    destroys.Remove(d);
                    if (d.obj) DestroyNow(d.obj);
                }
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadSceneNow(s); }
        }
        static List<(Object obj, float due)> Due() => destroys.Where(d => d.due <= Time.time + 1e-5f).ToList();
        static void RunStarts()
        {
            foreach (var b in behaviours.ToList())
                if (!b.started && !b.destroyed && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Messages.Call(b, "Start", Array.Empty<object>());
                }
        }
        static void Broadcast(string message)
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.started && b.isActiveAndEnabled && Messages.Has(b.GetType(), message))
                    Messages.Call(b, message, Array.Empty<object>());
        }
        public static void SendToAll(string message, params object[] args)
        {
            foreach (var b in behaviours.ToList())
                if (!b.destroyed && b.isActiveAndEnabled && Messages.Has(b.GetType(), message))
                    Messages.Call(b, message, args);
        }

        // ---- scenes ----
        internal static void RequestScene(string name) { pendingScene = name; SceneLoading?.Invoke(name); }
        /// <summary>Builds a scene at once: destroys what is not kept across loads, runs its builder, then Awake and OnEnable.</summary>
        public static void LoadSceneNow(string name)
        {
            if (!Scenes.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' couldn't be loaded: it is not in the build."); return; }
            tearingDown = true;
            try { foreach (var go in objects.Where(g => !g.isAsset && !g.destroyed && g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(go); }
            finally { tearingDown = false; }
            foreach (var d in destroys.Where(d => !d.obj).ToList()) destroys.Remove(d);
            SceneManager.SetActive(name);
            Time.levelLoadTime = Time.time;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var root in objects.Where(g => !g.isAsset && !g.destroyed && g.transform.parent == null).ToList()) AwakeTree(root);
            SceneManager.RaiseLoaded();
            SendToAll("OnLevelWasLoaded", SceneManager.GetActiveScene().buildIndex);
        }

        /// <summary>
        /// Quit only records the request, saves PlayerPrefs and raises QuitRequested: no
        /// OnApplicationQuit reaches the scripts and frames keep running if the host steps on,
        /// where Unity's player sends that message and closes.
        /// </summary>
        internal static void Quit() { QuitWasRequested = true; PlayerPrefs.Save(); QuitRequested?.Invoke(); }
        internal static void OpenUrl(string url) => UrlOpened?.Invoke(url);
        internal static void Log(string kind, object message)
        {
            string line = kind == "Log" ? $"{message}" : $"[{kind}] {message}";
            LogWritten?.Invoke(line);
        }
        internal static void ReportException(Exception e)
        {
            Log("Exception", e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            if (ThrowOnException) throw new Exception("Script exception", e);
        }
        /// <summary>When set (tests), a script exception stops the run instead of being logged like Unity does.</summary>
        public static bool ThrowOnException { get; set; }
    }

    public partial class MonoBehaviour
    {
        internal bool awoken, started, enabledState;
    }
    public partial class Behaviour
    {
        internal void SetEnabledSilently(bool v) => enabledField = v;
    }

    // ---- coroutines ----
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float s) { until = Time.realtimeSinceStartup + s; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string name;
        internal bool done, endOfFrame;
        internal int resumeFrame;
        internal float resumeTime = -1;
        internal Coroutine waitFor;
        internal CustomYieldInstruction custom;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal static Coroutine Start(MonoBehaviour b, IEnumerator it, string name)
        {
            if (it == null) return null;
            if (!b.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{b.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = b, name = name };
            c.stack.Push(it);
            all.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var it = c.stack.Peek();
                bool more;
                try { more = it.MoveNext(); }
                catch (Exception e) { Engine.ReportException(e); Finish(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object y = it.Current;
                c.resumeTime = -1; c.waitFor = null; c.custom = null; c.endOfFrame = false;
                c.resumeFrame = Engine.frame + 1;
                switch (y)
                {
                    case WaitForSeconds w: c.resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: c.endOfFrame = true; c.resumeFrame = Engine.frame; return;
                    case Coroutine other: if (!other.done) c.waitFor = other; return;
                    case CustomYieldInstruction cy: c.custom = cy; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: return;
                }
            }
        }
        static void Finish(Coroutine c) { c.done = true; all.Remove(c); }
        internal static void Resume(bool endOfFrame)
        {
            foreach (var c in all.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (c.endOfFrame != endOfFrame && endOfFrame) continue;
                if (c.endOfFrame && !endOfFrame) continue;
                if (Engine.frame < c.resumeFrame && !c.endOfFrame) continue;
                if (c.resumeTime >= 0 && Time.time + 1e-5f < c.resumeTime) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (c.custom != null && c.custom.keepWaiting) continue;
                Advance(c);
            }
        }
        internal static void Stop(MonoBehaviour b, string name) { foreach (var c in all.Where(c => c.owner == b && c.name == name).ToList()) Finish(c); }
        internal static void Stop(MonoBehaviour b, IEnumerator it) { foreach (var c in all.Where(c => c.owner == b && c.stack.Contains(it)).ToList()) Finish(c); }
        internal static void Stop(MonoBehaviour b, Coroutine co) { if (co != null) Finish(co); }
        internal static void StopAll(MonoBehaviour b) { foreach (var c in all.Where(c => ReferenceEquals(c.owner, b)).ToList()) Finish(c); }
    }

    // ---- static services ----
    public static class Time
    {
        public static float time { get; private set; }
        /// <summary>
        /// Inside FixedUpdate this is fixedDeltaTime times timeScale, e.g. 0.02 × 0.5 = 0.01 at
        /// half speed, where Unity returns fixedDeltaTime unscaled.
        /// </summary>
        public static float deltaTime => inFixed ? fixedDeltaTime * timeScale : unscaledDelta * timeScale;
        public static float fixedDeltaTime { get; set; } = Engine.StepSeconds;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime, unscaledDelta;
        internal static bool inFixed;
        /// <summary>
        /// Real time advances by the simulated frame length, not by the wall clock as in Unity, so
        /// realtimeSinceStartup and WaitForSecondsRealtime follow Run and Step; it still moves
        /// while timeScale is 0.
        /// </summary>
        internal static void Advance(float dt) { unscaledDelta = dt; realtimeSinceStartup += dt; time += dt * timeScale; }
        internal static void Reset() { time = 0; realtimeSinceStartup = 0; timeScale = 1; levelLoadTime = 0; unscaledDelta = 0; inFixed = false; fixedDeltaTime = Engine.StepSeconds; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        static string persistent, streaming;
        public static string persistentDataPath
        {
            get => persistent ??= Path.Combine(Path.GetTempPath(), "game-persistent");
            set { persistent = value; PlayerPrefs.Reset(); }
        }
        public static string streamingAssetsPath { get => streaming ??= Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); set => streaming = value; }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        /// <summary>
        /// platform is a settable value, LinuxPlayer after a reset, where Unity's is read-only and
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        /// <summary>
        /// Setting targetFrameRate has no effect: each Step advances 0.02 s of simulated time
        /// regardless.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// OpenURL only raises UrlOpened; nothing is opened, unlike Unity, which hands the URL to
        /// the system.
        /// </summary>
        public static void OpenURL(string url) => Engine.OpenUrl(url);
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        internal static void Reset() { targetFrameRate = -1; platform = RuntimePlatform.LinuxPlayer; identifier = "com.example.game"; version = "1.0"; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        internal static void Reset() { values = null; }
        static Dictionary<string, string> V
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        public static bool HasKey(string key) => V.ContainsKey(key);
        public static void SetInt(string key, int value) => V[key] = "i" + value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => V[key] = "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => V[key] = "s" + value;
        public static int GetInt(string key, int def = 0) => V.TryGetValue(key, out var s) && s[0] == 'i' ? int.Parse(s.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : def;
        public static float GetFloat(string key, float def = 0) => V.TryGetValue(key, out var s) && s[0] == 'f' ? float.Parse(s.Substring(1), System.Globalization.CultureInfo.InvariantCulture) : def;
        public static string GetString(string key, string def = "") => V.TryGetValue(key, out var s) && s[0] == 's' ? s.Substring(1) : def;
        public static void DeleteKey(string key) => V.Remove(key);
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, V.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log("Log", message);
        public static void Log(object message, Object context) => Engine.Log("Log", message);
        public static void LogWarning(object message) => Engine.Log("Warning", message);
        public static void LogWarning(object message, Object context) => Engine.Log("Warning", message);
        public static void LogError(object message) => Engine.Log("Error", message);
        public static void LogError(object message, Object context) => Engine.Log("Error", message);
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 dir, Color c) { }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public static class Screen
    {
        /// <summary>
        /// Screen size is fixed at 1280 by 720 whatever orientation says, where Unity reports the
        /// current screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> catalog = new Dictionary<string, Object>();
        /// <summary>Host: puts an asset in the Resources catalog under a path such as "Group/Name".</summary>
        public static void Register(string path, Object asset) => catalog[path] = asset;
        public static Object Load(string path) => catalog.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (o is T t) return t;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)go.GetComponent(typeof(T));
            return null;
        }
        public static Object Load(string path, Type type) => Load(path) is Object o && type.IsInstanceOfType(o) ? o : null;
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
            return catalog.Where(kv => kv.Key.StartsWith(prefix, StringComparison.Ordinal)).OrderBy(kv => kv.Key, StringComparer.Ordinal)
                .Select(kv => kv.Value is T t ? t : kv.Value is GameObject go && typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)go.GetComponent(typeof(T)) : null)
                .Where(x => x != null).ToArray();
        }
        public static Object[] LoadAll(string path) => LoadAll<Object>(path);
        public static Object[] LoadAll(string path, Type type) => LoadAll<Object>(path).Select(o => type.IsInstanceOfType(o) ? o : o is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null).Where(o => o != null).ToArray();
    }
}
