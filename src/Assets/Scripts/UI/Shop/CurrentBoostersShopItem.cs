/*
 * Shop row showing how many of one booster type the player owns. It is kept current by
 * ProgressManager.OnBoostersChanged, which it subscribes to in Init and leaves in OnDestroy.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class CurrentBoostersShopItem : MonoBehaviour {
        public Text Amount;
        public Image Icon;
        public Animation AddAnimation;

        private BoosterDefinition _definition;
        private WeaponType _type;
        private ProgressManager _progressManager;

        public void Init(BoosterDefinition definition) {
            _definition = definition;
            _progressManager = Singleton<ProgressManager>.Instance;

            Icon.sprite = _definition.Icon;
            Icon.color = _definition.IconColor;

            // Starts from the stored count; later changes arrive through the event.
            Amount.text = _progressManager.GetAmountBooster(_definition.Reward.Type).ToString();

            _progressManager.OnBoostersChanged += InstanceOnOnBoostersChanged;
        }

        private void InstanceOnOnBoostersChanged(WeaponType weaponType, int amount) {
            // The event fires for every booster type, so rows ignore types other than their own.
            if (_definition.Reward.Type == weaponType) {
                Amount.text = amount.ToString();
                // Plays the clip named "AddBooster" from the Animation component.
                AddAnimation.Play("AddBooster");
            }
        }

        void OnDestroy() {
            _progressManager.OnBoostersChanged -= InstanceOnOnBoostersChanged;
            _progressManager = null;
        }
    }
}
