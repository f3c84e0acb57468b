/*
 * One row of the boosters list: shows a booster's owned amount, level and stats at that level, and
 * opens the shop or the upgrade dialog through the parent dialog. Init must run once before
 * anything else; it wires both buttons and subscribes to two ProgressManager events that keep the
 * row current, and OnDestroy undoes both.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.UI.Shop;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;
using WeaponType = TanksMP.WeaponType;

namespace Assets.Scripts.UI.Boosters
{
    public class BoostersDialogItem : MonoBehaviour
    {

        public Button UpgradeButton;
        public Button AddButton;

        public Text Amount;
        public Text Damage;
        public Text DamageName;
        public Text ExplosionRadius;
        public Text RefillTime;
        public Text CurrentLevel;
        public Image Icon;
        public GameObject ExplosionRadiusObject;

        /// <summary>
        /// Source of the shared ShopDialog and BoosterUpgradeDialog that the buttons open.
        /// </summary>
        private BoostersDialog _parentDialog;
        private BoosterDefinition _definition;
        private ProgressManager _progressManager;

        public void Init(BoostersDialog parentDialog, BoosterDefinition definition)
        {
            _parentDialog = parentDialog;
            _definition = definition;

            _progressManager = Singleton<ProgressManager>.Instance;

            // Only first aid is relabelled; other types keep the prefab's label and radius row.
            if (_definition.Reward.Type == WeaponType.FirstAid)
            {
                DamageName.text = "Restore";
                ExplosionRadiusObject.SetActive(false);
            }

            // Drawn before subscribing, so the row is filled even if no event ever fires.
            UpdateView();

            UpgradeButton.onClick.AddListener(OnUpgradeClick);
            AddButton.onClick.AddListener(OnAddClick);

            // These subscriptions last until OnDestroy, which BoostersDialog triggers by
            // destroying rows on close.
            _progressManager.OnBoostersChanged += OnBoosterChanged;
            _progressManager.OnChangeBoosterLevel += OnChangeBoosterLevel;
        }

        private void UpdateView()
        {
            // The amount comes from ProgressManager here and later straight from the
            // OnBoostersChanged payload.
            Amount.text = _progressManager.GetAmountBooster(_definition.Reward.Type).ToString();

            int curLevel = _progressManager.GetBoosterLevel(_definition.Reward.Type);
            Damage.text = _definition.GetDamageForLevel(curLevel).ToString("f1");
            RefillTime.text = _definition.GetRefillTimeForLevel(curLevel).ToString("f1");
            ExplosionRadius.text = _definition.GetExplosionRadiusForLevel(curLevel).ToString("f1");
            // Levels are stored from zero, so level 0 is shown as 1.
            CurrentLevel.text = (curLevel + 1).ToString();

            Icon.sprite = _definition.Icon;
            Icon.color = _definition.IconColor;
        }

        /// <summary>
        /// The event carries no booster type, so every row redraws from ProgressManager on any
        /// booster level change.
        /// </summary>
        private void OnChangeBoosterLevel(int newLevel)
        {
            UpdateView();
        }

        private void OnBoosterChanged(WeaponType weaponType, int amount)
        {
            // The event fires for every booster type, so each row keeps only its own.
            if (weaponType == _definition.Reward.Type)
                Amount.text = amount.ToString();
        }

        private void OnAddClick()
        {
            _parentDialog.Shop.Show(ShopCategory.Boosters);
        }

        private void OnUpgradeClick()
        {
            _parentDialog.UpgradeDialog.Show(_definition);
        }

        private void OnDestroy()
        {
            // OnDestroy dereferences _progressManager, so it relies on Init having run.
            UpgradeButton.onClick.RemoveAllListeners();
            AddButton.onClick.RemoveAllListeners();
            _progressManager.OnBoostersChanged -= OnBoosterChanged;
            _progressManager.OnChangeBoosterLevel -= OnChangeBoosterLevel;

            _progressManager = null;
        }
    }
}
