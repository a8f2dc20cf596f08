// Stand-in for Unity's UnityEngine.Application (and the UnityEngine.ThreadPriority it uses): the save
// folder, which the host or a test sets, and the player settings the scripts write.
using System.IO;

namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        private static string dataPath;

        // The app's writable folder; it is created when set (or on first use of the default).
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
                return dataPath;
            }
            set
            {
                Directory.CreateDirectory(value);
                dataPath = value;
            }
        }

        // True while the game runs.
        public static bool isPlaying { get; } = true;

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
    }
}
