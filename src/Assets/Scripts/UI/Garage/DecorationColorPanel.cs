/*
 * Builds the colour list for one tank decoration inside a modal panel, and records which colour is
 * current. LoadColorsForDecoration removes the old swatches, starts from the saved colour choice,
 * creates one DecorationColorItem per colour the library reports and initialises each with its
 * index. The items call back into this panel to show the confirm and message dialogs and to set
 * CurrentColorIndex. Closing the panel removes the swatches.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.UI.Shop;
using UnityEngine;
using UnityEngine.UI;
using Price = Assets.Scripts.Framework.Price;

namespace Assets.Scripts.UI.Garage
{
    public class DecorationColorPanel : ModalDialog
    {
        public DecorationColorItem ItemPrefab;
        public Transform ContentParent;
        public ConfirmDialog ConfirmDialog;
        public MessageDialog MessageDialog;

        /// <summary>
        /// The colour index of the current decoration, as chosen in this panel; separate from
        /// GarageDialog's tank colour index.
        /// </summary>
        public int CurrentColorIndex { get; set; }
        
        public void Show(int decorationIndex)
        {
            base.Show();
            LoadColorsForDecoration(decorationIndex);
        }

        /// <summary>
        /// Unity's Destroy takes effect later in the frame, so childCount does not shrink while
        /// this loop runs and every index stays valid.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < ContentParent.childCount; i++)
            {
                Destroy(ContentParent.GetChild(i).gameObject);
            }
        }

        public void LoadColorsForDecoration(int decorationIndex)
        {
            Clear();
            // A negative saved selection is treated as the first colour; for example, -1 becomes
            // 0.
            CurrentColorIndex = System.Math.Max(0, ProgressManager.Instance.GetSelectedMaterialForDecoration(decorationIndex));

            int colourQuantity = TanksLibrary.Instance.GetMaterialQuantityForIndex(decorationIndex);

            // A count of zero or less leaves the list empty after the Clear above.
            if (colourQuantity > 0)
            {
                var items = new DecorationColorItem[colourQuantity];

                // All items are created and parented first, then activated and initialised in a
                // second pass, so each Init runs on an active object that already sits under
                // ContentParent.
                for (int i = 0; i < colourQuantity; i++)
                {
                    var item = Instantiate(ItemPrefab, Vector3.zero, Quaternion.identity);
                    item.transform.SetParent(ContentParent, false);
                    items[i] = item;
                }

                for (int i = 0; i < items.Length; i++)
                {
                    var item = items[i];
                    item.gameObject.SetActive(true);

                    item.Init(this, i, decorationIndex);
                }
            }
        }

        public void ShowConfirmDialog(Price price, Action<bool> onConfrim)
        {
            ConfirmDialog.Show(price, onConfrim, "Unlock this item?");
        }

        public void ShowMessageDialog(string text, Action onClose = null)
        {
            MessageDialog.Show(text, onClose);
        }

        public override void CloseModal()
        {
            Clear();
            base.CloseModal();
        }
    }
}
