// Stand-in for Unity's UnityEngine.Debug: the console log, written through the player loop's output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => UnityEngine.PlayerLoop.Log(Text(message));
        public static void LogWarning(object message) => UnityEngine.PlayerLoop.Log("Warning: " + Text(message));
        public static void LogError(object message) => UnityEngine.PlayerLoop.Log("Error: " + Text(message));

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
