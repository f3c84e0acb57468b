/*
 * Shows the selected tank's stats for its current and next upgrade level, and lets the player
 * either pay for the next level or pay crystals to speed up a running timed upgrade. Show reads
 * the selected tank and its definition, draws everything through UpdateView, and subscribes to the
 * button clicks and the level-change event. CloseModal removes those subscriptions again, so each
 * Show must be paired with one CloseModal or the handlers stack up. UpdateView runs again after
 * each purchase and on each level change. Update refreshes the countdown and the speed-up price
 * about once a second.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using CurrencyLibrary = Assets.Scripts.Data.CurrencyLibrary;

namespace Assets.Scripts.UI.Upgrade
{
    public class UpgradeDialog : ModalDialog
    {
        public Text Title;
        public UpgradeDialogItem HealthItems;
        public UpgradeDialogItem DamageItem;
        public UpgradeDialogItem SpeedItem;
        public UpgradeDialogItem RateOfFireItem;
        public UpgradeDialogItem BulletSpeedItem;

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
        public Shop.ShopDialog Shop;

        /// <summary>
        /// _nextLevel equals _curLevel when the tank is at its last level, and the code uses that
        /// equality as its "maximum" flag.
        /// </summary>
        private int _nextLevel;
        private int _curLevel;

        private int _selectedTankIndex;
        private TankTypeDefinition _definition;
        private ProgressManager _progressManager;
        /// <summary>
        /// Seconds counted toward the next once-per-second refresh in Update.
        /// </summary>
        private float _curTime = 0;

        public override void Show()
        {
            base.Show();
            _progressManager = Singleton<ProgressManager>.Instance;

            _selectedTankIndex = _progressManager.SelectedTank;
            _definition = Singleton<TanksLibrary>.Instance.GetTankDataForIndex(_selectedTankIndex);
            // Starting at 1 makes the first Update refresh the countdown at once instead of after
            // a second.
            _curTime = 1;

            UpdateView();
            _progressManager.OnChangeTankLevel += OnChangeTankLevel;

            UpgradeButton.onClick.AddListener(OnUpgradeClick);
            SpeedUpButton.onClick.AddListener(OnSpeedUpClick);
        }

        private void UpdateView()
        {
            _curLevel = _progressManager.GetTankLevel(_selectedTankIndex);

            // At the last index there is no next level, so next is pinned to current; e.g. with 5
            // levels, level 4 gives next 4 and isMax true.
            if (_curLevel == _definition.Levels.Length - 1)
            {
                _nextLevel = _curLevel;
            }
            else
            {
                _nextLevel = _curLevel + 1;
            }

            bool isMax = _nextLevel == _curLevel;

            //prepare data
            int curDamage = _definition.Levels[_curLevel].AdditionalHealth;
            // Each stat row gets four values: the base value, the current-level addition, the
            // next-level addition and the last-level addition; the row shows next minus current as
            // the gain.
            int nextDamage = _definition.Levels[_nextLevel].AdditionalHealth;
            int maxDamage = _definition.Levels[_definition.Levels.Length - 1].AdditionalHealth;
            //update view
            HealthItems.UpdateView(_definition.Health, curDamage, nextDamage, maxDamage, isMax);

            //prepare data
            curDamage = _definition.Levels[_curLevel].AdditionalDamage;
            nextDamage = _definition.Levels[_nextLevel].AdditionalDamage;
            maxDamage = _definition.Levels[_definition.Levels.Length - 1].AdditionalDamage;
            //update view
            DamageItem.UpdateView(_definition.Damage, curDamage, nextDamage, maxDamage, isMax);

            //prepare data
            float curArmor = 0;
            float nextArmor = 0;
            // Speed has no per-level addition here, and its max addition equals the base. The row
            // therefore shows "+ 0.0" with both sliders at half (speed / 2·speed) unless the tank
            // is at max.
            ObscuredFloat maxArmor = _definition.Speed;
            //update view
            SpeedItem.UpdateView(_definition.Speed, curArmor, nextArmor, maxArmor, isMax);

            //prepare data
            curArmor = _definition.GetAdditionalRateOfRireInMinute(_curLevel);
            // This row receives the current-level total as its base and 0 as its current addition,
            // so nextArmor must already be the step gain (next minus current addition) for the
            // label and the new-value slider to come out right.
            nextArmor = _definition.GetAdditionalRateOfRireInMinute(_nextLevel) - curArmor;
            maxArmor = _definition.GetAdditionalRateOfRireInMinute(_definition.Levels.Length - 1);
            //update view
            RateOfFireItem.UpdateView(_definition.GetRateOfRireInMinute(_curLevel), 0, nextArmor, maxArmor, isMax);

            //prepare data
            curArmor = 0;
            nextArmor = 0;
            // Bullet speed is fed like speed: no gain, and sliders at half unless at max.
            maxArmor = _definition.SpeedBullet;
            //update view
            BulletSpeedItem.UpdateView(_definition.SpeedBullet, curArmor, nextArmor, maxArmor, isMax);

            // Levels are 0-based in the data but shown 1-based, so current level 0 gives "Upgrade
            // to Level 2".
            Title.text = isMax ? "MAXIMUM LEVEL" : "Upgrade to Level " + (_nextLevel + 1);

            // At max, the price and time read here are those of the last level, while the buttons
            // below are hidden.
            UpgradePrice.text = _definition.Levels[_nextLevel].UpgradePrice.Cost.ToString();
            UpgradePriceIcon.sprite = Singleton<CurrencyLibrary>.Instance.GetIcon(_definition.Levels[_nextLevel].UpgradePrice.Currency);

            SpeedUpPrice.text = _progressManager.GetCostTankSpeedUp(_selectedTankIndex).ToString();
            UpgradeTime.text = "Upgrade time: " + Utilities.Helper.GetFormatHMSFromSeconds(_definition.Levels[_nextLevel].UpgradeTime);

            // At most one action button shows: Upgrade when below max and idle, Speed Up while a
            // timed upgrade runs below max. The countdown shows whenever an upgrade runs, and the
            // planned upgrade time shows only when idle below max.
            UpgradeButton.gameObject.SetActive(!isMax && !_progressManager.IsTankGrading());
            SpeedUpButton.gameObject.SetActive(!isMax && _progressManager.IsTankGrading());
            CurrentTimeLeftObject.SetActive(_progressManager.IsTankGrading());
            UpgradeTime.enabled = !_progressManager.IsTankGrading() && !isMax;
        }

        /// <summary>
        /// Rebuilds the view whenever the progress manager reports a level change; UpdateView
        /// re-reads the level itself.
        /// </summary>
        private void OnChangeTankLevel(int level)
        {
            UpdateView();
        }

        private void Update()
        {
            _curTime += Time.deltaTime;
            // Resetting to 0 rather than subtracting 1 drops the leftover fraction, so refreshes
            // land slightly more than a second apart.
            if (_curTime >= 1)
            {
                _curTime = 0;
                float timeLeft = _progressManager.GetTankTimeLeft(_selectedTankIndex);
                CurrentTimeLeft.text = Utilities.Helper.GetFormatHMSFromSeconds(timeLeft);
                // The speed-up price is re-read together with the time left, so the label follows
                // any change in cost while the upgrade runs.
                SpeedUpPrice.text = _progressManager.GetCostTankSpeedUp(_selectedTankIndex).ToString();
            }
        }

        private void OnUpgradeClick()
        {
            // At max there is nothing to buy; the button is hidden in that state, so this only
            // guards stray calls.
            if (_curLevel == _nextLevel)
            {
                return;
            }

            var nextLevelDefinition = _definition.Levels[_nextLevel];
            var canPurchase = _progressManager.CanPurchase(nextLevelDefinition.UpgradePrice);
            if (canPurchase)
            {
                _progressManager.RemoveCurrency(nextLevelDefinition.UpgradePrice);
                // A positive upgrade time starts a timed upgrade that the speed-up button can
                // finish; zero or less applies the level at once.
                if (nextLevelDefinition.UpgradeTime > 0)
                {
                    _progressManager.StartUpgradeTank(_selectedTankIndex, nextLevelDefinition.UpgradeTime);
                    AnalyticsManager.StartTankGrade(_definition.Name,_nextLevel);
                }
                else
                {
                    _progressManager.SetTankLevel(_selectedTankIndex,_nextLevel);
                }

                // Refresh right away so the buttons switch to the speed-up state or to the next
                // level.
                UpdateView();
            }
            else
            {
                int amount = _progressManager.GetAmountCurrency(nextLevelDefinition.UpgradePrice.Currency);
                // The shortfall in the price currency; e.g. a cost of 500 with 320 on hand gives
                // 180 to convert.
                int needAmount = nextLevelDefinition.UpgradePrice.Cost - amount;

                CurrencyLibrary library = Singleton<CurrencyLibrary>.Instance;
                if (library.CanByForCrystals(nextLevelDefinition.UpgradePrice.Currency))
                {
                    int? price = _progressManager.GetPriceInCrystals(nextLevelDefinition.UpgradePrice.Currency,
                        needAmount);
                    // Conversion is offered only when three things hold: the currency can be
                    // bought with crystals, the crystal price is known, and the player holds at
                    // least that many crystals. Otherwise the player is pointed to the crystal
                    // shop.
                    if (price.HasValue && price.GetValueOrDefault() <= _progressManager.CrystalsAmount)
                    {
                        
                        ConvertResourceDialog.Show("<color=#E3D770FF>" + needAmount + "</color> " + library.GetName(nextLevelDefinition.UpgradePrice.Currency), () =>
                        {
                            _progressManager.ConvertToCrystals(nextLevelDefinition.UpgradePrice.Currency, needAmount);
                            // After converting, the purchase is retried from the top, and with the
                            // shortfall now covered it takes the paying branch.
                            OnUpgradeClick();
                        }, price.ToString(), library.GetIcon(PriceCurrency.Crystals));
                    }
                    else
                    {
                        MessageDialog.Show("NOT ENOUGH RESOURCES", () => { Shop.Show(Assets.Scripts.UI.Shop.ShopCategory.Crystals); },
                            "OPEN SHOP");
                    }
                }
                else
                {
                    MessageDialog.Show("NOT ENOUGH RESOURCES", () => { Shop.Show(Assets.Scripts.UI.Shop.ShopCategory.Crystals); },
                        "OPEN SHOP");    
                }
            }
        }

        private void OnSpeedUpClick()
        {
            var nextLevelDefinition = _definition.Levels[_nextLevel];
            int cost = _progressManager.GetCostTankSpeedUp(_selectedTankIndex);
            // Speed-up is paid in crystals, at the cost the progress manager reports for the
            // running upgrade.
            var canPurchase = _progressManager.CanPurchase(PriceCurrency.Crystals,cost);
            if (canPurchase)
            {
                _progressManager.RemoveCurrency(PriceCurrency.Crystals,cost);
                _progressManager.LevelUpTank(_selectedTankIndex);
                AnalyticsManager.SpeedUpTankGrade(_definition.Name,_nextLevel,cost);
                UpdateView();
            }
            else
            {
                MessageDialog.Show("NOT ENOUGH RESOURCES", () => { Shop.Show(Assets.Scripts.UI.Shop.ShopCategory.Crystals); },
                    "OPEN SHOP");
            }
        }

        public override void CloseModal()
        {
            // RemoveAllListeners clears every runtime listener on these buttons, undoing the two
            // added in Show.
            UpgradeButton.onClick.RemoveAllListeners();
            SpeedUpButton.onClick.RemoveAllListeners();
            // Unsubscribing before dropping the reference stops the closed dialog from reacting to
            // later level changes.
            _progressManager.OnChangeTankLevel -= OnChangeTankLevel;
            _progressManager = null;
            base.CloseModal();
        }
    }
}
