// Stand-in for the Unity engine's services (UnityEngine): Debug (stdout / stderr), PlayerPrefs (in memory),
// Input (touches and mouse set by the host), Screen (size set by the host), Application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        public static void Save() { }
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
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
    /// Ended/Canceled touches are gone. Mouse button edges (Down/Up) last one frame.</summary>
    public static class Input
    {
        internal static readonly bool[] held = new bool[3], prev = new bool[3], now = new bool[3];
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition { get; internal set; }
        public static bool touchSupported => true;
        public static bool GetMouseButton(int button) => now[button];
        public static bool GetMouseButtonDown(int button) => now[button] && !prev[button];
        public static bool GetMouseButtonUp(int button) => !now[button] && prev[button];
        internal static void BeginFrame() { for (int i = 0; i < 3; i++) now[i] = held[i]; }
        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) prev[i] = now[i];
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
            Array.Clear(held, 0, 3); Array.Clear(prev, 0, 3); Array.Clear(now, 0, 3);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi => 160;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static string persistentDataPath => System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PokerClient");
        public static void Quit() { EngineHost.QuitRequested = true; }
        /// <summary>Opens nothing: logs the address and keeps it for the host.</summary>
        public static void OpenURL(string url) { EngineHost.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
    }
}
