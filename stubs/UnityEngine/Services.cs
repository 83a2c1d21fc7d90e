// Stand-in for the Unity engine (not the real engine): time, application, screen, input, PlayerPrefs,
// Resources, Debug, WWW and the attributes and enums that src uses. No network: a WWW finishes at
// once with an offline answer, or with a stand-in's (Facebook's pictures).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Simulated time: each frame advances 1/30 s (scaled by timeScale), the same every run.</summary>
    public static class Time
    {
        public const float FrameSeconds = 1f / 30f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return Engine.frame; } }

        internal static void Advance()
        {
            unscaledDeltaTime = FrameSeconds;
            unscaledTime += FrameSeconds;
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = unscaledTime = 0f;
            timeScale = 1f;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Arabic = 1, Chinese = 6, English = 10, French = 14, German = 15, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Thai = 36, Turkish = 37,
        Vietnamese = 39, Unknown = 42
    }

    public static class Application
    {
        /// <summary>The folder of PlayerPrefs and saved files: the setting UNITY_PERSISTENT_DATA_PATH, else ./PersistentData.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.CurrentDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>The game server stand-in runs in this process, so it is always reachable.</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string version { get { return "1.0.0"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
        public static bool isQuitting { get; internal set; }
        public static string lastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>Asks the host to stop; the host then sends OnApplicationQuit.</summary>
        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>The host's part of input: keys pressed and the pointer, for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp;

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return mouseHeld ? 1 : 0; } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            keysPending.Add(key);
        }

        public static void SetMouseButton(bool held)
        {
            mouseDown = held && !mouseHeld;
            mouseUp = !held && mouseHeld;
            mouseHeld = held;
        }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(keysPending);
            keysPending.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
        }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written by Save and at quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path))
                        : new Dictionary<string, object>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && (value is long || value is int) ? Convert.ToInt32(value) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return Values.TryGetValue(key, out value) && !(value is string) ? Convert.ToSingle(value) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file.</summary>
        internal static void Reload()
        {
            values = null;
        }
    }

    /// <summary>
    /// Files under the output's Resources folder; art that is not there comes back as a blank placeholder,
    /// and a prefab as a blank prefab asset: outside the scene, its clones are scene objects.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.GetDirectoryName(Path.Combine(folder, path));
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault()
                    : null;
                if (file == null)
                    return null;
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            if (typeof(T) == typeof(GameObject))
                return (T)(Object)Engine.MakeAsset(new GameObject(Path.GetFileName(path)));
            T blank = (T)Activator.CreateInstance(typeof(T), true);
            blank.name = Path.GetFileName(path);
            return blank;
        }
    }

    public interface ILogger
    {
        void Log(object message);
        void Log(string tag, object message);
    }

    public static class Debug
    {
        class ConsoleLogger : ILogger
        {
            public void Log(object message) { Debug.Log(message); }
            public void Log(string tag, object message) { Debug.Log(tag + ": " + message); }
        }

        static readonly ILogger console = new ConsoleLogger();

        /// <summary>The errors and exceptions logged so far, for a host or a test to read.</summary>
        public static readonly List<string> errors = new List<string>();

        public static ILogger logger { get { return console; } }

        public static void Log(object message)
        {
            Console.WriteLine("[log] " + message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[warning] " + message);
        }

        public static void LogError(object message)
        {
            errors.Add(message == null ? "null" : message.ToString());
            Console.WriteLine("[error] " + message);
        }

        public static void LogException(Exception exception)
        {
            LogError(exception);
        }
    }

    /// <summary>
    /// No network here: the request is done at once, with a blank texture and the text that a stand-in
    /// serves at the address (answer), or else with an error and no text.
    /// </summary>
    public class WWW
    {
        /// <summary>The text that a stand-in serves at an address, null where none does (set by it).</summary>
        internal static Func<string, string> answer = url => null;

        readonly string answered;

        public WWW(string url)
        {
            this.url = url;
            answered = answer(url);
        }

        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return answered == null ? "offline: " + url : null; } }
        public string text { get { return answered ?? string.Empty; } }
        public Texture2D texture { get { return new Texture2D { name = url }; } }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action activate;
        bool allowSceneActivation_ = true;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }

        public bool allowSceneActivation
        {
            get { return allowSceneActivation_; }
            set { allowSceneActivation_ = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>Marks a static method that the host calls once, before the first scene loads.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    /// <summary>No pixels: immediate-mode labels draw nothing.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
