/*
 * Shows a message in a modal dialog, and its CloseGame handler quits the application through
 * Application.Quit.
 */
using Assets.Scripts.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class DetectedCheatDialog : ModalDialog
    {
        public Text Message;

        public void Show(string text)
        {
            base.Show();
            Message.text = text;
        }

        public void CloseGame()
        {
            Application.Quit();
        }
    }
}
