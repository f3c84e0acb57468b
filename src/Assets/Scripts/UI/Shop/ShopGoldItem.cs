/*
 * Shop row for a gold pack bought through IAPManager.BuyGold. ShowItem fills the labels and finds
 * the manager by tag. Buy passes the item ID and a callback for when crystals are short.
 */
using System;
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class ShopGoldItem : MonoBehaviour {
        [SerializeField]
        protected Image Sprite;
        
        [SerializeField]
        protected Text AmountLabel;

        [SerializeField]
        protected Text CostLabel;

        [SerializeField]
        protected Text NameLabel;
        /// <summary>
        /// ShopDialog sets this to switch to the crystals tab; its value at Buy time is the one
        /// passed.
        /// </summary>
        public Action NotHaveCrystalsAction;

        private CurrencyItem _currentItem;
        private IAPManager _iapManager;

        public void ShowItem(CurrencyItem itemToShow) {
            _currentItem = itemToShow;
            NameLabel.text = itemToShow.Name;
            AmountLabel.text = itemToShow.RewardAmount.ToString();
            CostLabel.text = itemToShow.Price.ToString();
            Sprite.sprite = itemToShow.GetImage();

            _iapManager = GameObject.FindWithTag("IapManager")?.GetComponent<IAPManager>();
        }

        public void Buy() {
            // With no tagged IAPManager the click does nothing.
            if (_iapManager != null)
                _iapManager.BuyGold(_currentItem.ID, NotHaveCrystalsAction);
        }
    }
}
