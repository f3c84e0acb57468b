/*
 * Shows a tank's name, one-based level and stats at that level, with the definition from
 * TanksLibrary and the level from ProgressManager. Start draws the selected tank and subscribes to
 * tank level changes; OnDestroy unsubscribes. UpdateView can also be called with another index to
 * preview a different tank.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class CharacteriscticPanel : MonoBehaviour
    {
        public Text Health;
        public Text Damage;
        public Text Speed;
        public Text RateOfFire;
        public Text SpeedBullet;
        public Text TankName;
        public Text TankLevel;

        private ProgressManager _progressManager;

        private void Start()
        {
            _progressManager = Singleton<ProgressManager>.Instance;
            UpdateView();
            _progressManager.OnChangeTankLevel += OnChangeTankLevel;
        }

        /// <summary>
        /// A null index falls back to the selected tank; a given index is used as is for both the
        /// definition and the level lookup.
        /// </summary>
        public void UpdateView(int? tankIndex = null)
        {
            var curTankIndex = tankIndex ?? _progressManager.SelectedTank;
            TankTypeDefinition curTankDefinition = Singleton<TanksLibrary>.Instance.GetTankDataForIndex(curTankIndex);
            int curLevel = _progressManager.GetTankLevel(curTankIndex);

            Health.text = curTankDefinition.GetHealthForLevel(curLevel).ToString("f1");
            Damage.text = curTankDefinition.GetDamageForLevel(curLevel).ToString("f1");
            Speed.text = curTankDefinition.GetSpeedForLevel(curLevel).ToString("f1");
            SpeedBullet.text = curTankDefinition.GetSpeedBullet(curLevel).ToString("f1");
            RateOfFire.text = curTankDefinition.GetRateOfRireInMinute(curLevel).ToString("f1");
            TankName.text = curTankDefinition.Name;
            // Stored levels start at zero, so level 0 displays as 1.
            TankLevel.text = (curLevel + 1).ToString();
        }

        /// <summary>
        /// Calls UpdateView with no index, so a level change redraws the selected tank even if
        /// another one was being previewed.
        /// </summary>
        private void OnChangeTankLevel(int newLevel)
        {
            UpdateView();
        }

        private void OnDestroy()
        {
            // Relies on Start having set _progressManager.
            _progressManager.OnChangeTankLevel -= OnChangeTankLevel;
        }
    }
}
