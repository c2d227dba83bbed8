// Stand-in for Unity's Debug, Application, Screen, Time, Input, LayerMask and PlayerPrefs (the engine is not here).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// The context argument is ignored here; in Unity it only links the log entry to that
        /// object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.sm_quitRequested = true;
        }

        public static string identifier { get { return "com.u3d.slingskiing"; } }
        /// <summary>
        /// Reachability and language are fixed values here, whereas Unity reports the device's
        /// current network state and its language setting.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        // STANDIN_DATA when set, else the folder PlayerData beside the program.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("STANDIN_DATA");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "PlayerData") : dir;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed values here, whereas Unity reports the real display.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 440f; } }
    }

    public static class Time
    {
        private static double sm_time;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)sm_time; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            // deltaTime is not scaled here, as there is no time scale; Unity multiplies it by
            // Time.timeScale.
            deltaTime = dt;
            unscaledDeltaTime = dt;
            sm_time += dt;
            frameCount += 1;
        }

        internal static void Reset()
        {
            deltaTime = 0;
            unscaledDeltaTime = 0;
            sm_time = 0;
            frameCount = 0;
        }
    }

    public enum TouchPhase
    {
        Began,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static bool sm_touching;
        private static TouchPhase sm_phase;
        private static Queue<bool> sm_requests = new Queue<bool>();

        public static int touchCount { get { return sm_touching ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            // The index is ignored and a touch comes back even when touchCount is 0, unlike Unity,
            // which throws for an index out of range.
            Touch t = new Touch();
            t.phase = sm_phase;
            return t;
        }

        internal static void Request(bool down)
        {
            sm_requests.Enqueue(down);
        }

        // Once a frame: Began once, then Stationary; Ended once, then no touch.
        internal static void Advance()
        {
            if (sm_touching && sm_phase == TouchPhase.Ended)
            {
                sm_touching = false;
            }
            else if (sm_touching && sm_phase == TouchPhase.Began)
            {
                sm_phase = TouchPhase.Stationary;
            }
            while (sm_requests.Count > 0)
            {
                bool down = sm_requests.Dequeue();
                if (down && !sm_touching)
                {
                    sm_touching = true;
                    sm_phase = TouchPhase.Began;
                    break;
                }
                if (!down && sm_touching)
                {
                    sm_phase = TouchPhase.Ended;
                    break;
                }
            }
        }

        internal static void Reset()
        {
            sm_touching = false;
            sm_requests.Clear();
        }
    }

    public struct LayerMask
    {
        // Unity's built-in layers, then the project's.
        private static readonly string[] sm_names = new string[]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Road", "Node", "MaskTr", "Curve", "Diamond"
        };

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(sm_names, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < sm_names.Length ? sm_names[layer] : "";
        }
    }


    // Kept as a JSON file in Application.persistentDataPath, written on each change.
    public static class PlayerPrefs
    {
        private static JObject sm_data;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static JObject Data
        {
            get
            {
                if (sm_data == null)
                {
                    sm_data = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
                }
                return sm_data;
            }
        }

        internal static void Reload()
        {
            sm_data = null;
        }

        private static void Set(string key, JToken value)
        {
            Data[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, Data.ToString());
        }

        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue((double)value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value)); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JToken t = Data[key];
            return t != null && t.Type == JTokenType.Integer ? (int)t : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JToken t = Data[key];
            return t != null && (t.Type == JTokenType.Float || t.Type == JTokenType.Integer) ? (float)t : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken t = Data[key];
            return t != null && t.Type == JTokenType.String ? (string)t : defaultValue;
        }
    }
}
