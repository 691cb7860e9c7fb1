// Stand-in for Unity's static services (Time, Application, Screen, Input, PlayerPrefs, Resources, Debug, GUI, Random): set by the host, kept in memory.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }

        public static void OpenURL(string url)
        {
            // The URL is only printed to the console; Unity opens it in the system browser.
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed defaults that callers may overwrite, unlike Unity, whose width and
        /// height are read-only and report the real screen size.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    /// <summary>The host sets the pointer, its buttons and the acceleration; presses and releases follow frame to frame.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly bool[] wasHeld = new bool[3];
        static readonly bool[] down = new bool[3];
        static readonly bool[] up = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        public static void SetMouseButton(int button, bool pressed)
        {
            held[button] = pressed;
        }

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up[button];
        }

        internal static void NextFrame()
        {
            for (int i = 0; i < held.Length; i++) {
                down[i] = held[i] && !wasHeld[i];
                up[i] = !held[i] && wasHeld[i];
                wasHeld[i] = held[i];
            }
        }

        internal static void Reset()
        {
            Array.Clear(held, 0, held.Length);
            Array.Clear(wasHeld, 0, wasHeld.Length);
            Array.Clear(down, 0, down.Length);
            Array.Clear(up, 0, up.Length);
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary and are lost when the process ends, unlike Unity,
        /// which saves them to disk.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T found ? found : defaultValue;
        }

        public static int GetInt(string key)
        {
            return Get(key, 0);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key)
        {
            return Get(key, 0f);
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static string GetString(string key)
        {
            return Get(key, string.Empty);
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Resources
    {
        /// <summary>The game's sounds are missing art: every path gives a blank clip named after it.</summary>
        public static Object Load(string path)
        {
            return new AudioClip(path);
        }

        /// <summary>All objects of the type, inactive ones and prefabs too.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects()) {
                if (type.IsInstanceOfType(go)) {
                    found.Add(go);
                }
                foreach (Component c in go.components) {
                    if (type.IsInstanceOfType(c)) {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class GUI
    {
        // Nothing is drawn.
        public static void Label(Rect position, string text)
        {
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // NextDouble is below 1, so max itself is never returned, unlike Unity, whose float
            // Range includes max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Log(float f, float p)
        {
            return (float)Math.Log(f, p);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }

        public static float Max(float a, float b)
        {
            return Math.Max(a, b);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }
}
