// Stand-in for the Unity engine: Screen, Resolution, SystemInfo, QualitySettings, ScreenCapture, SystemLanguage and the Android bridge (no Java here: calls do nothing; a call asking for a Java object gets one, as a phone with Play services answers).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// Always 96 here, whatever the display; Unity reports the screen's actual dpi, or 0 when
        /// it cannot be found.
        /// </summary>
        public static float dpi { get { return 96f; } }
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list of four sizes, the same on every machine; Unity lists the
                // resolutions the monitor supports.
                return new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1366, height = 768 },
                    new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } };
            }
        }
        /// <summary>
        /// Only stores the size, and only when both sides are positive; fullscreen and
        /// preferredRefreshRate are ignored here, whereas Unity also applies the window mode and
        /// refresh rate.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            if (width > 0 && height > 0) { Screen.width = width; Screen.height = height; }
        }
    }

    public static class SystemInfo
    {
        static string s_Id;
        /// <summary>
        /// Always "PC" here; Unity gives the model name of the machine it runs on.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string seed = Environment.MachineName;
                try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim(); } catch (IOException) { } catch (UnauthorizedAccessException) { }
                s_Id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
                return s_Id;
            }
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// An empty body, so the active quality level never changes here; Unity switches to the
        /// level at index.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize = 1) { Debug.Log("ScreenCapture.CaptureScreenshot(" + filename + "): nothing is drawn, no file written"); }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28,
        Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(); }

        // The Java objects asked for (an instance, the current activity) exist; other answers are the type's default, so
        // GoogleApiAvailability.isGooglePlayServicesAvailable answers 0, ConnectionResult.SUCCESS, as on a phone with Play services.
        static T Answer<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
