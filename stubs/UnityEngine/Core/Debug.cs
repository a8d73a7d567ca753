// Stand-in for the Unity engine's Debug (UnityEngine): log lines written to standard output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Logs to standard output and ignores context; exceptions lose their stack trace, unlike in
    /// Unity.
    /// </summary>
    public static class Debug
    {
        static void Write(string prefix, object message) => Console.Out.WriteLine(prefix + (message ?? "Null"));
        public static void Log(object message, Object context = null) => Write("", message);
        public static void LogWarning(object message, Object context = null) => Write("Warning: ", message);
        public static void LogError(object message, Object context = null) => Write("Error: ", message);

        public static void LogException(Exception exception, Object context = null)
        {
            var site = exception.TargetSite;
            Write("Error: ", exception.GetType().Name + ": " + exception.Message + (site != null ? " (at " + site.DeclaringType?.Name + "." + site.Name + ")" : ""));
        }
    }
}
