/*
 * Grants Amount crystals through ProgressManager for a real-money purchase; CheckPrice always
 * returns true, so no in-game balance gates it.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	/// <summary>
	/// Real money purchase of crystals (effective currency)
	/// </summary>
	[CreateAssetMenu(fileName = "CrystalReward", menuName = "Crystal IAP item", order = 1)]
	public class CrystalReward : AmountReward
    {
		public override void Award()
		{
		    ProgressManager progress = Singleton<ProgressManager>.Instance;
		    // With no ProgressManager instance, the award is skipped.
		    if (progress != null)
		    {
		        progress.AddCrystals(Amount, true);
		    }
        }

		public override bool CheckPrice()
		{
			return true;
		}
	}
}
