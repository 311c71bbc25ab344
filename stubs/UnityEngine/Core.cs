/*
 * Stand-in for Unity (UnityEngine's static services): Time, Application, Debug, PlayerPrefs (in memory, or kept in a
 * file that the host names, as Unity keeps them on disk) and Input (values the host sets). Only what src/ and the host
 * call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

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
        static string file;

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }

        /// <summary>
        /// Host only: keeps the values in this file from now on, a line a key ("key TAB int|float TAB value"):
        /// loads what it holds and writes it again on each change.
        /// </summary>
        public static void KeepInFile(string path)
        {
            file = Path.GetFullPath(path);
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3) continue;
                if (parts[1] == "int") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[1] == "float") values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
        }

        static void Save()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t"
                + ((IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)));
        }

        /// <summary>Forgets the file and clears the values in memory.</summary>
        internal static void Reset()
        {
            file = null;
            values.Clear();
        }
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
