// Plain stand-in for the Unity engine's player loop (host side, not engine API), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(string path, Object obj)> assets = new List<(string, Object)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int hold, sceneIndex = -1;
        static int nextScene = -1;
        static bool inFrame;
        static AsyncOperation nextOp;
        static HashSet<string> want = new HashSet<string>(), now = want, before = want;

        public static Vector3 MousePosition { get; set; }
        public static event Action Cleared, EarlyUpdate, LateTick;
        public static IEnumerable<GameObject> Roots => Scene.Where(g => g.transform.parent == null).ToArray();
        internal static IEnumerable<GameObject> Scene => objects.Where(g => !g.dead && !g.asset);

        public static void Reset()
        {
            hold = 0;
            inFrame = false;
            objects.Where(g => g.transform.parent == null).ToList().ForEach(DestroyNow);
            assets.ForEach(a => a.obj.dead = true);
            foreach (IList l in new IList[] { objects, assets, scenes, doomed, coroutines })
            {
                l.Clear();
            }
            Physics.contacts.Clear();
            sceneIndex = nextScene = -1;
            Time.Reset();
            want = now = before = new HashSet<string>();
            MousePosition = Vector3.zero;
            Raise(Cleared);
        }

        public static void Seed(int seed) => Random.rng = new System.Random(seed);
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        // Runs build with messages held back, then wakes (Awake, OnEnable) every active scene object.
        public static void Build(Action build)
        {
            hold++;
            try
            {
                build();
            }
            finally
            {
                hold--;
            }
            if (hold == 0)
            {
                if (!inFrame)
                {
                    Flush();
                }
                Roots.ToList().ForEach(Activate);
            }
        }

        public static T Asset<T>(T obj, string resourcesPath = null) where T : Object
        {
            (obj as GameObject)?.Tree().ToList().ForEach(g => g.asset = true);
            if (resourcesPath != null)
            {
                assets.RemoveAll(a => string.Equals(a.path, resourcesPath, StringComparison.OrdinalIgnoreCase));
                obj.name = string.IsNullOrEmpty(obj.name) || obj.name == "New Game Object" ? resourcesPath.Split('/').Last() : obj.name;
            }
            assets.Add((resourcesPath, obj));
            return obj;
        }

        public static void Hold(params string[] keys) => want = new HashSet<string>(keys);
        public static bool Held(string key) => now.Contains(key);
        public static bool Pressed(string key) => now.Contains(key) && !before.Contains(key);
        public static bool Released(string key) => before.Contains(key) && !now.Contains(key);

        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++)
            {
                inFrame = true;
                before = now;
                now = new HashSet<string>(want);
                Time.Advance();
                Raise(EarlyUpdate);
                foreach (Component c in Scene.SelectMany(g => g.comps).ToArray())
                {
                    if (c.live && !c.started)
                    {
                        c.started = true;
                        Send(c, "Start");
                    }
                }
                // FixedUpdate and the physics step run at most once per Step here, whereas Unity
                // runs them as many times as the fixed timestep fits into the frame, which can be
                // none.
                if (Time.timeScale != 0)
                {
                    Pass("FixedUpdate");
                    Physics.Step();
                }
                Pass("Update");
                foreach (Coroutine co in coroutines.ToArray())
                {
                    co.done |= co.owner.dead || !co.owner.gameObject.activeInHierarchy;
                    if (!co.done && co.Ready)
                    {
                        co.Advance();
                    }
                }
                Raise(LateTick);
                Pass("LateUpdate");
                inFrame = false;
                Flush();
            }
        }

        static void Pass(string message)
        {
            foreach (Component c in Scene.SelectMany(g => g.comps).ToArray())
            {
                if (c.live && c.started)
                {
                    Send(c, message);
                }
            }
        }

        // Calls the message found by name (private too); an exception is logged and play goes on.
        internal static void Send(object target, string message, object arg = null)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = key.Item1; m == null && t != typeof(Object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                }
                methods[key] = m;
            }
            try
            {
                if (m?.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator e && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(e);
                }
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Writes an error with only the first stack line, whereas Unity logs an uncaught script
        /// exception as an exception with its full trace.
        /// </summary>
        internal static void LogException(Exception e) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

        static void Raise(Action a)
        {
            foreach (Action d in a?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    d();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken && !c.dead)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.live && !c.dead && c.On && c.gameObject.activeInHierarchy)
            {
                c.live = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (c.live)
            {
                c.live = false;
                Send(c, "OnDisable");
            }
        }

        // g has become active: wakes its components, then its active children.
        internal static void Activate(GameObject g)
        {
            foreach (Component c in g.comps.ToArray().TakeWhile(_ => !g.dead && g.activeInHierarchy))
            {
                Wake(c);
            }
            foreach (Transform t in g.transform.children.ToArray().Where(t => t.gameObject.activeInHierarchy))
            {
                Activate(t.gameObject);
            }
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (hold > 0 || g.asset || g.dead || was == g.activeInHierarchy)
            {
                return;
            }
            if (!was)
            {
                Activate(g);
                return;
            }
            GameObject[] tree = g.Tree().ToArray();
            tree.SelectMany(x => x.comps).ToList().ForEach(Sleep);
            coroutines.ForEach(co => co.done |= tree.Contains(co.owner.gameObject));
        }

        internal static void Destroy(Object o)
        {
            if (o != null)
            {
                doomed.Add(o);
            }
            // Outside a frame and outside Build this destroys at once, whereas Unity always delays
            // Destroy until after the current Update loop.
            if (!inFrame && hold == 0)
            {
                Flush();
            }
        }

        // Destroys at once: OnDisable for the whole hierarchy, then OnDestroy.
        static void DestroyNow(Object o)
        {
            GameObject[] tree = (o as GameObject)?.Tree().ToArray() ?? new GameObject[0];
            Component[] comps = o is Component c ? new[] { c } : tree.SelectMany(x => x.comps).ToArray();
            if (o.dead)
            {
                return;
            }
            Array.ForEach(comps, Sleep);
            foreach (Component x in comps.Where(x => x.awoken))
            {
                Send(x, "OnDestroy");
            }
            (o as Component)?.gameObject.comps.Remove((Component)o);
            (o as GameObject)?.transform.parent?.children.Remove(((GameObject)o).transform);
            foreach (Object x in comps.Concat<Object>(tree).Append(o))
            {
                x.dead = true;
            }
        }

        static void Flush()
        {
            while (doomed.Count > 0)
            {
                Object[] list = doomed.ToArray();
                doomed.Clear();
                Array.ForEach(list, DestroyNow);
            }
            objects.RemoveAll(g => g.dead);
            coroutines.RemoveAll(c => c.done);
            if (nextScene >= 0)
            {
                AsyncOperation op = nextOp;
                sceneIndex = nextScene;
                nextScene = -1;
                Roots.ToList().ForEach(DestroyNow);
                objects.RemoveAll(g => g.dead);
                coroutines.Clear();
                Physics.contacts.Clear();
                Raise(Cleared);
                Build(scenes[sceneIndex].build);
                if (op != null)
                {
                    op.isDone = true;
                }
            }
        }

        // A scene load asked for during a frame happens at the frame's end; outside a frame, at once.
        internal static void Load(int index, AsyncOperation op)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded");
                return;
            }
            nextScene = index;
            nextOp = op;
            // Unity instead finishes LoadScene in the next frame and an async load over later
            // frames; here the AsyncOperation is marked done by the same Flush that builds the
            // scene.
            if (!inFrame)
            {
                Flush();
            }
        }
    }
}
