/*
 * Shows the level-up dialog with the player's new level and one reward row for each reward in that
 * level's definition. Show marks the dialog as shown in ProgressManager and then builds the rows
 * from PlayerLibrary and CurrencyLibrary. CloseModal destroys the rows so the next Show starts
 * from an empty list.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UI
{
	public class PlayerLevelUpDialog : ModalDialog
	{
		public Text NewLevel;

		public Transform RewardsParent;

		public PlayerLevelUpDialogItem ItemPrefab;

		public override void Show()
		{
			base.Show();

			var progress = ProgressManager.Instance;

			progress.SetPlayerLevelUpDIalogIsShowing();

			// The stored level is zero-based: the definition is looked up by that index, and the
			// number shown is one higher. For example, a stored 4 shows as 5.
			int nextLevel = progress.GetPlayerLevel();
			var definition = PlayerLibrary.Instance.GetDefinition(nextLevel);
			NewLevel.text = (nextLevel + 1).ToString();

			for (int i = 0; i < definition.Rewrads.Count; i++)
			{
				var reward = definition.Rewrads[i];

				var item = Instantiate(ItemPrefab);
				item.transform.SetParent(RewardsParent, false);

				var icon = CurrencyLibrary.Instance.GetIcon(reward.Currency);


				string amount = "0";
				bool isEnergy = reward.Currency == PriceCurrency.Energy;

				// An energy reward is shown as a full tank, MaxEnergy/MaxEnergy, instead of its
				// Amount, and its row is tinted differently.
				if (isEnergy)
				{
					amount = progress.MaxEnergy + "/" + progress.MaxEnergy;
				}
				else
				{
					amount = reward.Amount.ToString();
				}
				
				item.Init(icon, amount, isEnergy);
			}
		}

		public override void CloseModal()
		{
			foreach (Transform child in RewardsParent)
			{
				Destroy(child.gameObject);
			}

			base.CloseModal();
		}
	}
}
