/*
 * Generic static logging calls with empty bodies, so each call discards its message; LogError and
 * LogWarning forward to Err and Warn.
 */
using UnityEngine;

public class DebugLogger {
        public static void Log<T>(T msg) {}
        /// <summary>
        /// Object here is UnityEngine.Object through the using directive.
        /// </summary>
        public static void Log<T>(T msg, Object context) {}

        public static void LogError<T>(T msg) {
            Err<T>(msg);
        }
        public static void Err<T>(T msg) {}
        public static void Err<T>(T msg, Object context) {}

        public static void LogWarning<T>(T msg) {
            Warn<T>(msg);
        }
        public static void Warn<T>(T msg) {}
        public static void Warn<T>(T msg, Object context) {}
}
