// Stand-in for the Unity engine's Time, Application, Debug and script attributes.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>Every message the game logs, as Unity's Application.logMessageReceived.</summary>
        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get; internal set; }
        public static string version { get; set; } = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This property can be set and defaults to English. In Unity it is read-only and reports
        /// the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>
        /// This only logs the address, where Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// Unity exits the application here. This stub only logs and sets Host.QuitRequested, which
        /// stops Host.Run before its next frame.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
        /// <summary>
        /// This always returns false and never calls the callback. On platforms that provide an
        /// advertising ID, Unity returns true and calls back.
        /// </summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback callback) { return false; }

        internal static void Report(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }
    }

    public static class Debug
    {
        /// <summary>Lowest level written to the console (stderr): GAME_LOG=log|warning|error|none.</summary>
        static readonly LogType s_Level = ParseLevel(Environment.GetEnvironmentVariable("GAME_LOG"));

        static LogType ParseLevel(string v)
        {
            switch ((v ?? "").ToLowerInvariant())
            {
                case "warning": return LogType.Warning;
                case "error": return LogType.Error;
                case "none": return (LogType)(-1);
                default: return LogType.Log;
            }
        }
        static int Rank(LogType t) { return t == LogType.Log ? 3 : t == LogType.Warning ? 2 : t == (LogType)(-1) ? -1 : 1; }

        static void Write(LogType type, object message, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            if (Rank(type) <= Rank(s_Level))
                Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text + (type == LogType.Exception ? "\n" + stack : ""));
            Application.Report(text, stack, type);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    /// <summary>
    /// These attributes discard their arguments, unlike Unity's, which keep them in public fields
    /// such as RangeAttribute.min and max.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
