/*
 * Category tab button whose background shows the active or inactive color; ShopDialog wires its
 * click and calls Select.
 */
using Assets.Scripts.Framework.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Shop {
    public class ShopCategoryButton : MonoBehaviour {
        public ShopCategory Category;

        public Button ClickButton;
        public Image BackIamge;
        
        public Color ActiveColor;
        public Color InactiveColor;

        /// <summary>
        /// Passing true shows ActiveColor and false shows InactiveColor.
        /// </summary>
        public void Select(bool value) {
            BackIamge.color = value ? ActiveColor : InactiveColor;
        }
    }
}
