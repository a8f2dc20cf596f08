// Stand-in for the Unity player's frame loop. The host and the tests call Frame()/Run(): Start for
// new behaviours, FixedUpdate steps with physics, Update, coroutines, animator clip events,
// LateUpdate, Canvas.willRenderCanvases, end-of-frame coroutines, destroys, then scene loads.
// Messages are private methods found by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<Type, MethodInfo[]> methodCache = new Dictionary<Type, MethodInfo[]>();
        static int order;
        internal static int suspend;
        internal static float fixedTime;
        public static bool Paused { get; private set; }

        /// <summary>Exceptions thrown by game code in a message or coroutine (logged, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Called with every line the engine prints; the host and tests may replace it.</summary>
        public static Action<string> Output = Console.WriteLine;

        public static void Log(string line) { Output(line); }

        static readonly string[] Messages =
        {
            "Awake", "OnEnable", "Start", "Update", "FixedUpdate", "LateUpdate", "OnDisable", "OnDestroy",
            "OnApplicationFocus", "OnApplicationPause", "OnApplicationQuit", "OnCollisionEnter2D", "OnValidate", "Reset"
        };

        internal static int NextOrder() { return ++order; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Register(Component c) { components.Add(c); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => !g.destroyed && !g.IsPrefab).ToList();
        }

        static bool Live(Component c)
        {
            return !c.destroyed && !c.gameObject.IsPrefab && c.gameObject.activeInHierarchy
                   && (!(c is Behaviour b) || b.enabledField);
        }

        static MethodInfo Find(Type type, int message)
        {
            if (!methodCache.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[Messages.Length];
                for (int i = 0; i < Messages.Length; i++)
                    for (Type t = type; t != null && t != typeof(MonoBehaviour) && found[i] == null; t = t.BaseType)
                        found[i] = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == Messages[i] && m.GetParameters().Length <= 1 && !m.IsAbstract);
                methodCache[type] = found;
            }
            return found[message];
        }

        /// <summary>Sends a message to one behaviour; exceptions are logged and the loop goes on.</summary>
        public static void Send(MonoBehaviour b, string message, params object[] args)
        {
            int index = Array.IndexOf(Messages, message);
            MethodInfo m = index >= 0 ? Find(b.GetType(), index) : b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try
            {
                if (m.GetParameters().Length == 0 && index >= 0)
                {
                    b.messageCache ??= new Action[Messages.Length];
                    (b.messageCache[index] ??= (Action)m.CreateDelegate(typeof(Action), b))();
                }
                else
                {
                    m.Invoke(b, m.GetParameters().Length == 0 ? null : args.Take(m.GetParameters().Length).ToArray());
                }
            }
            catch (Exception e)
            {
                Report(e, b.GetType().Name + "." + message);
            }
        }

        internal static void Report(Exception e, string where)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Log("Exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
        }

        /// <summary>Awake/OnEnable/OnDisable for a component whose live state may have changed.</summary>
        internal static void RefreshComponent(Component c)
        {
            if (suspend > 0 || !(c is MonoBehaviour b) || b.destroyed || b.gameObject.IsPrefab) return;
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool live = Live(b);
            if (live == b.live) return;
            b.live = live;
            if (live) Send(b, "OnEnable");
            else
            {
                // Coroutines stop whenever the behaviour stops being live, and that includes
                // setting enabled to false; Unity stops them when the GameObject is deactivated or
                // destroyed, but not when only the behaviour is disabled.
                b.coroutines.ForEach(co => co.Stop());
                b.coroutines.Clear();
                Send(b, "OnDisable");
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (suspend > 0) return;
            foreach (Component c in go.GetComponentsInChildren<Component>(true).OrderBy(c => c.order).ToList())
                RefreshComponent(c);
        }

        /// <summary>Builds objects without messages; the returned scope runs Awake/OnEnable in creation order when disposed.</summary>
        public static IDisposable BuildScope()
        {
            suspend++;
            return new Scope();
        }

        sealed class Scope : IDisposable
        {
            bool done;

            public void Dispose()
            {
                if (done) return;
                done = true;
                suspend--;
                foreach (Component c in components.OrderBy(c => c.order).ToList()) RefreshComponent(c);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (Component c in components)
                if (c is MonoBehaviour b && b.live && Live(b)) list.Add(b);
            return list;
        }

        public static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour b in LiveBehaviours()) Send(b, message, args);
        }

        /// <summary>One frame of the player.</summary>
        public static void Frame()
        {
            if (Paused) return;
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            foreach (MonoBehaviour b in LiveBehaviours())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }

            // Catch-up steps have no upper bound here, so every fixed step owed since the last
            // frame runs now; Unity caps the fixed steps per frame with Time.maximumDeltaTime.
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour b in LiveBehaviours())
                    if (b.started && Live(b)) Send(b, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && Live(b)) Send(b, "Update");

            ResumeCoroutines(false);
            foreach (Animator a in components.OfType<Animator>().ToList())
                if (Live(a)) a.Tick();

            foreach (MonoBehaviour b in LiveBehaviours())
                if (b.started && Live(b)) Send(b, "LateUpdate");

            Canvas.SendWillRenderCanvases();
            ResumeCoroutines(true);
            ProcessDestroys();
            SceneManagement.SceneManager.Tick();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void SetPaused(bool paused)
        {
            if (Paused == paused) return;
            if (paused)
            {
                SendToAll("OnApplicationFocus", false);
                SendToAll("OnApplicationPause", true);
                Paused = true;
            }
            else
            {
                Paused = false;
                SendToAll("OnApplicationPause", false);
                SendToAll("OnApplicationFocus", true);
            }
        }

        /// <summary>A phone app quits from the background: focus and pause go first, as on the device.</summary>
        public static void Quit() { SetPaused(true); SendToAll("OnApplicationQuit"); }

        /// <summary>Tests: drops every object, coroutine and pending load, and resets time and input.</summary>
        public static void ResetAll()
        {
            foreach (GameObject go in objects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            destroyQueue.Clear();
            Errors.Clear();
            suspend = 0;
            Paused = false;
            Time.time = fixedTime = 0;
            Time.frameCount = 0;
            Input.Reset();
            Canvas.ClearListeners();
            SceneManagement.SceneManager.Reset();
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            owner.coroutines.Add(co);
            co.Step();
            return co;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Component c in components.ToList())
            {
                if (!(c is MonoBehaviour b) || b.coroutines.Count == 0 || b.destroyed) continue;
                foreach (Coroutine co in b.coroutines.ToList())
                    if (!co.done && co.Ready(endOfFrame)) co.Step();
                b.coroutines.RemoveAll(co => co.done);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                List<Object> batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) DestroyNow(c.gameObject);
                else DestroyComponent(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) Send(b, "OnDisable");
                b.live = false;
                b.coroutines.ForEach(co => co.Stop());
                b.coroutines.Clear();
                if (b.awoken) Send(b, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        /// <summary>Destroys every object of the scene except DontDestroyOnLoad ones.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
                DestroyNow(go);
        }

        internal static IEnumerable<Component> AllComponents() { return components.Where(c => !c.destroyed && !c.gameObject.IsPrefab); }
    }
}
