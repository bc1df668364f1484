// Plain stand-in for UnityEngine's Time, Input, Debug, Application, PlayerPrefs, Resources and Gizmos, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double t;
        public static float time => (float)t;
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float fixedDeltaTime => EngineHost.FrameTime;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            t += 0.02 * timeScale;
        }

        internal static void Reset()
        {
            t = frameCount = 0;
            timeScale = 1;
        }
    }

    // The old input class, read from the keys EngineHost holds.
    public static class Input
    {
        static readonly Dictionary<string, string> keys = new Dictionary<string, string>
        {
            ["Fire1"] = "mouse0", ["Fire2"] = "mouse1", ["Pause"] = "escape", ["Horizontal"] = "d a", ["Vertical"] = "w s",
        };
        /// <summary>
        /// Returns the raw -1, 0 or 1 at once; Unity's GetAxis smooths keyboard axes toward that
        /// value over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName) => (EngineHost.Held(keys[axisName].Split(' ')[0]) ? 1 : 0) - (EngineHost.Held(keys[axisName].Split(' ')[1]) ? 1 : 0);
        public static bool GetButton(string buttonName) => EngineHost.Held(keys[buttonName]);
        public static bool GetButtonDown(string buttonName) => EngineHost.Pressed(keys[buttonName]);
        public static Vector3 mousePosition => EngineHost.MousePosition;
    }

    // One line each to standard output.
    public static class Debug
    {
        public static void Log(object message, Object context = null) => Console.WriteLine(message ?? "Null");
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Only prints a line, unlike Unity, where Quit closes the player.
        /// </summary>
        public static void Quit() => Console.WriteLine("Application.Quit called");
    }

    // In memory; EngineHost.Reset leaves them.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static T Get<T>(string key, T otherwise) => prefs.TryGetValue(key, out var v) && v is T t ? t : otherwise;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    // The assets registered with EngineHost.Asset; paths compared without regard to case.
    public static class Resources
    {
        static Object[] At(string dir, string path, Type type) => EngineHost.assets
            .Where(a => a.path != null && (path ?? dir).Equals(path == null ? a.path[..Math.Max(0, a.path.LastIndexOf('/'))] : a.path, StringComparison.OrdinalIgnoreCase))
            .Select(a => type.IsInstanceOfType(a.obj) ? a.obj : a.obj is GameObject g && type.IsSubclassOf(typeof(Component)) ? g.GetComponent(type) : null)
            .Where(o => o != null).ToArray();
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type) => At(null, path, type).FirstOrDefault();
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object[] LoadAll(string path) => At(path.TrimEnd('/'), null, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => At(path.TrimEnd('/'), null, typeof(T)).Cast<T>().ToArray();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws these shapes in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
