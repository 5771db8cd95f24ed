// Stand-in for Unity's Time, Application, Screen, Input, Debug, JsonUtility, Handheld, Profiler and QualitySettings (the engine is not available here).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Time
    {
        internal const float Step = 1f / 30f;
        internal static double t, ut, rt;
        internal static float dt = Step, scale = 1f;

        public static float deltaTime { get { return dt; } }
        /// <summary>
        /// Fixed at one 30 Hz step, so it ignores actual frame time, while Unity reports the real
        /// unscaled frame duration.
        /// </summary>
        public static float unscaledDeltaTime { get { return Step; } }
        public static float time { get { return (float)t; } }
        public static float unscaledTime { get { return (float)ut; } }
        public static float realtimeSinceStartup { get { return (float)rt; } }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static float fixedDeltaTime { get; set; } = Step;
        public static int frameCount { get; internal set; }

        internal static void Reset() { t = ut = rt = 0; scale = 1f; dt = Step; frameCount = 0; fixedDeltaTime = Step; }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Engine.DataPath; } }
        public static string dataPath { get { return Engine.DataPath; } }
        /// <summary>
        /// platform is always LinuxPlayer and isPlaying always true, whatever the host.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground { get; set; }
        public static int loadedLevel { get { return Engine.active.buildIndex; } }
        public static string loadedLevelName { get { return Engine.active.name; } }
        public static void LoadLevel(string name) { Engine.QueueLoad(name, -1, false, false); }
        public static void LoadLevel(int index) { Engine.QueueLoad(null, index, false, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, -1, false, true); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.QueueLoad(null, index, false, true); }
        /// <summary>
        /// Only prints the URL, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi { get { return 96f; } }
        /// <summary>
        /// Always 1280x720 at 60 Hz, even after SetResolution, which here changes only width and
        /// height and ignores fullscreen.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720, refreshRate = 60 }; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void Reset() { width = 1280; height = 720; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();

        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        /// <summary>
        /// GetKey reads the same per-frame set as GetKeyDown, so it is true only in the frame a
        /// queued key arrives, unlike Unity where it stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        /// <summary>
        /// GetAxis always gives 0 and the GetButton methods false, while Unity throws an
        /// ArgumentException for a name not set up in the input manager.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }

        internal static void BeginFrame()
        {
            up.Clear(); up.UnionWith(last); last.Clear();
            down.Clear(); down.UnionWith(pending); pending.Clear();
        }

        internal static void EndFrame() { last.UnionWith(down); down.Clear(); }
        internal static void Reset() { touchList = new Touch[0]; pending.Clear(); down.Clear(); up.Clear(); last.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        static string Text(object m) { return m == null ? "Null" : m.ToString(); }
        public static void Log(object message) { Console.Out.WriteLine("Log: " + Text(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            IgnoreReadOnlyProperties = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>
        /// System.Text.Json also writes public read-write properties, which Unity's JsonUtility
        /// leaves out because it serializes fields only.
        /// </summary>
        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static string ToJson(object obj, bool prettyPrint) { return ToJson(obj); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Console.Out.WriteLine("PlayFullScreenMovie: " + path + " (" + controlMode + ")");
            return true;
        }
    }

    public static class Profiler
    {
        public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int antiAliasing { get; set; }
    }
}
