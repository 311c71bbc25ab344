/*
 * Stand-in for Unity (UnityEngine's static services): Time, Application, Debug, PlayerPrefs (in memory) and Input
 * (values the host sets). Only what src/ and the host call.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; }

        /// <summary>As in Unity, the level loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }
        public static void LoadLevel(int index) { EngineHost.RequestLoad(EngineHost.SceneName(index)); }

        internal static void Reset()
        {
            loadedLevel = -1;
            loadedLevelName = null;
        }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttons = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }

        /// <summary>Host only: what GetAxis answers for the axis.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        /// <summary>Host only: whether the button is held.</summary>
        public static void SetButton(string buttonName, bool held)
        {
            if (held) buttons.Add(buttonName);
            else buttons.Remove(buttonName);
        }

        internal static void Reset()
        {
            axes.Clear();
            buttons.Clear();
        }
    }
}
