/*
 * Drives one colour swatch in the decoration colour list, and handles selecting or buying that
 * colour. Init looks up the colour definition by decoration and colour index, shows the material's
 * colour and sets the locked state from ProgressManager. Selecting updates the tank preview and
 * the owning panel's current colour. Unlocking goes through the panel's confirm dialog, charges
 * the price and then selects the colour.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.UI;
using Price = Assets.Scripts.Framework.Price;

namespace Assets.Scripts.UI.Garage
{
    public class DecorationColorItem : MonoBehaviour
    {
        public Image ColorImage;
        public GameObject LockedObject;
        public Button SelectButton;

        private DecorationColorPanel _mainPanel;
        private int _index;
        private int _decorationIndex;

        /// <summary>
        /// Set in Init; Unlock reads its Price, so Init must run before Unlock.
        /// </summary>
        private TankDecorationColorDefinition _definition;

        public void Init(DecorationColorPanel mainPanel, int colourIndex, int decorationIndex)
        {
            _mainPanel = mainPanel;
            _index = colourIndex;
            _decorationIndex = decorationIndex;

            _definition = TanksLibrary.Instance.GetColorForDecoration(_decorationIndex, _index);

            SetupSkinColour(_definition.Material);

            SetUnlockedStatus(ProgressManager.Instance.IsColourUnlockedForDecoration(decorationIndex, colourIndex));
        }

        public void SetupSkinColour(Material colourMaterial)
        {
            ColorImage.color = colourMaterial.color;
		}

        /// <summary>
        /// A locked swatch shows its lock overlay and cannot be clicked; an unlocked one is the
        /// reverse.
        /// </summary>
        public void SetUnlockedStatus(bool isUnlocked)
        {
            LockedObject.gameObject.SetActive(!isUnlocked);
            SelectButton.interactable = isUnlocked;
        }

        /// <summary>
        /// Writing CurrentColorIndex on the panel is what GarageDialog.SaveChanges later stores for
        /// the current decoration.
        /// </summary>
        public void SelectColor()
        {
            TankPreview.Instance.LoadDecorationForIndex(_decorationIndex, _index);
            _mainPanel.CurrentColorIndex = _index;
        }

        /// <summary>
        /// An already unlocked colour returns at once without showing a dialog.
        /// </summary>
        public void Unlock()
        {
            var progress = ProgressManager.Instance;

            if (progress.IsColourUnlockedForDecoration(_decorationIndex, _index))
                return;

            var price = _definition.Price;

            _mainPanel.ShowConfirmDialog(price, confrim =>
            {
                // If the player declines, nothing changes. If they accept, affordability is
                // checked again here, so the balance is read when the player confirms rather than
                // when the dialog opened.
                if (confrim)
                {
                    var canBuy = progress.CanPurchase(price.Currency, price.Cost);

                    if (canBuy)
                    {
                        // The currency is deducted before the unlock flag is set. The swatch is
                        // then refreshed and selected so the preview shows the purchase straight
                        // away.
                        progress.RemoveCurrency(price.Currency, price.Cost);
                        progress.SetDecorationColourUnlocked(_decorationIndex, _index, true);

                        SetUnlockedStatus(true);
                        SelectColor();
                    }
                    else
                    {
                        _mainPanel.ShowMessageDialog("NOT ENOUGH RESOURCES");
                    }
                }
            });
        }
    }
}
