// Part of the headless Unity engine stand-in for this project: Time, Debug, Application, SystemInfo, PlayerPrefs, Input, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Game time, advanced only by Engine.Step.</summary>
    public static class Time
    {
        internal static double timeD;
        private static double unscaledD;

        static Time()
        {
            timeScale = 1f;
        }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float time
        {
            get { return (float)timeD; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledD; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)unscaledD; }
        }

        public static int frameCount { get; private set; }

        public static float timeScale { get; set; }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            timeD += deltaTime;
            unscaledD += frame;
            frameCount++;
        }

        internal static void ResetTime()
        {
            timeD = 0;
            unscaledD = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    /// <summary>Log lines on standard output; warnings and errors carry their level.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + Text(message));
        }

        public static void LogException(Exception exception)
        {
            LogError(exception.GetType().Name + ": " + exception.Message);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }

    /// <summary>The running application.</summary>
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>The folder of the PlayerPrefs file.</summary>
        public static string persistentDataPath
        {
            get { return PlayerPrefs.Folder; }
        }

        /// <summary>Asks the host to stop (Engine.QuitRequested).</summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    /// <summary>Facts about this machine.</summary>
    public static class SystemInfo
    {
        private static string idFolder;
        private static string id;

        /// <summary>A stable id: a GUID made once and kept in the PlayerPrefs folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string folder = PlayerPrefs.Folder;
                if (id != null && idFolder == folder)
                {
                    return id;
                }
                string file = Path.Combine(folder, "device_id.txt");
                string value = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
                if (value.Length == 0)
                {
                    value = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(file, value);
                }
                idFolder = folder;
                id = value;
                return id;
            }
        }
    }

    /// <summary>Typed key/value settings kept in prefs.json in the folder named by TANKS_PREFS_DIR; every change writes through.</summary>
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private static Store store;
        private static string folder;

        /// <summary>The folder of prefs.json (env var TANKS_PREFS_DIR, else LocalApplicationData/TanksGame).</summary>
        internal static string Folder
        {
            get
            {
                Load();
                return folder;
            }
        }

        private static void Load()
        {
            if (store != null)
            {
                return;
            }
            folder = Environment.GetEnvironmentVariable("TANKS_PREFS_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TanksGame");
            }
            store = new Store();
            string file = Path.Combine(folder, "prefs.json");
            if (File.Exists(file))
            {
                try
                {
                    store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) ?? new Store();
                }
                catch (Exception e)
                {
                    Debug.LogWarning("PlayerPrefs: unreadable " + file + " (" + e.Message + "), starting empty");
                    store = new Store();
                }
            }
        }

        /// <summary>Forgets the loaded values and reads them again (from the folder the env var names now).</summary>
        internal static void Reload()
        {
            store = null;
            Load();
        }

        public static void Save()
        {
            Load();
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "prefs.json");
            File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(store, options));
            File.Move(file + ".tmp", file, true);
        }

        public static bool HasKey(string key)
        {
            Load();
            return store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Load();
            store = new Store();
            Save();
        }

        private static void Remove(string key)
        {
            Load();
            store.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            Load();
            int v;
            return store.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            store.ints[key] = value;
            Save();
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            Load();
            float v;
            return store.floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            store.floats[key] = value;
            Save();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            Load();
            string v;
            return store.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            store.strings[key] = value ?? "";
            Save();
        }
    }

    /// <summary>Held axes and buttons, set by the host or tests.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            bool v;
            return buttons.TryGetValue(buttonName, out v) && v;
        }

        /// <summary>Holds an axis at value (-1..1) until changed.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = Mathf.Clamp(value, -1f, 1f);
        }

        /// <summary>Holds a button down (true) or releases it.</summary>
        public static void SetButton(string buttonName, bool held)
        {
            buttons[buttonName] = held;
        }

        internal static void ResetState()
        {
            axes.Clear();
            buttons.Clear();
        }
    }

    /// <summary>A text file shipped with the game.</summary>
    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text
        {
            get { return content; }
        }

        public override string ToString()
        {
            return content;
        }
    }

    /// <summary>Loads shipped data: text files from the output's Resources folder, prefabs registered with the engine.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>A TextAsset from Resources/&lt;path&gt;.json|.txt, or the registered prefab (or its component) of that name.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            Type t = systemTypeInstance;
            if (t != typeof(TextAsset))
            {
                GameObject prefab = Engine.GetPrefab(path) ?? Engine.GetPrefab(path.Substring(path.LastIndexOf('/') + 1));
                if (prefab is object)
                {
                    if (t.IsAssignableFrom(typeof(GameObject)))
                    {
                        return prefab;
                    }
                    if (typeof(Component).IsAssignableFrom(t))
                    {
                        return prefab.GetComponent(t);
                    }
                }
            }
            if (t.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file))
                    {
                        var asset = new TextAsset(File.ReadAllText(file));
                        asset.name = Path.GetFileName(path);
                        return asset;
                    }
                }
            }
            return null;
        }
    }
}
