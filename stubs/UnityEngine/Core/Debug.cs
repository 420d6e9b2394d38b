// Stand-in for the Unity engine's Debug: the log goes to standard output, with the console's rich
// text tags taken out.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly Regex RichText = new Regex("</?(color|b|i|size)(=[^>]*)?>");

        /// <summary>Where the log goes; standard output unless the start or a test points it elsewhere.</summary>
        public static Action<LogType, string> logMessageReceived = (type, text) => Console.WriteLine(text);

        /// <summary>A release build unless UNITY_DEVELOPMENT_BUILD=1 asks for a development build.</summary>
        public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD") == "1"; } }
        public static ILogger unityLogger { get; } = new Logger();

        static void Write(LogType type, object message)
        {
            var text = RichText.Replace(message?.ToString() ?? "Null", string.Empty);
            var prefix = type == LogType.Log ? string.Empty : type == LogType.Warning ? "Warning: " : type + ": ";
            logMessageReceived?.Invoke(type, prefix + text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

        /// <summary>
        /// Runs in every build here; Unity marks Debug.Assert conditional on UNITY_ASSERTIONS, so
        /// its calls vanish from builds without that symbol.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }

        /// <summary>
        /// The Draw methods and Break do nothing here; Unity draws the lines in the Scene view and
        /// Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(object message);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
        public void Log(object message) { if (logEnabled) Debug.Log(message); }
    }
}
