// Stand-in for the engine's device and runtime facts: Screen, SystemInfo, Application (with
// SystemLanguage and NetworkReachability), Time, Input and Debug. The host sets the facts.
using System;

namespace UnityEngine
{
    /// <summary>The display; a phone by default (host-settable).</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 440f;

        internal static void Clear()
        {
            width = 1080;
            height = 1920;
            dpi = 440f;
        }
    }

    /// <summary>The device (host-settable).</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Standin Phone";
        public static string deviceName { get; set; } = "standin-phone";

        internal static void Clear()
        {
            deviceModel = "Standin Phone";
            deviceName = "standin-phone";
        }
    }

    /// <summary>How the device reaches the internet.</summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>The languages the engine reports for the device.</summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }

    /// <summary>The running application (host-settable language and reachability).</summary>
    public static class Application
    {
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        internal static void Clear()
        {
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    /// <summary>Frame time, set by EngineHost.RunFrame.</summary>
    public static class Time
    {
        private static double _time;

        public static float deltaTime { get; private set; }

        internal static double timeAsDouble { get { return _time; } }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            _time += dt;
        }

        internal static void Clear()
        {
            deltaTime = 0f;
            _time = 0;
        }
    }

    /// <summary>
    /// The pointer. Host: set mousePosition and call SetMouseButton; a press or release is seen by
    /// GetMouseButtonDown/Up during the next frame only.
    /// </summary>
    public static class Input
    {
        private static bool _held;
        private static bool _pendingDown;
        private static bool _pendingUp;
        private static bool _downThisFrame;
        private static bool _upThisFrame;

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: presses (true) or releases (false) mouse button 0.</summary>
        public static void SetMouseButton(bool isDown)
        {
            if (isDown == _held) return;
            _held = isDown;
            if (isDown) _pendingDown = true;
            else _pendingUp = true;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _downThisFrame;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _upThisFrame;
        }

        internal static void BeginFrame()
        {
            _downThisFrame = _pendingDown;
            _upThisFrame = _pendingUp;
            _pendingDown = false;
            _pendingUp = false;
        }

        internal static void EndFrame()
        {
            _downThisFrame = false;
            _upThisFrame = false;
        }

        internal static void Clear()
        {
            _held = _pendingDown = _pendingUp = _downThisFrame = _upThisFrame = false;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>Logging to the console (stdout); warnings and errors are prefixed.</summary>
    public static class Debug
    {
        private static readonly object _lock = new object();

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        internal static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        private static void Write(string prefix, object message)
        {
            lock (_lock)
            {
                Console.Out.WriteLine(prefix + (message ?? "Null"));
            }
        }
    }
}
