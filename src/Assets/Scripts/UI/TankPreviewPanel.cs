/*
 * Modal panel for browsing tanks through the library by index, showing each tank's price and lock
 * state and buying locked ones. Show starts at the saved selection. ChangeTank steps the preview
 * and saves the selection only when the new tank is unlocked. UnlockTank asks for confirmation,
 * checks and deducts the price, then unlocks the tank. CloseModal puts the preview and stats back
 * on the saved tank if browsing ended on a locked one.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class TankPreviewPanel : ModalDialog
    {
        [SerializeField] protected ConfirmDialog ConfirmDialog;
        [SerializeField] protected MessageDialog MessageDialog;

        public GameObject LockedPanel;
        public Text PriceUnlock;
        public Image IconPriceUnlock;
        public GameObject UpgradeButton;
        public CharacteriscticPanel CharacteristicPanel;

        /// <summary>
        /// Tank being browsed; while it is locked it differs from the saved selection.
        /// </summary>
        private int _selectedTankIndex;

        // Set start index
        public override void Show()
        {
            base.Show();

            // Browsing starts from the saved selection.
            _selectedTankIndex = ProgressManager.Instance.SelectedTank;
            ShowLockedPanel(false);
            // Hidden while the panel is open; CloseModal shows it again.
            UpgradeButton.SetActive(false);
        }

        // Change preview tank with direction
        public void ChangeTank(int direction)
        {
            // Example with 5 tanks: index 0 stepped by -1 becomes 4, and index 4 stepped by 1
            // becomes 0.
            var newIndex = Wrap(_selectedTankIndex + direction, TanksLibrary.Instance.GetNumberOfDefinitions());
            _selectedTankIndex = newIndex;
            CharacteristicPanel.UpdateView(_selectedTankIndex);
            var progress = ProgressManager.Instance;
            var isTankUnlocked = progress.IsTankUnlocked(_selectedTankIndex);
            ShowLockedPanel(!isTankUnlocked);

            var tankData = TanksLibrary.Instance.GetTankDataForIndex(_selectedTankIndex);
            PriceUnlock.text = tankData.Price.Cost.ToString();
            IconPriceUnlock.sprite = CurrencyLibrary.Instance.GetIcon(tankData.Price.Currency);
            TankPreview.Instance.LoadModelForTankIndex(_selectedTankIndex);

            // Only an unlocked tank becomes and is saved as the selection, so browsing locked
            // tanks leaves the saved choice intact.
            if (isTankUnlocked)
            {
                progress.SelectedTank = _selectedTankIndex;
                progress.SaveData();
            }
        }

        // Open dialog window for unlock tank
        public void UnlockTank()
        {
            var progress = ProgressManager.Instance;
            if (progress.IsTankUnlocked(_selectedTankIndex))
            {
                return;
            }
            var tankData = TanksLibrary.Instance.GetTankDataForIndex(_selectedTankIndex);
            // The callback runs later, once the dialog is answered, and reads _selectedTankIndex
            // at that moment.
            ConfirmDialog.Show(tankData.Price, confrim =>
            {
                if (confrim)
                {
                    // Funds are checked only after confirmation, just before the currency is
                    // removed.
                    var haveResources = progress.CanPurchase(tankData.Price.Currency, tankData.Price.Cost);
                    if (haveResources)
                    {
                        progress.RemoveCurrency(tankData.Price.Currency, tankData.Price.Cost);
                        // Makes the bought tank the selection; because it is now unlocked,
                        // CloseModal will not revert the preview.
                        progress.SelectedTank = _selectedTankIndex;
                        progress.UnlockTank(_selectedTankIndex);
                        LockedPanel.SetActive(false);
                    }
                    else
                    {
                        MessageDialog.Show("NOT ENOUGH RESOURCES", null, "OK", null);
                    }
                }

            }, "Unlock this item?");
        }

        public override void CloseModal()
        {
            // An unlocked tank is already the saved selection, so only a locked one reverts the
            // model and stats to the saved selection.
            if (!ProgressManager.Instance.IsTankUnlocked(_selectedTankIndex))
            {
                TankPreview.Instance.LoadModelForTankIndex(ProgressManager.Instance.SelectedTank);
                CharacteristicPanel.UpdateView(ProgressManager.Instance.SelectedTank);
            }
            UpgradeButton.SetActive(true);
            base.CloseModal();
        }

        // Show or hide locked panel
        private void ShowLockedPanel(bool isShow)
        {
            LockedPanel.SetActive(isShow);
        }

        // Wrap overflow between tank types
        private int Wrap(int indexToWrap, int arraySize)
        {
            // Only resets out-of-range values to the opposite end: -1 becomes arraySize - 1, and
            // any value at or above arraySize becomes 0.
            if (indexToWrap < 0)
            {
                indexToWrap = arraySize - 1;
            }
            else if (indexToWrap >= arraySize)
            {
                indexToWrap = 0;
            }
            return indexToWrap;
        }
    }
}
