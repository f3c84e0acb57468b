/*
 * A modal message box with a text, a button label, an optional icon and an optional callback when
 * it closes. Show stores the callback, and OnOkClick runs it before closing the dialog.
 */
using System;
using Assets.Scripts.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class MessageDialog : ModalDialog
	{
		public Text Description;
		public Text ButtonText;
		public Image ResourceIcon;

		private Action _onClose;

		public void Show(string text = "NOT ENOUGH RESOURCES", Action onClose = null, string buttonText = "OK", Sprite icon = null)
		{
			base.Show();

			_onClose = onClose;
			Description.text = text;
			ButtonText.text = buttonText;

			// The icon is only replaced when both the image and a sprite are given, so calling
			// Show without an icon keeps whichever sprite was last set.
			if (ResourceIcon != null && icon != null)
			{
				ResourceIcon.sprite = icon;
			}
		}

		/// <summary>
		/// The callback runs before CloseModal, so it still sees the dialog open.
		/// </summary>
		public void OnOkClick()
		{
			if (_onClose != null)
				_onClose();

			CloseModal();
		}
	}
}
