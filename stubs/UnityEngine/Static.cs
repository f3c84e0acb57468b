// Part of the headless Unity engine stand-in for this project: Time, Debug, Application, SystemInfo, PlayerPrefs, Input, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    // Advanced only by Engine.Step (time scale always 1).
    public static class Time
    {
        internal static double timeD;

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime => deltaTime;

        public static float time => (float)timeD;

        public static int frameCount { get; private set; }

        internal static void Advance(float frame)
        {
            deltaTime = frame;
            timeD += deltaTime;
            frameCount++;
        }

        internal static void ResetTime()
        {
            timeD = 0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));

        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Text(message));

        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));

        private static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Application
    {
        /// <summary>
        /// Only raises a flag for the engine loop to read, unlike Unity, where Quit closes the
        /// player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class SystemInfo
    {
        private static string idFolder;
        private static string id;

        // A GUID made once and kept in the PlayerPrefs folder.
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

    // prefs.json in TANKS_PREFS_DIR; every change writes through.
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

        // Reads the values again (from the folder the env var names now).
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

        private static void Remove(string key)
        {
            Load();
            store.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }

        public static int GetInt(string key)
        {
            Load();
            return store.ints.TryGetValue(key, out int v) ? v : 0;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            store.ints[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            Load();
            return store.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            store.strings[key] = value ?? "";
            Save();
        }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();

        /// <summary>
        /// An axis never set gives 0 here, unlike Unity, which throws an ArgumentException for an
        /// axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        /// <summary>
        /// Likewise, an unknown button reads as not held here rather than throwing as in Unity.
        /// </summary>
        public static bool GetButton(string buttonName)
        {
            return buttons.TryGetValue(buttonName, out bool v) && v;
        }

        public static void SetAxis(string axisName, float value) => axes[axisName] = Mathf.Clamp(value, -1f, 1f);

        public static void SetButton(string buttonName, bool held) => buttons[buttonName] = held;

        internal static void ResetState()
        {
            axes.Clear();
            buttons.Clear();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public static class Resources
    {
        // A TextAsset from Resources/<path>.json|.txt, or the prefab of that name.
        public static T Load<T>(string path) where T : Object
        {
            if (path == null)
            {
                return null;
            }
            Type t = typeof(T);
            if (t != typeof(TextAsset))
            {
                // A prefab is tried by the whole path and then by its last segment alone
                // ("Tanks/Player" falls back to "Player"), whereas Unity matches only the whole
                // path under a Resources folder.
                GameObject prefab = Engine.GetPrefab(path) ?? Engine.GetPrefab(path.Substring(path.LastIndexOf('/') + 1));
                if (prefab is object)
                {
                    if (t.IsAssignableFrom(typeof(GameObject)))
                    {
                        return prefab as T;
                    }
                    if (typeof(Component).IsAssignableFrom(t))
                    {
                        return prefab.GetComponent(t) as T;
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
                        return asset as T;
                    }
                }
            }
            return null;
        }
    }
}
