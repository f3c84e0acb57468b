/*
 * Asset-defined reward granting Amount boosters of one weapon type. CheckPrice asks
 * ProgressManager whether Price is affordable, while Award only passes Type and Amount to
 * AddBooster.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	/// <summary>
	/// Reward for booster of one weapon.
	/// </summary>
	[CreateAssetMenu(fileName = "BoosterReward", menuName = "Booster item", order = 1)]
	public class BoosterReward : AmountReward
	{
		public WeaponType Type;
		public Price Price;

		public override void Award()
		{
			Singleton<ProgressManager>.Instance.AddBooster(Type, Amount);
		}

		public override bool CheckPrice()
		{
			return Singleton<ProgressManager>.Instance.CheckCurrency(Price.Currency, Price.Cost);
		}
	}
}
