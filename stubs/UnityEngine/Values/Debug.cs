// Stand-in for Unity's UnityEngine.Debug: the console log, written to standard output.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(Text(message));
        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => System.Console.WriteLine("Error: " + Text(message));

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
