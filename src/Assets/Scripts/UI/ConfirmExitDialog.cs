/*
 * Yes/no dialog with a message and two optional callbacks; each button runs its callback, if one
 * was given, and then closes the dialog.
 */
using System;
using Assets.Scripts.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ConfirmExitDialog : ModalDialog
    {
        public Text Description;

        private Action _onConfirmAction;
        private Action _onCancelACtion;

        /// <summary>
        /// Both actions default to null, in which case the matching button only closes the dialog.
        /// </summary>
        public void Show(string text, Action onConfirmAction = null , Action onCancelAction = null)
        {
            base.Show();

            Description.text = text;
            _onCancelACtion = onCancelAction;
            _onConfirmAction = onConfirmAction;
        }

        public void ConfirmClick()
        {
            if (_onConfirmAction != null)
            {
                // The action runs before the dialog closes.
                _onConfirmAction();
            }

            CloseModal();
        }

        public void CancelClick()
        {
            if (_onCancelACtion != null)
            {
                _onCancelACtion();
            }

            CloseModal();
        }
    }
}
