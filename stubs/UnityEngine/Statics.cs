// Plain stand-in for UnityEngine's Time, Input, Debug, Application, PlayerPrefs, Resources and Gizmos, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t, ut;
        public static float time => (float)t;
        public static float unscaledTime => (float)ut;
        public static float deltaTime { get; private set; } = EngineHost.FrameTime;
        public static float unscaledDeltaTime { get; private set; } = EngineHost.FrameTime;
        public static float fixedDeltaTime => EngineHost.FrameTime;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = EngineHost.FrameTime * timeScale;
            unscaledDeltaTime = EngineHost.FrameTime;
            t += 0.02 * timeScale;
            ut += 0.02;
        }

        internal static void Reset()
        {
            t = ut = 0;
            frameCount = 0;
            timeScale = 1;
            deltaTime = unscaledDeltaTime = EngineHost.FrameTime;
        }
    }

    // The old input class: axes and buttons read from the keys EngineHost holds.
    public static class Input
    {
        static readonly Dictionary<string, string> buttons = new Dictionary<string, string>
        {
            ["Fire1"] = "mouse0", ["Fire2"] = "mouse1", ["Pause"] = "escape",
        };
        static readonly Dictionary<string, (string plus, string minus)> axes = new Dictionary<string, (string, string)>
        {
            ["Horizontal"] = ("d", "a"), ["Vertical"] = ("w", "s"),
        };
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName) =>
            (EngineHost.Held(axes[axisName].plus) ? 1 : 0) - (EngineHost.Held(axes[axisName].minus) ? 1 : 0);
        public static bool GetButton(string buttonName) => EngineHost.Held(buttons[buttonName]);
        public static bool GetButtonDown(string buttonName) => EngineHost.Pressed(buttons[buttonName]);
        public static bool GetButtonUp(string buttonName) => EngineHost.Released(buttons[buttonName]);
        public static Vector3 mousePosition => EngineHost.MousePosition;
    }

    // One line each to standard output.
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
    }

    public static class Application
    {
        public static void Quit() => Console.WriteLine("Application.Quit called");
    }

    // Kept in memory for the process; EngineHost.Reset leaves them.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        public static void Save() { }
    }

    // Looks up the assets registered with EngineHost.Asset (paths compared without regard to case).
    public static class Resources
    {
        static IEnumerable<Object> At(string path, Func<string, string> key) =>
            EngineHost.assets.Where(a => a.path != null && string.Equals(key(a.path), path, StringComparison.OrdinalIgnoreCase)).Select(a => a.obj);
        static Object As(Object o, Type type) => type.IsInstanceOfType(o) ? o
            : o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;

        public static Object Load(string path) => At(path, p => p).FirstOrDefault();
        public static Object Load(string path, Type type) => At(path, p => p).Select(o => As(o, type)).FirstOrDefault(o => o != null);
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type) =>
            At(path.TrimEnd('/'), p => p.Contains('/') ? p.Substring(0, p.LastIndexOf('/')) : "").Select(o => As(o, type)).Where(o => o != null).ToArray();
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
