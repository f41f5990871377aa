// Stand-in for the Unity engine (UnityEngine): the frame loop that a host drives (Engine.Step),
// MonoBehaviour messages in Unity's order, deferred Destroy, coroutines, trigger
// overlap of box colliders, and the engine's static services (Time, Debug, Application,
// PlayerPrefs kept in a file, Screen, Input, Random). No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene by hand. Unlike Unity, whose player loop runs on its own, nothing happens
    /// until the host calls Step. A frame here sends only Start, Update and LateUpdate, never
    /// FixedUpdate, which Unity calls at fixed time steps.
    /// </summary>
    public static class Engine
    {
        static readonly List<Transform> s_Roots = new List<Transform>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> s_Awoken = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> s_Enabled = new HashSet<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> s_Started = new HashSet<MonoBehaviour>();
        static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame of dt seconds: triggers, Start, Update, coroutines, LateUpdate, destroys.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Physics.StepTriggers(s_Touching);
            var behaviours = Behaviours();
            foreach (var b in behaviours) if (Live(b) && !s_Started.Contains(b)) { s_Started.Add(b); Send(b, "Start"); }
            foreach (var b in behaviours) if (Live(b) && s_Started.Contains(b)) Send(b, "Update");
            RunCoroutines();
            foreach (var b in behaviours) if (Live(b) && s_Started.Contains(b)) Send(b, "LateUpdate");
            FlushDestroy();
        }

        /// <summary>Sends OnApplicationPause / OnApplicationFocus to every live behaviour, as the device would.</summary>
        public static void SendApplicationMessage(string message, bool value)
        {
            foreach (var b in Behaviours()) if (Live(b)) Send(b, message, value);
        }

        /// <summary>Raised by Reset, so that services kept in statics start fresh with the scene.</summary>
        public static event Action resetting;

        /// <summary>Clears the scene and the engine's state, as loading a fresh scene would.</summary>
        public static void Reset()
        {
            resetting?.Invoke();
            foreach (var r in s_Roots.ToList()) DestroyNow(r.gameObject);
            s_Roots.Clear(); s_DestroyQueue.Clear(); s_Coroutines.Clear();
            s_Awoken.Clear(); s_Enabled.Clear(); s_Started.Clear(); s_Touching.Clear();
            Time.Reset();
        }

        public static IReadOnlyList<Transform> Roots { get { return s_Roots; } }

        static bool Live(MonoBehaviour b) { return !b.m_Destroyed && b.isActiveAndEnabled; }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var r in s_Roots.ToList()) Collect(r, list);
            return list;
        }
        static void Collect(Transform t, List<MonoBehaviour> list)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.m_Components) if (c is MonoBehaviour m) list.Add(m);
            foreach (var ch in t.m_Children) Collect(ch, list);
        }
        internal static IEnumerable<Component> AllComponents()
        {
            foreach (var r in s_Roots.ToList())
                foreach (var t in r.SelfAndDescendants())
                    foreach (var c in t.gameObject.m_Components.ToList()) if (!c.m_Destroyed) yield return c;
        }

        internal static void AddRoot(Transform t) { if (!s_Roots.Contains(t)) s_Roots.Add(t); }
        internal static void RemoveRoot(Transform t) { s_Roots.Remove(t); }

        // Awake once, then OnEnable when enabled: what Unity does when a component first becomes active.
        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour m) || m.m_Destroyed) return;
            if (s_Awoken.Add(m)) Send(m, "Awake");
            if (m.m_Enabled && !m.m_Destroyed && m.gameObject.activeInHierarchy && s_Enabled.Add(m)) Send(m, "OnEnable");
        }
        static void Disable(Component c)
        {
            if (c is MonoBehaviour m && s_Enabled.Remove(m)) Send(m, "OnDisable");
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                if (t != go.transform && !t.gameObject.activeSelf) continue;
                if (active && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.m_Components.ToList())
                    if (active) Awaken(c); else Disable(c);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) Awaken(b); else Disable(b);
        }

        internal static void QueueDestroy(Object o) { if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }
        static void FlushDestroy()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            // A Transform handed to Destroy takes its whole GameObject with it here, whereas Unity
            // refuses to destroy a Transform component and logs an error.
            if (o is Transform tr) o = tr.gameObject;
            if (o is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().ToList();
                foreach (var t in all) foreach (var c in t.gameObject.m_Components.ToList()) Disable(c);
                foreach (var t in all) foreach (var c in t.gameObject.m_Components.ToList()) DestroyComponent(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                s_Roots.Remove(go.transform);
                foreach (var t in all) t.gameObject.m_Destroyed = true;
            }
            else if (o is Component c)
            {
                Disable(c);
                DestroyComponent(c);
                c.gameObject.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m && s_Awoken.Remove(m)) Send(m, "OnDestroy");
            if (c is MonoBehaviour mb) { s_Started.Remove(mb); s_Coroutines.RemoveAll(r => r.m_Owner == mb); }
            c.m_Destroyed = true;
        }


        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Routine = routine, m_Owner = owner };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void RunCoroutines()
        {
            foreach (var c in s_Coroutines.ToList())
                if (c.m_Wait <= Time.time && Live(c.m_Owner)) Advance(c);
        }
        static void Advance(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.m_Routine.MoveNext());
            if (!more) { s_Coroutines.Remove(c); return; }
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a nested
            // IEnumerator or Coroutine included, lets it resume at the next coroutine pass,
            // whereas Unity waits for a nested coroutine to finish.
            if (c.m_Routine.Current is WaitForSeconds w) c.m_Wait = Time.time + w.m_Seconds;
        }


        static void Send(Component target, string message, object arg = null)
        {
            var key = (target.GetType(), message);
            if (!s_Methods.TryGetValue(key, out var mi))
            {
                for (var t = target.GetType(); t != null && mi == null; t = t.BaseType)
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                s_Methods[key] = mi;
            }
            if (mi == null) return;
            object[] args = mi.GetParameters().Length == 1 ? new[] { arg } : null;
            Guard(() => mi.Invoke(target, args));
        }

        // Unity logs an exception thrown in a message and goes on with the frame.
        static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }
        internal static void Trigger(Component a, Collider b) { Send(a, "OnTriggerEnter", b); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object m) { Write(LogType.Log, m); }
        public static void LogWarning(object m) { Write(LogType.Warning, m); }
        public static void LogError(object m) { Write(LogType.Error, m); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration = 0f) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        static void Write(LogType type, object m)
        {
            string text = m == null ? "Null" : m.ToString();
            Application.RaiseLog(text, type);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>Where the log goes besides logMessageReceived; the host sets it (null: nowhere).</summary>
        public static TextWriter logWriter = Console.Out;
        static string s_DataPath;
        /// <summary>The save folder: set by the host, else UNITY_SAVE_DIR, else ./save.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null) s_DataPath = Environment.GetEnvironmentVariable("UNITY_SAVE_DIR") ?? System.IO.Path.GetFullPath("save");
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
            set { s_DataPath = value; PlayerPrefs.Reload(); }
        }
        public static int targetFrameRate = 60;
        public static bool runInBackground;
        public static bool isPlaying { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string identifier { get { return "com.sydatia.game"; } }
        internal static void RaiseLog(string text, LogType type)
        {
            logWriter?.WriteLine((type == LogType.Log ? "" : "[" + type + "] ") + text);
            // The stack trace passed on is always empty, whereas Unity hands listeners the trace
            // of the logged message.
            logMessageReceived?.Invoke(text, "", type);
        }
    }

    public static class QualitySettings { public static int vSyncCount; }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public enum KeyCode { None, Space = 32, Escape = 27, Return = 13, A = 97, D = 100, O = 111, S = 115, W = 119 }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
        // No keyboard on this host: no key is ever pressed.
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public static class Random
    {
        static System.Random s_Rand = new System.Random();
        public static void InitState(int seed) { s_Rand = new System.Random(seed); }
        public static float value { get { return (float)s_Rand.NextDouble(); } }
        /// <summary>Integers: min inclusive, max exclusive. Floats: both inclusive.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Rand.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)s_Rand.NextDouble() * (max - min); }
        public static Vector3 insideUnitSphere
        {
            get { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); return v.magnitude > 1 ? v.normalized * value : v; }
        }
    }

    /// <summary>PlayerPrefs kept as "key\ttype\tvalue" lines in a file in the save folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        s_Values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
                    }
                return s_Values;
            }
        }
        internal static void Reload() { s_Values = null; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : def; }
        public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : def; }
        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or the application quits.
        /// </summary>
        public static void SetInt(string key, int v) { Values[key] = v; Save(); }
        public static void SetString(string key, string v) { Values[key] = v ?? ""; Save(); }
        public static void Save()
        {
            var lines = Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
                Uri.EscapeDataString(Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines);
        }
    }
}
