/*
 * Starter pack offer card. ShowItem refreshes the expiry text on every call but builds reward rows
 * and subscriptions only once. The card hides itself when ProgressManager reports the pack as
 * bought, either when ShowItem first runs or later through OnStarterPackBouth.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using Assets.Scripts.IAP;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class ShopOfferItem : MonoBehaviour {
        [SerializeField]
        protected Transform ItemsParent;
        
        [SerializeField]
        protected ShopOfferChildItem ItemPrefab;

        [SerializeField]
        protected Text CostLabel;

        [SerializeField]
        protected Text Time;

        private IAPItem _currentItem;
        private IAPManager _iapManager;
        private bool _initialized;
        private ProgressManager _progressManager;

        public void ShowItem(IAPItem itemToShow, IAPManager iapMnager) {

            // Runs before the guard, so each reopening of the shop refreshes the expiry time.
            Time.text = "EXPIRES: " + Singleton<ProgressManager>.Instance.GetStarterPackTime().GetFormatHMFromSeconds();

            // Later calls return here, so reward rows are not created twice.
            if (_initialized) return;

            _progressManager = Singleton<ProgressManager>.Instance;
            if (_progressManager.StarterPackIsBouth()) {
                gameObject.SetActive(false);
            }

            _currentItem = itemToShow;
            _iapManager = iapMnager;
            CostLabel.text = itemToShow.PriceString;

            var rewards = itemToShow.Definition.Reward.GetRewards();
            for (int i = 0; i < rewards.Length; i++) {
                var itemPrefab = Instantiate(ItemPrefab);
                var reward = rewards[i];
                // Icon and color depend on the reward type: currency icons stay white, boosters
                // use their definition's icon and color, and other types get no sprite.
                Sprite icon = null;
                Color color = Color.white;
                if (reward is CrystalReward) {
                    icon = Singleton<CurrencyLibrary>.Instance.GetIcon(PriceCurrency.Crystals);
                } else if (reward is GoldReward) {
                    icon = Singleton<CurrencyLibrary>.Instance.GetIcon(PriceCurrency.Gold);
                } else if (reward is BoosterReward) {
                    var type = (reward as BoosterReward).Type;
                    var def = Singleton<BoostersLibrary>.Instance.GetDefinitionByType(type);

                    icon = def.Icon;
                    color = def.IconColor;
                }
                itemPrefab.Init(rewards[i].GetAmount(), icon, color);
                itemPrefab.transform.SetParent(ItemsParent, false);
            }


            // The subscription happens once thanks to the guard, and OnDestroy removes it.
            _progressManager.OnStarterPackBouth += InstanceOnOnStarterPackBouth;

            _initialized = true;
        }

        private void InstanceOnOnStarterPackBouth() {
            gameObject.SetActive(false);
        }

        public void Buy() {
            if (_iapManager != null)
                _iapManager.PurchaseItem(_currentItem.ID);
        }

        void OnDestroy() {
            // The field is null if ShowItem never ran, so unsubscribing is skipped.
            if (_progressManager != null)
                _progressManager.OnStarterPackBouth -= InstanceOnOnStarterPackBouth;
            _progressManager = null;
        }
    }
}
