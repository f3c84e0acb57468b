using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Data;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, from a clean save in a folder of its own: the menu
    /// scene with its persistent managers, libraries and dialogs.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        private readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "tanks-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Directory.CreateDirectory(_prefsFolder);
            Environment.SetEnvironmentVariable("TANKS_PREFS_DIR", _prefsFolder);
            Restart();
        }

        protected static ProgressManager Progress
        {
            get { return ProgressManager.Instance; }
        }

        /// <summary>
        /// Quits and starts the game again on the same save, as a second run of the host would.
        /// </summary>
        protected void Restart(bool quit = true)
        {
            if (quit)
            {
                Engine.Broadcast("OnApplicationQuit");
            }
            PhotonNetwork.Disconnect();
            Engine.Reset();
            // a new run counts the deaths between ads from zero
            typeof(TanksMP.UnityAdsManager).GetField("_calls", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            Scenes.RegisterPrefabs();
            Scenes.RegisterScenes();
            SceneManager.LoadScene(Scenes.Menu);
            Engine.Step();
        }

        /// <summary>The scene object of that type, active or not.</summary>
        protected static T Find<T>() where T : Component
        {
            return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).First();
        }

        /// <summary>Presses a button as a player's tap would.</summary>
        protected static void Click(string path)
        {
            var button = Engine.Find(path).GetComponent<UnityEngine.UI.Button>();
            Assert.True(button.gameObject.activeInHierarchy && button.interactable, path + " can't be pressed");
            button.onClick.Invoke();
            Engine.Step();
        }

        public virtual void Dispose()
        {
            PhotonNetwork.Disconnect();
            Engine.Reset();
            Environment.SetEnvironmentVariable("TANKS_PREFS_DIR", null);
            Directory.Delete(_prefsFolder, true);
        }
    }
}
