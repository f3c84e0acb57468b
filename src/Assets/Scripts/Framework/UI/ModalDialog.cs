/*
 * Base dialog shown and hidden by toggling its GameObject. Show also turns interactivity back on,
 * so a dialog that was disabled through DisableInteractivity responds again when reopened.
 */
using UnityEngine;

namespace Assets.Scripts.Framework.UI
{
    /// <summary>
    /// Modal Dialog base class
    /// </summary>
    public class ModalDialog : MonoBehaviour
    {
        ///<summary>
        /// Canvas Group to disable interactivity.
        /// </summary>
        [SerializeField]
        protected CanvasGroup CanvasGroup;

        public virtual void CloseModal()
        {
            this.gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            this.gameObject.SetActive(true);

            EnableInteractivity();
        }

        protected virtual void EnableInteractivity()
        {
            // CanvasGroup is optional; when it is unassigned, enabling and disabling interactivity
            // are skipped.
            if (CanvasGroup != null)
            {
                CanvasGroup.interactable = true;
            }
        }

        protected virtual void DisableInteractivity()
        {
            if (CanvasGroup != null)
            {
                CanvasGroup.interactable = false;
            }
        }
    }
}
