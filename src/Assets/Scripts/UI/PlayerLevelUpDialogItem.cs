/*
 * Fills one reward row with its icon and amount, and tints the icon with EnergyColor for energy
 * rewards or MainColor for all others.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class PlayerLevelUpDialogItem : MonoBehaviour
	{
		public Image Icon;
		public Text Amount;

		public Color EnergyColor;
		public Color MainColor;

		public void Init(Sprite icon, string amount, bool isEnergy)
		{
			Icon.sprite = icon;
			Amount.text = amount;
			Icon.color = isEnergy ? EnergyColor : MainColor;
		}
	}
}
