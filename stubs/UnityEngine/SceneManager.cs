// Part of the headless Unity engine stand-in for this project: scenes as builders registered by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name) => sceneName = name;

        public string name => sceneName ?? "";
    }

    // Loads a scene by running the builder the host registered under its name.
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string active = "";

        // Raised after a load, once the new scene's Awake/OnEnable have run.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Run in Engine.Build mode.
        public static void RegisterScene(string name, Action builder) => builders[name] = builder;

        public static void LoadScene(string sceneName)
        {
            if (sceneName == null || !builders.TryGetValue(sceneName, out Action builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return;
            }
            Engine.UnloadScene();
            active = sceneName;
            Engine.Build(builder);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        public static Scene GetActiveScene() => new Scene(active);

        internal static void ResetScenes()
        {
            builders.Clear();
            active = "";
            sceneLoaded = null;
        }
    }
}
