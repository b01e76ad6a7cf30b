// Stand-in for the Unity engine's services (UnityEngine): Debug (stdout / stderr), PlayerPrefs (in memory),
// Input (touches and mouse set by the host), Screen (size set by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
        public Touch(Vector2 position, TouchPhase phase, int fingerId = 0) : this() { this.position = position; this.phase = phase; this.fingerId = fingerId; tapCount = 1; }
    }

    /// <summary>Touches set by the host stay for the next frame; after it Began/Moved become Stationary and
    /// Ended/Canceled touches are gone.</summary>
    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Vector3 mousePosition { get; internal set; }
        internal static void EndFrame()
        {
            var kept = new List<Touch>();
            foreach (var t in touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var k = t; k.phase = TouchPhase.Stationary; k.deltaPosition = Vector2.zero; kept.Add(k);
            }
            touches = kept.ToArray();
        }
        internal static void ResetState()
        {
            touches = new Touch[0]; mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts at 1280 by 720 whatever the display, until the host overwrites it. Unity
        /// reports the actual screen or window size.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }
}
