/*
 * Shop row for a store product, bought through IAPManager.PurchaseItem. ShowItem fills name,
 * reward amount, store price string and image, and shows the badges flagged in the item's
 * definition.
 */
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class ShopItem : MonoBehaviour {
        [SerializeField]
        protected Image Sprite;
        
        [SerializeField]
        protected Text AmountLabel;

        [SerializeField]
        protected Text NameLabel;

        [SerializeField]
        protected Text CostLabel;

        [SerializeField]
        protected Image MostPopular;

        [SerializeField]
        protected Image BestPrice;

        private IAPItem _currentItem;
        private IAPManager _iapManager;

        public void ShowItem(IAPItem itemToShow, IAPManager iapManager) {
            _currentItem = itemToShow;
            _iapManager = iapManager;
            NameLabel.text = itemToShow.Name;
            AmountLabel.text = itemToShow.RewardAmount.ToString();
            CostLabel.text = itemToShow.PriceString;
            Sprite.sprite = itemToShow.GetImage();

            // Each badge is visible only when the matching flag in the item's definition is set.
            MostPopular.enabled = _currentItem.Definition.MostPopular;
            BestPrice.enabled = _currentItem.Definition.BestPrice;
        }

        public void Buy() {
            // Nothing happens if ShowItem was never called with a manager.
            if (_iapManager != null)
                _iapManager.PurchaseItem(_currentItem.ID);
        }
    }
}
