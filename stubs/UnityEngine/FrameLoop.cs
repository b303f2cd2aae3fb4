// Stand-in for the Unity engine: the frame loop (messages, coroutines, Invoke, tickers, posted work, scenes, input),
// Time, Input and SceneManager. Everything runs on the thread that runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public interface ISceneLoadHook
    {
        void OnSceneBuilt();

        void OnSceneAwake();
    }

    public static class FrameLoop
    {
        sealed class LoopContext : SynchronizationContext
        {
            internal readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((d, state));
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        static readonly LoopContext context = new LoopContext();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        static bool holding;
        static GameObject pressed;
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int frame;

        public static SynchronizationContext Context => context;

        public static bool QuitRequested { get; internal set; }

        public static event Action Resetting;

        public static void RunFrame()
        {
            Enter();
            frame++;
            float now = (float)clock.Elapsed.TotalSeconds;
            Time.deltaTime = now - Time.time;
            Time.time = now;
            Input.NextFrame();
            (SendOrPostCallback, object)[] posted;
            lock (context.queue)
            {
                posted = context.queue.ToArray();
                context.queue.Clear();
            }
            while (starts.Count > 0)
            {
                var list = starts.ToArray();
                starts.Clear();
                foreach (var b in list)
                {
                    if (!b.started && !b.dead && b.onEnabled)
                    {
                        b.started = true;
                        Send(b, "Start");
                    }
                }
            }
            // Only Update is sent in the frame. Unity also sends LateUpdate after Update and
            // FixedUpdate on its physics steps, and no behaviour receives either here.
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && b.onEnabled && !b.dead)
                {
                    Send(b, "Update");
                }
            }
            foreach (var c in routines.ToArray())
            {
                if (c.owner is not null && (c.owner.dead || !c.owner.gameObject.activeInHierarchy))
                {
                    c.done = true;
                }
                if (!c.done && c.frame < frame)
                {
                    c.Step();
                }
            }
            routines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (Time.time >= i.at)
                {
                    invokes.Remove(i);
                    if (!i.target.dead)
                    {
                        Send(i.target, i.method);
                    }
                }
            }
            foreach (var tick in tickers.ToArray())
            {
                Guard(() =>
                {
                    if (!tick())
                    {
                        tickers.Remove(tick);
                    }
                });
            }
            foreach (var (d, state) in posted)
            {
                Guard(() => d(state));
            }
            // A quit ends the scene at the end of its frame: every object is destroyed.
            if (QuitRequested)
            {
                roots.ToList().ForEach(DestroyNow);
            }
            while (destroys.Count > 0)
            {
                var list = destroys.ToArray();
                destroys.Clear();
                foreach (var o in list)
                {
                    DestroyNow(o);
                }
            }
            behaviours.RemoveAll(b => b.dead);
        }

        public static void Run(float seconds) => RunUntil(() => false, seconds);

        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && (!QuitRequested || roots.Count > 0) && watch.Elapsed.TotalSeconds < timeoutSeconds)
            {
                var start = watch.Elapsed;
                RunFrame();
                var rest = TimeSpan.FromSeconds(1 / 60.0) - (watch.Elapsed - start);
                if (rest > TimeSpan.Zero)
                {
                    Thread.Sleep(rest);
                }
            }
            return done();
        }

        public static void AddTicker(Func<bool> tick) => tickers.Add(tick);

        public static IDisposable StartCoroutine(IEnumerator routine) => Begin(routine, null);

        internal static Coroutine Begin(IEnumerator routine, MonoBehaviour owner)
        {
            var c = new Coroutine(routine) { owner = owner };
            c.Step();
            if (!c.done)
            {
                routines.Add(c);
            }
            return c;
        }

        public static void Reset()
        {
            foreach (var g in All(false).ToList())
            {
                g.dead = true;
                g.components.ForEach(c => c.dead = true);
            }
            foreach (var c in routines)
            {
                c.done = true;
            }
            roots.Clear();
            behaviours.Clear();
            starts.Clear();
            destroys.Clear();
            routines.Clear();
            invokes.Clear();
            tickers.Clear();
            scenes.Clear();
            assets.Clear();
            lock (context.queue)
            {
                context.queue.Clear();
            }
            Input.mousePosition = Vector3.zero;
            Input.pendingDown = Input.pendingUp = false;
            Input.NextFrame();
            pressed = null;
            holding = false;
            QuitRequested = false;
            clock.Restart();
            frame = 0;
            Time.time = Time.deltaTime = 0;
            // The screen is fixed at 1080 by 1920 here, while Unity reports the real window or
            // device size.
            Screen.width = 1080;
            Screen.height = 1920;
            Resetting?.Invoke();
        }

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        public static void LoadScene(int buildIndex)
        {
            Enter();
            foreach (var g in roots.ToArray())
            {
                if (!g.keep)
                {
                    DestroyNow(g);
                }
            }
            var old = new HashSet<GameObject>(roots);
            List<ISceneLoadHook> hooks;
            holding = true;
            try
            {
                scenes[buildIndex]();
                hooks = roots.Where(r => !old.Contains(r)).SelectMany(r => Tree(r, false)).SelectMany(g => g.components).OfType<ISceneLoadHook>().ToList();
                foreach (var h in hooks)
                {
                    Guard(h.OnSceneBuilt);
                }
            }
            finally
            {
                holding = false;
            }
            foreach (var g in roots.ToArray())
            {
                if (g.active)
                {
                    Activate(g);
                }
            }
            foreach (var h in hooks)
            {
                Guard(h.OnSceneAwake);
            }
        }

        public static void RegisterAsset(string path, Object asset) => assets[path] = asset;

        public static void PressMouse() => Input.pendingDown = true;

        public static void ReleaseMouse() => Input.pendingUp = true;

        public static void PointerDown(GameObject go)
        {
            if (Pointer<IPointerDownHandler>(go, Hit(go), h => h.OnPointerDown(new PointerEventData())))
            {
                pressed = go;
            }
        }

        // Up also reaches the object that took the down, as the engine's event system does.
        public static void PointerUp(GameObject go)
        {
            Pointer<IPointerUpHandler>(go, Hit(go) || go && go == pressed && go.activeInHierarchy, h => h.OnPointerUp(new PointerEventData()));
            pressed = null;
        }

        public static void Click(GameObject go)
        {
            if (Pointer<IPointerClickHandler>(go, Hit(go), h => h.OnPointerClick(new PointerEventData())))
            {
                var button = go.GetComponent<Button>();
                if (button && button.enabled)
                {
                    Guard(button.onClick.Invoke);
                }
            }
        }

        static bool Hit(GameObject go)
        {
            var image = go ? go.GetComponent<Image>() : null;
            return go && go.activeInHierarchy && (image is null || image.enabled && image.raycastTarget);
        }

        static bool Pointer<T>(GameObject go, bool hit, Action<T> send)
        {
            if (!hit)
            {
                return false;
            }
            Enter();
            foreach (var c in go.components.ToArray())
            {
                if (c is T h && (c is not Behaviour b || b.enabled) && !c.dead)
                {
                    Guard(() => send(h));
                }
            }
            return true;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void Enter()
        {
            if (SynchronizationContext.Current != context)
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        internal static IEnumerable<GameObject> All(bool activeOnly) => roots.ToArray().SelectMany(r => Tree(r, activeOnly));

        static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly)
        {
            if (activeOnly && !g.active)
            {
                return Enumerable.Empty<GameObject>();
            }
            return new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Tree(c.gameObject, activeOnly)));
        }

        // Messages are found by name at any access; an exception is logged and the caller goes on.
        internal static void Send(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            var key = (b.GetType(), name, withArg);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = key.Item1; m is null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition && !x.IsAbstract).ToArray();
                    m = found.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? found.FirstOrDefault();
                }
                methods[key] = m;
            }
            if (m is not null)
            {
                Guard(() => m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null));
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (holding || b.dead || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnabled && !b.dead && b.gameObject.activeInHierarchy)
            {
                b.onEnabled = true;
                Send(b, "OnEnable");
                if (!b.started)
                {
                    starts.Add(b);
                }
            }
        }

        static void Sleep(MonoBehaviour b, bool stop)
        {
            if (stop)
            {
                b.StopRoutines();
            }
            if (b.onEnabled)
            {
                b.onEnabled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (holding || !g.activeInHierarchy)
                {
                    return;
                }
                if (c is MonoBehaviour b)
                {
                    Wake(b);
                }
            }
            foreach (var t in g.transform.children.ToArray())
            {
                if (t.gameObject.active && g.activeInHierarchy)
                {
                    Activate(t.gameObject);
                }
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Sleep(b, true);
                }
            }
            foreach (var t in g.transform.children.ToArray())
            {
                if (t.gameObject.active)
                {
                    Deactivate(t.gameObject);
                }
            }
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (g.activeInHierarchy && !was)
            {
                Activate(g);
            }
            else if (was && !g.activeInHierarchy)
            {
                Deactivate(g);
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.enabled)
            {
                if (b.gameObject is not null)
                {
                    Wake(b);
                }
            }
            else
            {
                Sleep(b, false);
            }
        }

        // OnDisable if it was enabled, OnDestroy if it had woken, then gone from its parent.
        internal static void DestroyNow(Object o)
        {
            if (o.dead)
            {
                return;
            }
            if (o is GameObject g)
            {
                if (g.activeInHierarchy)
                {
                    Deactivate(g);
                }
                var tree = Tree(g, false).ToList();
                foreach (var b in tree.SelectMany(x => x.components).OfType<MonoBehaviour>().ToList())
                {
                    if (b.awoken && !b.dead)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                foreach (var x in tree)
                {
                    x.dead = true;
                    x.components.ForEach(c => c.dead = true);
                }
                g.transform.Detach();
            }
            else if (o is Component c and not Transform)
            {
                if (c is MonoBehaviour b)
                {
                    Sleep(b, true);
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                c.dead = true;
                c.gameObject?.components.Remove(c);
            }
            else if (o is not Transform)
            {
                o.dead = true;
            }
        }
    }

    // progress rises to 0.9 over three frames; once allowSceneActivation is set the scene loads.
    public class AsyncOperation
    {
        internal AsyncOperation(int scene)
        {
            FrameLoop.AddTicker(() =>
            {
                if (progress < 0.9f)
                {
                    progress = Math.Min(0.9f, progress + 0.3f);
                    return true;
                }
                if (!allowSceneActivation)
                {
                    return true;
                }
                FrameLoop.LoadScene(scene);
                progress = 1;
                return false;
            });
        }

        /// <summary>
        /// Unity's AsyncOperation also has isDone and a completed event, which this stub lacks;
        /// here the only sign that the load has finished is progress reaching 1.
        /// </summary>
        public float progress { get; private set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static bool pendingDown, pendingUp;
        static bool down, up;

        /// <summary>
        /// Callers set the position in this stub, while in Unity it is read-only and follows the
        /// real pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Only button 0 is simulated, so buttons 1 and 2 always give false here, and there is no
        /// GetMouseButton for a held button, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void NextFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => new AsyncOperation(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene();
    }

    /// <summary>
    /// This Scene has no name or build index, unlike Unity's. Every call to GetActiveScene gives
    /// the same view of the roots that are not kept across loads.
    /// </summary>
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => FrameLoop.roots.Where(r => !r.keep).ToArray();
    }
}
