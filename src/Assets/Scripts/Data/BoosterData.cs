/*
 * Saved state of one booster: its WeaponType key and owned amount, plus UpgradeData's level and
 * upgrade timer.
 */
using System;
using TanksMP;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class BoosterData : UpgradeData
    {
        public WeaponType Type;
        public int Amount;

        public BoosterData()
        {
        }

        public BoosterData(WeaponType type, int amount)
        {
            Type = type;
            Amount = amount;
        }
    }
}
