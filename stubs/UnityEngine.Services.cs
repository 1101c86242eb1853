// Stand-in for Unity 4's UnityEngine (the engine): time, input, PlayerPrefs, the application, web requests (WWW)
// and the device's plain values. Only what the game's scripts call, plus the setters the host needs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time, timeScale = 1f;
        public static int frameCount;
        internal static float levelLoadTime;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
    }

    public static class Input
    {
        private static string[] joystickNames = new string[0];
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static Touch[] touches = new Touch[0];

        public static string[] GetJoystickNames() { return joystickNames; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // Host: the pads connected, a key pressed or released in the next frame.
        public static void SetJoystickNames(params string[] names) { joystickNames = names; }
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

        internal static void EndFrame()
        {
            keysDown.Clear();
            keysUp.Clear();
            touches = new Touch[0];
        }
    }

    // In memory, for the process.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Unity writes the preferences to disk here; this stub does nothing, so they last only as
        /// long as the process.
        /// </summary>
        public static void Save() { }
    }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static int targetFrameRate = -1;
        public static readonly List<string> openedURLs = new List<string>();

        // At the end of the frame, through the scene builder the host registered.
        public static void LoadLevel(string name) { Engine.levelToLoad = name; }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Engine.behaviours.ToList())
                Engine.Call(b, "OnApplicationQuit");
            Engine.quit = true;
        }

        // There is no browser: the address is kept for the host to print.
        public static void OpenURL(string url) { openedURLs.Add(url); }
    }

    public static class Screen
    {
        public static Resolution[] resolutions =
        {
            new Resolution { width = 800, height = 600 },
            new Resolution { width = 1024, height = 768 },
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 },
        };
        public static Resolution currentResolution = resolutions[3];
        public static int width = 1920, height = 1080;
        public static bool fullScreen;

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Stand-in phone";
        public static string graphicsDeviceName = "Stand-in GPU";
    }

    public static class QualitySettings
    {
        public static int vSyncCount, pixelLightCount, masterTextureLimit, antiAliasing, particleRaycastBudget;
        public static float lodBias;
        public static AnisotropicFiltering anisotropicFiltering;
        public static BlendWeights blendWeights;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class Debug
    {
        public static readonly List<string> lines = new List<string>();

        /// <summary>
        /// Unity prints the message to the console and log; this stub only keeps its text in lines.
        /// </summary>
        public static void Log(object message) { lines.Add(Convert.ToString(message, CultureInfo.InvariantCulture)); }
    }

    // Unity's WWW: the request runs in the background through .NET's WebClient (so the process's web proxy applies);
    // a coroutine that yields it resumes once it is done.
    public sealed class WWW
    {
        private readonly Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(() => { using (var client = new WebClient()) return client.DownloadString(url); });
        }

        public bool isDone { get { return request.IsCompleted; } }

        // null unless the request failed.
        public string error { get { return request.IsFaulted ? request.Exception.GetBaseException().Message : null; } }
    }

    // As on an Android device that reports what the host set: android.os.Build's MANUFACTURER and the package
    // manager's system features; default values elsewhere, an empty object where one is asked for.
    public class AndroidJavaObject : IDisposable
    {
        // Host: what the device reports.
        public static string manufacturer = "";
        public static readonly HashSet<string> systemFeatures = new HashSet<string>();

        protected static T Default<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "hasSystemFeature")
                return (T)(object)systemFeatures.Contains((string)args[0]);
            return Default<T>();
        }

        /// <summary>
        /// Unity releases the Java-side reference here; this stub holds none and does nothing.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "android.os.Build" && fieldName == "MANUFACTURER")
                return (T)(object)manufacturer;
            return Default<T>();
        }
    }
}
