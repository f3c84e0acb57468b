// Part of the headless Unity engine stand-in for this project: scenes as builders registered by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>How a scene is loaded (only Single is done here).</summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>A loaded scene.</summary>
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName ?? ""; }
        }
    }

    /// <summary>Loads scenes by running the builder the host registered under their name.</summary>
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string active = "";

        /// <summary>Raised after a load, once the new scene's Awake/OnEnable have run.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host/tests: what building the scene of that name does (run in Engine.Build mode).</summary>
        public static void RegisterScene(string name, Action builder)
        {
            builders[name] = builder;
        }

        /// <summary>Destroys all but DontDestroyOnLoad objects and assets, then builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            Action builder;
            if (sceneName == null || !builders.TryGetValue(sceneName, out builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            Engine.UnloadScene();
            active = sceneName;
            Engine.Build(builder);
            Action<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                loaded(GetActiveScene(), LoadSceneMode.Single);
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        internal static void ResetScenes()
        {
            builders.Clear();
            active = "";
            sceneLoaded = null;
        }
    }
}
