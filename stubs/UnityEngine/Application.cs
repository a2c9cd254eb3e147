// Stand-in for Unity's Application, Debug, PlayerPrefs, Resources, Screen, QualitySettings and SystemInfo: real files under persistentDataPath, the log on standard output, device values the host may set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { English = 10 }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "standin-persistent");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>A real folder; the host and each test point it at a folder of their own (stand-in-only setter).</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>Stand-in only: set by Quit; the frame loop stops running frames once it is set.</summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
        }

        internal static void Log(LogType type, string message, string stackTrace = "")
        {
            Console.WriteLine("[" + type + "] " + message);
            logMessageReceived?.Invoke(message, stackTrace, type);
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            quitRequested = false;
            platform = RuntimePlatform.LinuxPlayer;
            systemLanguage = SystemLanguage.English;
            backgroundLoadingPriority = ThreadPriority.BelowNormal;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(LogType.Log, Text(message)); }
        public static void LogWarning(object message) { Application.Log(LogType.Warning, Text(message)); }
        public static void LogError(object message) { Application.Log(LogType.Error, Text(message)); }
        public static void LogException(Exception exception) { Application.Log(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    /// <summary>Key/value settings kept in memory and written to PlayerPrefs.json under persistentDataPath on Save and Quit.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_loadedFrom;

        static PlayerPrefs() { PlayerLoop.Resetting += () => s_values = null; }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null || s_loadedFrom != FilePath)
                {
                    s_loadedFrom = FilePath;
                    s_values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return s_values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>Serves the assets the host or a test placed under a path (stand-in-only <see cref="Add"/>); null elsewhere.</summary>
    public static class Resources
    {
        static readonly List<(string path, Object asset)> s_assets = new List<(string, Object)>();

        static Resources() { PlayerLoop.Resetting += s_assets.Clear; }

        /// <summary>Stand-in only: places an asset under a Resources path (no extension), as the project's Resources folders would.</summary>
        public static void Add(string path, Object asset) { s_assets.Add((path.Trim('/'), asset)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = (path ?? string.Empty).Trim('/');
            return s_assets.Where(a => a.path == path && a.asset && systemTypeInstance.IsInstanceOfType(a.asset)).Select(a => a.asset).FirstOrDefault();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    /// <summary>
    /// The display; the host may set it up with the stand-in-only <see cref="SetDisplay"/>. As a standalone player, the window
    /// keeps the size and mode it was last set to in PlayerPrefs and a start takes them back.
    /// </summary>
    public static class Screen
    {
        static Resolution[] s_resolutions;
        static Resolution s_current;
        static int s_width, s_height;
        static bool s_fullScreen, s_started;

        static Screen() { PlayerLoop.Resetting += Defaults; Defaults(); }

        static void Defaults()
        {
            var list = new List<Resolution>();
            foreach (var size in new[] { (1280, 720), (1280, 1024), (1600, 900), (1920, 1080), (2560, 1440) })
                list.Add(new Resolution { width = size.Item1, height = size.Item2, refreshRate = 60 });
            SetDisplay(list.ToArray(), list[3], true, 96f);
            s_started = false;
        }

        /// <summary>On the first look after a start, once PlayerPrefs reads the start's data folder: the size and mode last set.</summary>
        static void Start()
        {
            if (!s_started && PlayerPrefs.HasKey("Screen.width"))
                SetResolution(PlayerPrefs.GetInt("Screen.width"), PlayerPrefs.GetInt("Screen.height"), PlayerPrefs.GetInt("Screen.fullScreen") > 0);
            s_started = true;
        }

        /// <summary>Stand-in only: the modes the display offers, the current one, full screen, and dots per inch.</summary>
        public static void SetDisplay(Resolution[] resolutions, Resolution current, bool fullScreen, float dpi)
        {
            s_resolutions = resolutions;
            s_current = current;
            s_fullScreen = fullScreen;
            Screen.dpi = dpi;
            s_width = current.width;
            s_height = current.height;
        }

        public static int width { get { Start(); return s_width; } }
        public static int height { get { Start(); return s_height; } }
        public static float dpi { get; private set; }
        public static bool fullScreen { get { Start(); return s_fullScreen; } set { Start(); s_fullScreen = value; } }
        public static Resolution currentResolution { get { Start(); return s_current; } }
        public static Resolution[] resolutions { get { return (Resolution[])s_resolutions.Clone(); } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_started = true;
            s_width = width;
            s_height = height;
            s_fullScreen = fullscreen;
            if (fullscreen) s_current = new Resolution { width = width, height = height, refreshRate = s_current.refreshRate };
            PlayerPrefs.SetInt("Screen.width", width);
            PlayerPrefs.SetInt("Screen.height", height);
            PlayerPrefs.SetInt("Screen.fullScreen", fullscreen ? 1 : 0);
        }
    }

    public enum ShadowResolution { Low = 0, Medium = 1, High = 2, VeryHigh = 3 }

    public static class QualitySettings
    {
        static QualitySettings() { PlayerLoop.Resetting += Defaults; Defaults(); }

        static void Defaults()
        {
            vSyncCount = 1;
            antiAliasing = 0;
            shadowResolution = ShadowResolution.Medium;
        }

        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
    }

    /// <summary>The device's description: the operating system and processors of this machine; the graphics level the host may set.</summary>
    public static class SystemInfo
    {
        static SystemInfo() { PlayerLoop.Resetting += Defaults; Defaults(); }

        static void Defaults()
        {
            operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
            processorCount = Environment.ProcessorCount;
            graphicsShaderLevel = 50;
        }

        public static string operatingSystem { get; set; }
        public static int processorCount { get; set; }
        public static int graphicsShaderLevel { get; set; }
    }
}
