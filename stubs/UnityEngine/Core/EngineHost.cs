// Stand-in for Unity's player loop, driven by the host (example/ or tests) one frame at a time: posted actions,
// MonoBehaviour lifecycle by reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy),
// coroutines, Invoke timers, Destroy, scene loads; plus the registries the host fills (scenes, Resources, bundles).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        static string dataPath;
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> toStart = new List<Behaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        internal static readonly List<string> scenes = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();
        internal static readonly List<(string name, Object asset)> bundleAssets = new List<(string, Object)>();
        internal static Scene activeScene;
        static (string name, bool additive, AsyncOperation op)? pendingLoad;
        static bool inFrame;

        public static string DataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                var path = Path.GetFullPath(dataPath ?? (string.IsNullOrEmpty(env) ? "data" : env));
                Directory.CreateDirectory(path);
                return path;
            }
            set => dataPath = value;
        }
        public static event Action FrameEnded;
        public static bool QuitRequested { get; internal set; }
        public static List<string> OpenedUrls { get; } = new List<string>();

        public static void Post(Action action) => posted.Enqueue(action);

        public static GameObject CreatePrefab(string name) => new GameObject(name, true);
        public static void RegisterScene(string name, Action builder)
        {
            if (!scenes.Contains(name)) scenes.Add(name);
            builders[name] = builder;
        }
        public static void RegisterResource(string path, Object asset) => resources.Add((path, asset));
        public static void RegisterBundleAsset(string name, Object asset) => bundleAssets.Add((name, asset));

        public static string MapUrl(string url)
        {
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out var u)) return url;
            var s = new Uri(server);
            var scheme = u.Scheme == "ws" || u.Scheme == "wss" ? (s.Scheme == "https" ? "wss" : "ws") : s.Scheme;
            var port = !u.IsDefaultPort ? ":" + u.Port : !s.IsDefaultPort ? ":" + s.Port : "";
            return scheme + "://" + s.Host + port + u.PathAndQuery + u.Fragment;
        }

        /// <summary>
        /// One frame runs posted actions, Start, Update, coroutines, invokes, LateUpdate,
        /// end-of-frame coroutines, due destroys and a pending scene load, then FrameEnded; unlike
        /// Unity's player loop there is no FixedUpdate, physics or rendering step.
        /// </summary>
        public static void Frame()
        {
            inFrame = true;
            Time.Advance();
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out var action); n--)
                try { action(); } catch (Exception e) { Debug.LogException(e); }
            while (toStart.Count > 0)
            {
                var list = toStart.ToArray();
                toStart.Clear();
                foreach (var b in list)
                    if (b.running && !b.started)
                    {
                        b.started = true;
                        if (Call(b, "Start") is IEnumerator e) StartRoutine((MonoBehaviour)b, e, null);
                    }
            }
            foreach (var b in Live()) if (b.running && b.started) Call(b, "Update");
            Step(false);
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.at) continue;
                if (inv.repeat > 0 && (inv.at += inv.repeat) <= Time.time) inv.at = Time.time + inv.repeat;
                if (inv.repeat <= 0) invokes.Remove(inv);
                if (Method(inv.owner.GetType(), inv.method, 0) is { } m) Call(inv.owner, m, null);
                else Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
            }
            foreach (var b in Live()) if (b.running && b.started) Call(b, "LateUpdate");
            Step(true);
            foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToArray())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            // An async load waits here only for allowSceneActivation and finishes in one step; its
            // progress stays at 0 until then, where Unity's climbs and holds at 0.9.
            if (pendingLoad is { } load && (load.op == null || load.op.allowSceneActivation))
            {
                pendingLoad = null;
                LoadSceneNow(load.name, load.additive, load.op);
            }
            inFrame = false;
            FrameEnded?.Invoke();
        }

        public static void RunFor(float seconds) => RunUntil(() => false, seconds);

        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            var clock = Stopwatch.StartNew();
            // Frames are paced to about 30 per second of wall time, where Unity's rate follows
            // vsync or Application.targetFrameRate.
            for (int n = 1; !done() && clock.Elapsed.TotalSeconds < timeoutSeconds; n++)
            {
                Frame();
                var wait = n / 30.0 - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            return done();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in Live()) Call(b, "OnApplicationPause", paused);
        }

        internal static void SendApplicationQuit()
        {
            foreach (var b in Live()) Call(b, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent is null) DestroyNow(g);
            objects.Clear(); toStart.Clear(); routines.Clear(); invokes.Clear(); toDestroy.Clear();
            while (posted.TryDequeue(out _)) { }
            scenes.Clear(); builders.Clear(); resources.Clear(); bundleAssets.Clear(); OpenedUrls.Clear();
            QuitRequested = false;
            pendingLoad = null;
            activeScene = default;
            Time.Restart();
            PlayerPrefs.Unload();
        }

        static List<Behaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();

        static void Step(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) c.done = true;
                else if (c.Ready(endOfFrame)) c.Advance();
            }
            routines.RemoveAll(c => c.done);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            if (routine == null)
            {
                Debug.LogError($"Coroutine '{method}' couldn't be started!");
                return null;
            }
            var c = new Coroutine(owner, routine, method);
            routines.Add(c);
            c.Advance();
            return c;
        }

        // Lifecycle by reflection: the first instance method with that name and argument count, any visibility.
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; m == null && t != null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static object Call(Object target, string name, params object[] args)
        {
            var m = Method(target.GetType(), name, args?.Length ?? 0);
            return m == null ? null : Call(target, m, args);
        }

        internal static object Call(Object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void Enable(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (!b.enabled || b.running || b.destroyed || !b.gameObject.activeInHierarchy) return;
            b.running = true;
            Call(b, "OnEnable");
            if (!b.started) toStart.Add(b);
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.running) return;
            b.running = false;
            Call(b, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool active)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!(c is Behaviour b) || c.destroyed) continue;
                if (!active)
                {
                    Disable(b);
                    foreach (var r in routines) if (ReferenceEquals(r.owner, b)) r.done = true;
                    continue;
                }
                if (!g.activeInHierarchy) return;
                Enable(b);
            }
            foreach (Transform child in g.transform)
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void GoLive(GameObject g)
        {
            void Register(GameObject o)
            {
                o.dormant = false;
                objects.Add(o);
                foreach (Transform child in o.transform) Register(child.gameObject);
            }
            Register(g);
            if (g.activeInHierarchy) ActiveChanged(g, true);
        }

        internal static void GoDormant(GameObject g)
        {
            g.dormant = true;
            objects.Remove(g);
            foreach (Transform child in g.transform) GoDormant(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (!g.dormant && g.activeInHierarchy) ActiveChanged(g, false);
                Kill(g);
                g.transform.Detach();
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b) Disable(b);
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Object obj)
        {
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform) Kill(child.gameObject);
                foreach (var c in g.components.ToArray()) Kill(c);
                objects.Remove(g);
            }
            else if (obj is Behaviour b && b.awoken) Call(b, "OnDestroy");
            obj.destroyed = true;
            if (obj is MonoBehaviour mb) invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
        }

        internal static void LoadScene(string name, bool additive, AsyncOperation op)
        {
            if (inFrame || op != null) pendingLoad = (name, additive, op);
            else LoadSceneNow(name, additive, null);
        }

        static void LoadSceneNow(string name, bool additive, AsyncOperation op)
        {
            if (!additive)
                foreach (var g in objects.ToArray())
                    if (!g.destroyed && g.transform.parent is null && !g.keep) DestroyNow(g);
            if (builders.TryGetValue(name, out var build))
            {
                if (!additive) activeScene = new Scene { name = name, buildIndex = scenes.IndexOf(name) };
                try { build(); } catch (Exception e) { Debug.LogException(e); }
            }
            else Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
            if (op != null) { op.progress = 1; op.isDone = true; }
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => clock.Elapsed.TotalSeconds;

        internal static void Advance()
        {
            float now = realtimeSinceStartup;
            unscaledDeltaTime = now - unscaledTime;
            unscaledTime = now;
            // deltaTime is not capped; Unity limits it with Time.maximumDeltaTime, a third of a
            // second by default, so a stall here yields one large step.
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Restart()
        {
            // Unlike Unity, realtimeSinceStartup starts again from zero here.
            clock.Restart();
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }
}
