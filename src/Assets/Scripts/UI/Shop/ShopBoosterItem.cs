/*
 * Shop row for buying a booster pack with in-game currency. Init fills the row from a
 * BoosterDefinition. Buy either pays and grants the boosters, or sends the owning ShopDialog to
 * the tab where that currency can be got.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class ShopBoosterItem : MonoBehaviour {
        public Text Name;
        public Text PriceText;
        public Text AmountText;
        public Image CurrencyPriceIcon;
        public Image Icon;
        
        private ShopDialog _dialog;
        private BoosterDefinition _definition;

        /// <summary>
        /// The dialog reference is kept only so that a failed purchase can switch its tab.
        /// </summary>
        public void Init(ShopDialog dialog, BoosterDefinition definition) {
            _dialog = dialog;
            _definition = definition;

            Name.text = _definition.Name;
            Icon.sprite = _definition.Icon;
            Icon.color = _definition.IconColor;
            PriceText.text = _definition.Reward.Price.Cost.ToString();
            AmountText.text = "+" + _definition.Reward.GetAmount();

            var icon = Singleton<CurrencyLibrary>.Instance.GetIcon(definition.Reward.Price.Currency);
            CurrencyPriceIcon.sprite = icon;
        }

        public void Buy() {
            var progressManager = Singleton<ProgressManager>.Instance;
            bool isPurchased = progressManager.CanPurchase(_definition.Reward.Price.Currency, _definition.Reward.Price.Cost);
            if (isPurchased) {
                // Currency is removed before the boosters are added, and both are then saved
                // together.
                progressManager.RemoveCurrency(_definition.Reward.Price.Currency, _definition.Reward.Price.Cost);
                progressManager.AddBooster(_definition.Reward.Type, _definition.Reward.GetAmount());
                progressManager.SaveData();
            } else {
                // Gold is the default, so a currency other than crystals or gold also leads to the
                // gold tab.
                var category = ShopCategory.Gold;
                switch (_definition.Reward.Price.Currency) {
                    case PriceCurrency.Crystals:
                        category = ShopCategory.Crystals;
                        break;
                    case PriceCurrency.Gold:
                        category = ShopCategory.Gold;
                        break;
                }
                _dialog.SelectCategory(category);
            }
        }
    }
}
