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
        ReachableViaLocalAreaNetwork
    }

    /// <summary>The languages the engine reports for the device (those the game, its settings and tests name).</summary>
    public enum SystemLanguage
    {
        Danish,
        English,
        German,
        Japanese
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
        /// <summary>Game time in seconds since the last reset (the engine's Time.timeAsDouble).</summary>
        internal static double timeAsDouble;

        public static float deltaTime { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            timeAsDouble += dt;
        }

        internal static void Clear()
        {
            deltaTime = 0f;
            timeAsDouble = 0;
        }
    }

    /// <summary>
    /// The pointer. Host: set mousePosition and call SetMouseButton; a release is seen by
    /// GetMouseButtonUp during the next frame only.
    /// </summary>
    public static class Input
    {
        private static bool _held;
        private static bool _pendingUp;
        private static bool _upThisFrame;

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: presses (true) or releases (false) mouse button 0.</summary>
        public static void SetMouseButton(bool isDown)
        {
            if (_held && !isDown) _pendingUp = true;
            _held = isDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _upThisFrame;
        }

        internal static void BeginFrame()
        {
            _upThisFrame = _pendingUp;
            _pendingUp = false;
        }

        internal static void Clear()
        {
            _held = _pendingUp = _upThisFrame = false;
            mousePosition = default(Vector3);
        }
    }

    /// <summary>Logging to the console (stdout, safe from any thread); warnings and errors are prefixed.</summary>
    public static class Debug
    {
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
            Console.WriteLine(prefix + (message ?? "Null"));
        }
    }
}
