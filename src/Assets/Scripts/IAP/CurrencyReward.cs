/*
 * Adds Amount of the serialized Currency through ProgressManager; CheckPrice always returns true,
 * so this reward has no in-game cost gate.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using UnityEngine;

namespace Assets.Scripts.IAP
{
	[CreateAssetMenu(fileName = "CurrencyReward", menuName = "Currency item", order = 1)]
	public class CurrencyReward : AmountReward
	{
		/// <summary>
		/// Currency to add
		/// </summary>
		[SerializeField] protected PriceCurrency Currency;

		public override void Award()
		{
			Singleton<ProgressManager>.Instance.AddCurrency(Currency, Amount);
		}

		public override bool CheckPrice()
		{
			return true;
		}
	}
}
