/*
 * Exchanges crystals for gold: CheckPrice compares the crystal balance to PriceCrystals, and Award
 * deducts PriceCrystals and then adds Amount gold.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	/// <summary>
	/// Purchase of gold (regular currency) for crystals
	/// </summary>
	[CreateAssetMenu(fileName = "GoldReward", menuName = "Gold item", order = 1)]
	public class GoldReward : AmountReward
	{
	    [SerializeField] protected int PriceCrystals;

		public int GetPrice()
		{
			return PriceCrystals;
		}
		
		public override void Award()
		{
		    ProgressManager progress = Singleton<ProgressManager>.Instance;
		    if (progress != null)
		    {
		        progress.RemoveCrystals(PriceCrystals, true);
		        progress.AddGold(Amount, true);
		    }
        }

		public override bool CheckPrice()
		{
		    // Equal counts pass: 80 crystals against a PriceCrystals of 80 returns true, while 79
		    // returns false.
		    return Singleton<ProgressManager>.Instance.CrystalsAmount >= PriceCrystals;
		}
	}
}
