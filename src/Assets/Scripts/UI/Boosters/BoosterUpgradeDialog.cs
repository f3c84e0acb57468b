/*
 * Shows one booster's upgrade screen: current and next-level stats, the price and duration of the
 * next level, and either an upgrade or a speed-up button depending on whether a timed upgrade is
 * running. Show binds the dialog to a definition and subscribes to level changes from
 * ProgressManager. Each level change, purchase or speed-up re-runs UpdateView, which recomputes
 * the current and next level and redraws the dialog from them. Upgade and SpeedUp spend currency
 * through ProgressManager and fall back to a crystal conversion or a shop prompt when funds are
 * short. Update refreshes the countdown once per second, and CloseModal drops the subscription.
 */
using System;
using Assets.Scripts.Analytics;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.UI.Shop;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;
using WeaponType = TanksMP.WeaponType;

namespace Assets.Scripts.UI.Boosters
{
    public class BoosterUpgradeDialog : ModalDialog
    {
        public BoosterUpgradeItem DamageItem;
        public BoosterUpgradeItem RefillTimeItem;
        public BoosterUpgradeItem ExplosionRadiusItem;

        public Text Title;

        public Button UpgradeButton;
        public Image UpgradePriceIcon;
        public Text UpgradePrice;

        public Button SpeedUpButton;
        public Text SpeedUpPrice;

        public Text CurrentTimeLeft;
        public GameObject CurrentTimeLeftObject;
        public Text UpgradeTime;

        public ConfirmDialog ConfirmDialog;
        public MessageDialog MessageDialog;
        public MessageDialog ConvertResourceDialog;
        public ShopDialog Shop;

        /// <summary>
        /// Set by Show and read by every other method, so Show must run before any of them.
        /// </summary>
        private BoosterDefinition _definition;

        private ProgressManager _progressManager;
        /// <summary>
        /// Zero-based level read from ProgressManager in UpdateView; the title shows levels one
        /// higher.
        /// </summary>
        private int _curLevel;
        /// <summary>
        /// Equals _curLevel at the last level, which is how UpdateView and Upgade detect the
        /// maximum.
        /// </summary>
        private int _nextLevel;
        /// <summary>
        /// Seconds accumulated since the last countdown refresh in Update.
        /// </summary>
        private float _curTime;

        /// <summary>
        /// Keeps Update from reading _definition and _progressManager before Show has set them.
        /// </summary>
        private bool _initialized;

        public void Show(BoosterDefinition definition)
        {
            base.Show();

            _definition = definition;
            _progressManager = Singleton<ProgressManager>.Instance;
            // Paired with the unsubscribe in CloseModal; while subscribed, any booster level
            // change redraws this dialog.
            _progressManager.OnChangeBoosterLevel += OnChangeBoosterLevel;

            // First aid restores rather than damages, so the first stat is relabelled and the
            // radius row hidden for it.
            DamageItem.NameText.text = _definition.Reward.Type == WeaponType.FirstAid ? "Restore" : "Damage";
            ExplosionRadiusItem.gameObject.SetActive(!(_definition.Reward.Type == WeaponType.FirstAid));

            // UpdateView needs _definition and _progressManager, so it runs after both are set.
            UpdateView();
            _initialized = true;
        }

        /// <summary>
        /// The level passed by the event is ignored; UpdateView reads the level again from
        /// ProgressManager.
        /// </summary>
        private void OnChangeBoosterLevel(int newLevel)
        {
            UpdateView();
        }

        private void UpdateView()
        {
            _curLevel = Singleton<ProgressManager>.Instance.GetBoosterLevel(_definition.Reward.Type);

            // The next level is clamped to the last index of Levels: with 5 levels, level 4 gives
            // next level 4 and isMax true, while level 2 gives next level 3 and the title "Upgrade
            // to Level 4".
            if (_curLevel == _definition.Levels.Length - 1)
            {
                _nextLevel = _curLevel;
            }
            else
            {
                _nextLevel = _curLevel + 1;
            }

            bool isMax = _nextLevel == _curLevel;
            float damage = _definition.GetDamageForLevel(_curLevel);
            float nextLevelDamage = _definition.GetDamageForLevel(_nextLevel);
            // The same two locals carry each stat pair in turn; each item shows the current value
            // and its change at the next level, or "MAX".
            DamageItem.Init(damage, nextLevelDamage, isMax, true, "f1");

            damage = _definition.GetRefillTimeForLevel(_curLevel);
            nextLevelDamage = _definition.GetRefillTimeForLevel(_nextLevel);
            // Refill time is passed with isAdd false, so no plus sign is added and a drop prints
            // its own minus sign.
            RefillTimeItem.Init(damage, nextLevelDamage, isMax, false, "f2");

            damage = _definition.GetExplosionRadiusForLevel(_curLevel);
            nextLevelDamage = _definition.GetExplosionRadiusForLevel(_nextLevel);
            ExplosionRadiusItem.Init(damage, nextLevelDamage, isMax, true, "f1");

            Title.text = isMax ? "MAXIMUM LEVEL" : "Upgrade to Level " + (_nextLevel + 1);

            // At the maximum level _nextLevel is the current index, so price and time come from
            // the current level's entry while the buttons that use them are hidden.
            UpgradePrice.text = _definition.Levels[_nextLevel].UpgradePrice.Cost.ToString();
            UpgradePriceIcon.sprite = Singleton<CurrencyLibrary>.Instance.GetIcon(_definition.Levels[_nextLevel].UpgradePrice.Currency);
            SpeedUpPrice.text = _progressManager.GetCostBoosterSpeedUp(_definition.Reward.Type).ToString();

            UpgradeTime.text = "Upgrade time: " +
                Helper.GetFormatHMSFromSeconds(_definition.Levels[_nextLevel].UpgradeTime);

            // Below the maximum, the upgrade button shows when no timed upgrade is running and the
            // speed-up button shows while one runs; at the maximum neither shows.
            UpgradeButton.gameObject.SetActive(!isMax && !_progressManager.IsBoosterGrading(_definition.Reward.Type));
            SpeedUpButton.gameObject.SetActive(!isMax && _progressManager.IsBoosterGrading(_definition.Reward.Type));

            // The countdown row depends only on a running upgrade, and the static upgrade time
            // takes its place when nothing runs and a next level exists.
            CurrentTimeLeftObject.SetActive(_progressManager.IsBoosterGrading(_definition.Reward.Type));
            UpgradeTime.enabled = !_progressManager.IsBoosterGrading(_definition.Reward.Type) && !isMax;
        }

        /// <summary>
        /// Buys the next level: if affordable, the price is paid and either a timed upgrade starts
        /// (UpgradeTime above zero) or the level is set at once.
        /// </summary>
        public void Upgade()
        {
            // At the maximum level there is nothing to buy.
            if (_curLevel == _nextLevel)
                return;

            BoosterLevelDefinition nextLevelDefinition = _definition.Levels[_nextLevel];

            bool canPurshase = _progressManager.CanPurchase(nextLevelDefinition.UpgradePrice.Currency,
                nextLevelDefinition.UpgradePrice.Cost);

            if (canPurshase)
            {
                _progressManager.RemoveCurrency(nextLevelDefinition.UpgradePrice.Currency,
                    nextLevelDefinition.UpgradePrice.Cost);

                if (nextLevelDefinition.UpgradeTime > 0)
                {
                    _progressManager.StartUpgradeBooster(_definition.Reward.Type, nextLevelDefinition.UpgradeTime);
                    AnalyticsManager.StartBoosterGrade(_definition.Name, _nextLevel);
                }
                else
                {
                    _progressManager.SetBoosterLevel(_definition.Reward.Type, _nextLevel);
                }

                // Redraws right away so the buttons switch without waiting for a level-change
                // event.
                UpdateView();
            }
            else
            {
                int curAmount = _progressManager.GetAmountCurrency(nextLevelDefinition.UpgradePrice.Currency);
                // The shortfall: with a cost of 500 and 320 held, needAmount is 180.
                int needAmount = nextLevelDefinition.UpgradePrice.Cost - curAmount;

                CurrencyLibrary currencyLibrary = Singleton<CurrencyLibrary>.Instance;
                // Only currencies that CurrencyLibrary allows to be bought for crystals get the
                // conversion offer; others go straight to the shop prompt.
                if (currencyLibrary.CanByForCrystals(nextLevelDefinition.UpgradePrice.Currency))
                {
                    int? crystals = _progressManager.GetPriceInCrystals(
                        nextLevelDefinition.UpgradePrice.Currency, needAmount);

                    // A null crystal price, or one above the crystals held, also ends at the shop
                    // prompt.
                    if (crystals.HasValue && crystals <= _progressManager.CrystalsAmount)
                    {
                        ConvertResourceDialog.Show("<color=#E3D770FF>" + needAmount + "</color> "
                            + currencyLibrary.GetName(nextLevelDefinition.UpgradePrice.Currency),
                            () =>
                            {
                                // After converting the shortfall, Upgade runs again from the top
                                // and re-checks CanPurchase against the new balance;
                                // nextLevelDefinition and needAmount are the values captured when
                                // the dialog was shown.
                                _progressManager.ConvertToCrystals(nextLevelDefinition.UpgradePrice.Currency, needAmount);
                                Upgade();
                                return;
                            },
                            crystals.ToString(),
                            currencyLibrary.GetIcon(PriceCurrency.Crystals));
                    }
                    else
                    {
                        MessageDialog.Show("NOT ENOUGH RESOURCES", 
                        () =>
                        {
                            Shop.Show(ShopCategory.Crystals);
                            return;
                        }, "OPEN SHOP");
                    }

                }
                else
                {
                    MessageDialog.Show("NOT ENOUGH RESOURCES",
                    () =>
                    {
                        Shop.Show(ShopCategory.Crystals);
                        return;
                    }, "OPEN SHOP");
                }
            }
        }

        /// <summary>
        /// Ends a running timed upgrade at once for a crystal price that ProgressManager gives for
        /// this booster type.
        /// </summary>
        public void SpeedUp()
        {
            int currentCost = _progressManager.GetCostBoosterSpeedUp(_definition.Reward.Type);

            bool canPurshase = _progressManager.CanPurchase(PriceCurrency.Crystals, currentCost);

            if (canPurshase)
            {
                _progressManager.RemoveCurrency(PriceCurrency.Crystals, currentCost);
                _progressManager.BoosterLevelUp(_definition.Reward.Type);
                // The analytics call runs before UpdateView, so _nextLevel is still the level that
                // was being upgraded to.
                AnalyticsManager.SpeedUpBoosterGrade(_definition.Name, _nextLevel, currentCost);
                UpdateView();
            }
            else
            {
                MessageDialog.Show("NOT ENOUGH RESOURCES",
                    () =>
                    {
                        Shop.Show(ShopCategory.Crystals);
                        return;
                    }, "OPEN SHOP");
            }

            return;
        }

        private void Update()
        {
            if (!_initialized)
                return;

            _curTime += Time.deltaTime;

            // Refreshes about once per second; the counter resets to zero instead of keeping the
            // remainder, so frames of 0.4, 0.4 and 0.3 seconds trigger at 1.1 and start again from
            // 0.
            if (_curTime >= 1f)
            {
                _curTime = 0f;
                var curTime = _progressManager.GetBoosterTimeLeft(_definition.Reward.Type);
                CurrentTimeLeft.text = Helper.GetFormatHMSFromSeconds(curTime);
                // The speed-up price is read again on the same tick, so its label follows whatever
                // ProgressManager returns as time passes.
                SpeedUpPrice.text = _progressManager.GetCostBoosterSpeedUp(_definition.Reward.Type).ToString();
            }
        }

        public override void CloseModal()
        {
            // The null check covers closing before Show ever ran; clearing the field afterwards
            // stops a second close from unsubscribing again.
            if (_progressManager != null)
                _progressManager.OnChangeBoosterLevel -= OnChangeBoosterLevel;

            _progressManager = null;
            base.CloseModal();
        }
    }
}
