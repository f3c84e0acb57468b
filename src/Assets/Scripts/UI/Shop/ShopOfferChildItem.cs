/*
 * One reward line inside an offer, showing "+amount" beside a tinted icon.
 */
using Assets.Scripts.Data;
using Assets.Scripts.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class ShopOfferChildItem : MonoBehaviour {
        public Text Amount;
        public Image Icon;

        /// <summary>
        /// The color tints the icon; offers pass white for currencies and the booster's color for
        /// boosters.
        /// </summary>
        public void Init(int amount,
            Sprite icon,
            Color color) {
            Amount.text = "+" + amount;
            Icon.sprite = icon;
            Icon.color = color;
        }
    }
}
