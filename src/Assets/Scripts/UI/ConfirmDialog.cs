/*
 * Asks the user to confirm paying a price and reports the answer through a callback: true when
 * confirmed, false when the dialog is closed any other way. Show stores the callback and fills the
 * cost, currency icon and text.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ConfirmDialog : ModalDialog
    {
        public Text Cost;
        public Image CurrencyIcon;
        public Text Description;

        private Price _price;
        private Action<bool> _onConfrim;

        public void Show(Price price, Action<bool> onConfrim,string description = "Unlock this item?", bool immeditialyConfirm = false)
        {
            base.Show();

            _onConfrim = onConfrim;
            _price = price;
            Cost.text = _price.Cost.ToString();
            CurrencyIcon.sprite = Singleton<CurrencyLibrary>.Instance.GetIcon(_price.Currency);
            Description.text = description;

            // With immeditialyConfirm set, the dialog confirms and closes at once, so the callback
            // receives true without user input.
            if (immeditialyConfirm)
            {
                OnConfirmClick();
            }
        }

        public void OnConfirmClick()
        {
            if (_onConfrim != null)
            {
                _onConfrim(true);
            }

            // base.CloseModal skips the override below, so a confirmed dialog reports only true
            // and not also false.
            base.CloseModal();
        }

        /// <summary>
        /// Any close that does not come through OnConfirmClick counts as a refusal.
        /// </summary>
        public override void CloseModal()
        {
            if (_onConfrim != null)
            {
                _onConfrim(false);
            }

            base.CloseModal();
        }
    }
}
