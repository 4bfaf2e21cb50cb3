// Stand-in for the engine: application settings (environment variables), logging, time and screen.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Basque, Chinese, Czech, Danish, Dutch, English, Estonian, Finnish, French, German, Hungarian, Italian, Japanese, Korean, Lithuanian, Norwegian, Portuguese, Romanian, Russian, Spanish, Swedish, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static LogCallback s_Registered;
        public static void RegisterLogCallback(LogCallback handler) { s_Registered = handler; }

        static string Setting(string name) { return Environment.GetEnvironmentVariable(name); }

        /// <summary>STANDIN_DATA_PATH, else the folder that holds the build's Resources.</summary>
        public static string dataPath
        {
            get { return Setting("STANDIN_DATA_PATH") ?? AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }
        /// <summary>STANDIN_PERSISTENT_PATH, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Setting("STANDIN_PERSISTENT_PATH") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".standin-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>STANDIN_PLATFORM (a RuntimePlatform name), else the desktop player of this machine.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                if (Enum.TryParse(Setting("STANDIN_PLATFORM"), out p)) return p;
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
            }
        }
        /// <summary>STANDIN_EDITOR=1 makes the run stand for the engine's editor.</summary>
        public static bool isEditor { get { return Setting("STANDIN_EDITOR") == "1"; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage l;
                return Enum.TryParse(Setting("STANDIN_LANGUAGE"), out l) ? l : SystemLanguage.English;
            }
        }
        /// <summary>
        /// Unity reports the device's real network state, but here the network always reads as
        /// reachable over a local network.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate
        {
            get { return Time.s_FrameRate; }
            set { Time.s_FrameRate = value; }
        }

        public static void LoadLevel(string name) { Runtime.RequestScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Runtime.RequestSceneAsync(name); }
        public static void OpenURL(string url) { Runtime.Print("OpenURL " + url); }
        /// <summary>
        /// No image file is written here, unlike Unity, which saves a screenshot to the given path;
        /// only the request is printed.
        /// </summary>
        public static void CaptureScreenshot(string path) { Runtime.Print("CaptureScreenshot " + path); }
        public static void CaptureScreenshot(string path, int superSize) { CaptureScreenshot(path); }
        public static void Quit() { Runtime.Print("Quit"); Runtime.QuitRequested = true; }

        internal static void Log(string condition, string stack, LogType type)
        {
            Runtime.Print(type + ": " + condition + (type == LogType.Exception || type == LogType.Error ? "\n" + stack : ""));
            logMessageReceived?.Invoke(condition, stack, type);
            s_Registered?.Invoke(condition, stack, type);
        }
    }

    public static class Debug
    {
        static string Stack() { return new StackTrace(2, true).ToString(); }
        public static void Log(object message) { Application.Log(message?.ToString() ?? "Null", Stack(), LogType.Log); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Application.Log(message?.ToString() ?? "Null", Stack(), LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Application.Log(message?.ToString() ?? "Null", Stack(), LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
    }

    public static class Time
    {
        internal static int s_FrameRate = 30;
        static float s_Time;
        public static float time { get { return s_Time; } }
        /// <summary>
        /// Unity measures deltaTime from the real time a frame took, but here it is exactly
        /// 1/targetFrameRate; for example, 30 gives about 0.0333 s, and a rate of zero or below
        /// falls back to 30.
        /// </summary>
        public static float deltaTime { get { return 1f / (s_FrameRate > 0 ? s_FrameRate : 30); } }
        public static float fixedTime { get { return s_Time; } }
        /// <summary>
        /// The setter ignores its value, so fixedDeltaTime always equals deltaTime, unlike Unity,
        /// where setting it changes the physics step.
        /// </summary>
        public static float fixedDeltaTime { get { return deltaTime; } set { } }
        /// <summary>
        /// Unity counts wall-clock seconds since start-up, but here this is the same stepped game
        /// time as Time.time.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_Time; } }
        public static int frameCount { get; private set; }
        internal static void Advance() { s_Time += deltaTime; frameCount++; }
        internal static void Reset() { s_Time = 0f; frameCount = 0; }
    }

    public static class Screen
    {
        /// <summary>STANDIN_SCREEN as WIDTHxHEIGHT, else 1024x768.</summary>
        static int Size(int index, int fallback)
        {
            string[] parts = (Environment.GetEnvironmentVariable("STANDIN_SCREEN") ?? "").Split('x');
            int v;
            return parts.Length == 2 && int.TryParse(parts[index], out v) ? v : fallback;
        }
        public static int width { get { return Size(0, 1024); } }
        public static int height { get { return Size(1, 768); } }
    }
}
