// Stand-in for Unity's player loop: the object registry, messages, Invoke, coroutines, Destroy and the frame order;
// with Time, Application, Cursor, Screen, Debug and Gizmos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Simulated time, advancing by FrameTime each frame, not the wall clock Unity reads.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed resolution, unlike Unity, which reports the actual window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Read from ProjectSettings.asset beside the program on every call, and null if the key is
        /// absent; Unity returns the version fixed at build time.
        /// </summary>
        public static string version => ProjectSettings.Read("ProjectSettings.asset", "bundleVersion");
        public static bool isQuitting { get; private set; }

        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            foreach (var b in EngineLoop.All<Behaviour>()) EngineLoop.Call(b, "OnApplicationQuit");
        }
    }

    // Reads the project's settings (Unity's plain YAML), copied beside the program.
    static class ProjectSettings
    {
        static string Path(string file) => System.IO.Path.Combine(AppContext.BaseDirectory, "ProjectSettings", file);

        public static string Read(string file, string key) =>
            File.ReadLines(Path(file)).Select(l => l.Trim()).Where(l => l.StartsWith(key + ":"))
                .Select(l => l.Substring(key.Length + 1).Trim()).FirstOrDefault();

        static string[] layers;
        public static string[] Layers => layers ??= File.ReadLines(Path("TagManager.asset"))
            .SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-"))
            .Select(l => l.Trim().TrimStart('-').Trim()).ToArray();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    // The frame loop that Unity runs; the start (example/) calls Frame() once per frame.
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame advances exactly this much unscaled time, where Unity measures the real time
        /// that has passed.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        static List<GameObject> objects = new List<GameObject>();
        static List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;
        static float fixedTime;

        public static int frameCount { get; private set; }
        static HashSet<string> logged = new HashSet<string>();

        // Exceptions are logged as Unity's collapsed console shows them: each distinct one once.
        public static void LogException(Exception e, string where)
        {
            var line = $"{e.GetType().Name}: {e.Message} ({where})";
            if (logged.Add(line)) Console.WriteLine(line);
        }

        internal static void Register(GameObject go) => objects.Add(go);
        public static IEnumerable<GameObject> Objects() => objects.ToArray();
        public static IEnumerable<T> All<T>() => Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<T>();

        internal static IDisposable Suspend() { suspended++; return new Resume(); }
        sealed class Resume : IDisposable { public void Dispose() => suspended--; }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name + args), out var found)) return found;
            for (var t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod);
            return messages[(type, name + args)] = found;
        }

        static void Run(Behaviour b, MethodInfo m, object[] args)
        {
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException, $"{b.GetType().Name}.{m.Name}");
            }
        }

        internal static bool Call(Behaviour b, string name, params object[] args)
        {
            var m = Find(b.GetType(), name, args.Length);
            if (m != null) Run(b, m, args);
            return m != null;
        }

        internal static void Send(Behaviour b, string name, object value)
        {
            var m = Find(b.GetType(), name, 1) ?? Find(b.GetType(), name, 0);
            if (m != null) Run(b, m, m.GetParameters().Length == 1 ? new[] { value } : Array.Empty<object>());
        }

        internal static void Wake(Behaviour b)
        {
            if (suspended > 0 || b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (suspended > 0 || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) if (c is Behaviour b) Wake(b);
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b && b.awoken && b.enabled) Call(b, "OnDisable");
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null) return;
            destroys.Add((obj, t > 0 ? Time.time + t : float.NegativeInfinity));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c, false);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && c is not Transform) DestroyComponent(c, true);
        }

        static void DestroyComponent(Component c, bool disable)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (disable && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // Destroys everything at once, as a scene change does.
        public static void DestroyAll()
        {
            foreach (var go in Objects()) if (go.transform.parent == null) DestroyNow(go);
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string method, float time) =>
            invokes.Add((target, method, Time.time + time));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                LogException(e, "coroutine of " + c.owner.GetType().Name);
                return;
            }
            // Only WaitForSeconds delays here. Any other yielded value, a nested coroutine or
            // WaitUntil included, resumes the routine on the next frame. Unity would wait for
            // those.
            c.due = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : float.NegativeInfinity;
        }

        static bool Live(Behaviour b) => b && b.gameObject.activeInHierarchy;

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (var b in All<Behaviour>())
                {
                    if (!b.awoken || b.started || !b.enabled || !Live(b)) continue;
                    b.started = true;
                    any = true;
                    Call(b, "Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (var b in All<Behaviour>())
                if (b.started && b.enabled && Live(b)) Call(b, message);
        }

        public static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            InputSystem.InputAction.Step();
            RunStarts();
            fixedTime += Time.deltaTime;
            while (Time.timeScale > 0 && Time.fixedDeltaTime > 0 && fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                float dt = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step();
                Time.deltaTime = dt;
            }
            // Only Update is sent; LateUpdate, which Unity sends after Update every frame, is
            // never called here.
            Each("Update");
            AI.NavMeshAgent.Step();
            Animator.Step();
            foreach (var i in invokes.ToArray())
            {
                if (Time.time < i.due) continue;
                invokes.Remove(i);
                if (!i.target) continue;
                var m = Find(i.target.GetType(), i.method, 0);
                if (m != null) Run(i.target, m, Array.Empty<object>());
            }
            foreach (var c in coroutines.ToArray())
            {
                if (!Live(c.owner)) { coroutines.Remove(c); continue; }
                if (Time.time < c.due) continue;
                Step(c);
                if (c.done) coroutines.Remove(c);
            }
            global::DG.Tweening.DOTween.Step();
            foreach (var d in destroys.ToArray())
            {
                if (Time.time < d.due) continue;
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            SceneManagement.SceneManager.Step();
        }
    }
}
