// A plain stand-in of Unity's engine, so that the game's scripts build and run here: the player loop
// (life cycle, coroutines, time, scenes), input, screen and PlayerPrefs. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's part beyond Unity's own names: scene builders, running frames and the input values.
    /// </summary>
    public static class Host
    {
        public static float horizontal;
        public static Vector3 acceleration;

        /// <summary>Registers the code that builds a scene, as the scene file would hold it.</summary>
        public static void AddScene(string name, Action build) => World.scenes[name] = build;

        /// <summary>Runs 0.02 s frames for the given seconds of real time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.frameTime); i > 0; i--) World.Frame();
        }
    }

    /// <summary>The one world that the stand-in runs: its objects, coroutines and scenes.</summary>
    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static bool building;
        internal static string activeScene, pendingScene;
        static int quiet;
        static double fixedTime;

        #region Messages
        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo method = Method(c.GetType(), name);
            if (method == null) return;
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { arg };
                if (method.Invoke(c, args) is System.Collections.IEnumerator routine && c is MonoBehaviour mono) mono.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            return method;
        }

        internal static void Log(Exception e) => Console.Error.WriteLine(e);

        static void Broadcast(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && go.activeInHierarchy && c is MonoBehaviour) Call(c, name);
                }
            }
        }
        #endregion

        #region Life cycle
        internal static void Quiet(Action change)
        {
            quiet++;
            try { change(); } finally { quiet--; }
        }

        static IEnumerable<GameObject> Tree(GameObject go)
            => new[] { go }.Concat(go.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        /// <summary>Awake and OnEnable for every component of the active objects under root.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (GameObject go in Tree(root).ToArray())
            {
                if (go.activeInHierarchy) foreach (Component c in go.components.ToArray()) Wake(c);
            }
        }

        internal static void Wake(Component c)
        {
            if (quiet > 0 || building || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!c.enabledCalled && c.gameObject.activeInHierarchy)
            {
                c.enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable");
        }

        /// <summary>Applies a change to the hierarchy and wakes or sleeps what it activates or deactivates.</summary>
        internal static void Change(GameObject go, Action change)
        {
            GameObject[] tree = Tree(go).ToArray();
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            if (quiet > 0 || building) return;
            for (int i = 0; i < tree.Length; i++)
            {
                if (before[i] == tree[i].activeInHierarchy) continue;
                foreach (Component c in tree[i].components.ToArray())
                {
                    if (before[i]) Sleep(c);
                    else Wake(c);
                }
            }
        }

        static void StartPending()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c.awoken && !c.started && !c.destroyed && go.activeInHierarchy)
                    {
                        c.started = true;
                        Call(c, "Start");
                    }
                }
            }
        }

        static void DestroyNow(GameObject root)
        {
            if (root.destroyed) return;
            root.transform.parent?.children.Remove(root.transform);
            foreach (GameObject go in Tree(root).ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    Sleep(c);
                    if (c.awoken) Call(c, "OnDestroy");
                    c.destroyed = true;
                }
                go.destroyed = true;
                objects.Remove(go);
            }
        }
        #endregion

        #region Frames
        internal static void Frame()
        {
            frame++;
            Time.now += 0.02 * Time.timeScale;
            StartPending();
            for (fixedTime += 0.02 * Time.timeScale; fixedTime >= 0.02 - 0.000001; fixedTime -= 0.02)
            {
                Time.deltaTime = Time.frameTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.frameTime);
            }
            Time.deltaTime = Time.frameTime * Time.timeScale;
            StartPending();
            // LateUpdate is never called here; Unity calls it after Update each frame.
            Broadcast("Update");
            foreach (Coroutine coroutine in coroutines.ToArray()) coroutine.Update();
            coroutines.RemoveAll(c => !c.Alive);
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                GameObject go = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(go);
            }
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToArray()) DestroyNow(go);
            int first = objects.Count;
            building = true;
            // A name never registered with Host.AddScene throws here after the old objects are
            // already destroyed; Unity logs an error for a scene missing from the build and keeps
            // the current one.
            try { scenes[name](); } finally { building = false; }
            activeScene = name;
            foreach (GameObject go in objects.Skip(first).ToArray()) Wake(go);
        }
        #endregion
    }

    public static class Time
    {
        internal const float frameTime = 0.02f;
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; } = frameTime;
        internal static double now;
    }

    public static class Input
    {
        /// <summary>
        /// Any other axis name gives 0 here; Unity throws an ArgumentException for an axis that is
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? Host.horizontal : 0f;

        public static Vector3 acceleration => Host.acceleration;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void DeleteAll() => ints.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => World.pendingScene = sceneName;

        /// <summary>
        /// The name is null until a LoadScene has completed, while Unity always reports the scene
        /// it started in.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { name = World.activeScene };
    }
}
