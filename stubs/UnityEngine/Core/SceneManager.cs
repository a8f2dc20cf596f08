// Stand-in for Unity's SceneManager: scenes are builder functions registered by name (the host
// registers them). LoadSceneAsync climbs to 0.9 over a few frames, waits there while
// allowSceneActivation is false, then unloads the old scene (keeping DontDestroyOnLoad objects),
// builds the new one and runs its Awake/OnEnable.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static AsyncOperation pending;
        static string pendingName;

        public static string ActiveSceneName { get; private set; }

        public static void Register(string name, Action build) { builders[name] = build; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            pending = new AsyncOperation();
            pendingName = name;
            return pending;
        }

        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(string name)
        {
            LoadSceneAsync(name).progress = 0.9f;
        }

        /// <summary>Host/tests: unload the current scene and build this one now.</summary>
        public static void LoadNow(string name)
        {
            PlayerLoop.UnloadScene();
            ActiveSceneName = name;
            PlayerLoop.Log("[scene] " + name);
            using (PlayerLoop.BuildScope())
                builders[name]();
        }

        internal static void Tick()
        {
            if (pending == null) return;
            if (pending.progress < 0.9f)
            {
                pending.progress = System.Math.Min(0.9f, pending.progress + 0.3f);
                return;
            }
            if (!pending.allowSceneActivation) return;
            AsyncOperation op = pending;
            pending = null;
            LoadNow(pendingName);
            op.progress = 1f;
            op.isDone = true;
        }

        internal static void Reset()
        {
            pending = null;
            ActiveSceneName = null;
        }
    }
}
