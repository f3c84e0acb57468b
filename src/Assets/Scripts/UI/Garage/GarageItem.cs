/*
 * Shows one garage entry, either a tank color or a decoration, with its price, lock overlay and
 * selection highlight, and runs its purchase. Init must be called first: it stores the dialog,
 * category and index, loads the matching definition and price, and sets the visuals. A click
 * previews the item on the tank and then tells the dialog which item is selected. Unlock asks for
 * confirmation, charges the price and unlocks the item. When funds are short, ShowConvertDialog
 * offers to cover the gap with crystals and then re-enters Unlock, or points the player to the
 * shop.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.UI.Garage;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Garage
{
    public class GarageItem : MonoBehaviour
    {
        public Image Back;
        public Image Icon;
        public Image SelectedImage;

        public GameObject LockedObject;

        public Text Description;

        public Text Price;
        public Image PriceIcon;

        public int ItemIndex { get; private set; }
        public GarageCategory Category { get; set; }

        private GarageDialog _garageDialog;

        /// <summary>
        /// Init sets only the definition that matches Category, and Unlock reads that same one, so
        /// Init must run before Unlock.
        /// </summary>
        private TankColorDefinition _colorDefinition;
        private TankDecorationDefinition _decorationDefinition;

        /// <summary>
        /// Copied from whichever definition Init loaded and used only to fill the price label and
        /// its currency icon.
        /// </summary>
        private Price _itemPrice;

        public void Init(GarageDialog dialog, GarageCategory category, int index, bool selected = false)
        {
            _garageDialog = dialog;
            Category = category;
            ItemIndex = index;

            var pm = Singleton<ProgressManager>.Instance;
            var tl = Singleton<TanksLibrary>.Instance;

            // A color entry paints its background with the color itself, so the icon and
            // description are hidden.
            if (Category == GarageCategory.Color)
            {
                _colorDefinition = tl.GetColorByIndex(ItemIndex);
                _itemPrice = _colorDefinition.Price;

                Back.color = _colorDefinition.Color;
                Icon.enabled = false;
                Description.enabled = false;

                var isUnlocked = pm.IsTankColorUnlocked(ItemIndex);
                // The lock overlay stays visible while saved progress has not unlocked this index.
                LockedObject.SetActive(!isUnlocked);
            }
            else if (Category == GarageCategory.Decoration)
            {
                _decorationDefinition = tl.GetDecorationForIndex(ItemIndex);
                _itemPrice = _decorationDefinition.Price;

                Icon.sprite = _decorationDefinition.Preview;

                var isUnlocked = pm.IsDecorationUnlocked(ItemIndex);
                LockedObject.SetActive(!isUnlocked);

                // The decoration whose Id is "none" shows its name as text in place of the preview
                // icon.
                if (_decorationDefinition.Id == "none")
                {
                    Description.enabled = true;
                    Description.text = _decorationDefinition.Name;
                    Icon.enabled = false;
                }
                else
                {
                    Icon.enabled = true;
                    Description.enabled = false;
                }
            }

            // The price label and currency icon are filled the same way for both categories.
            Price.text = _itemPrice.Cost.ToString();
            PriceIcon.sprite = Singleton<CurrencyLibrary>.Instance.GetIcon(_itemPrice.Currency);

            // The selection highlight is set last and is independent of the lock state.
            SetSelected(selected);
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void SetSelected(bool isSelected)
        {
            SelectedImage.enabled = isSelected;
        }

        public void OnItemClick()
        {
            if (Category == GarageCategory.Color)
            {
                Singleton<TankPreview>.Instance.SetTankColor(ItemIndex, false);
            }
            else if (Category == GarageCategory.Decoration)
            {
                Singleton<TankPreview>.Instance.SetTankDecoration(ItemIndex, false);
            }

            // The tank preview is updated before the dialog records the new selection.
            _garageDialog.ChangeSelectedItem(Category, ItemIndex);
        }

        /// <summary>
        /// Pay for item.
        /// </summary>
        public void Unlock(bool immeditialyConfirm = false)
        {
            // An item that is already unlocked returns at once, so calling this again after a
            // purchase does nothing.
            var progressManager = Singleton<ProgressManager>.Instance;

            if (Category == GarageCategory.Color)
            {
                if (progressManager.IsTankColorUnlocked(ItemIndex))
                    return;

                // Funds are checked inside the callback, so they reflect the balance when the
                // player confirms. The immeditialyConfirm flag is passed through unchanged;
                // ShowConvertDialog sets it after a conversion.
                _garageDialog.ShowConfirmDialog(_colorDefinition.Price, confrim =>
                {
                    if (confrim)
                    {
                        var canPurchase = progressManager.CanPurchase(_colorDefinition.Price.Currency, _colorDefinition.Price.Cost);
                        if (canPurchase)
                        {
                            progressManager.RemoveCurrency(_colorDefinition.Price.Currency, _colorDefinition.Price.Cost);

                            // Currency is removed first, then the color is unlocked. Hiding the
                            // overlay and calling OnItemClick selects the newly bought item.
                            progressManager.UnlockTankColor(ItemIndex);

                            LockedObject.SetActive(false);
                            OnItemClick();
                        }
                        else
                        {
                            ShowConvertDialog(_colorDefinition.Price);
                        }
                    }
                }, immeditialyConfirm);
            }
            else if (Category == GarageCategory.Decoration)
            {
                if (progressManager.IsDecorationUnlocked(ItemIndex))
                    return;

                _garageDialog.ShowConfirmDialog(_decorationDefinition.Price, confrim =>
                {
                    if (confrim)
                    {
                        var canPurchase = progressManager.CanPurchase(_decorationDefinition.Price.Currency, _decorationDefinition.Price.Cost);
                        if (canPurchase)
                        {
                            progressManager.RemoveCurrency(_decorationDefinition.Price.Currency, _decorationDefinition.Price.Cost);

                            progressManager.SetDecorationUnlocked(ItemIndex, true);
                            // Buying a decoration also unlocks its colour at index 0.
                            progressManager.SetDecorationColourUnlocked(ItemIndex, 0, true);

                            LockedObject.SetActive(false);
                            OnItemClick();
                        }
                        else
                        {
                            ShowConvertDialog(_decorationDefinition.Price);
                        }
                    }
                }, immeditialyConfirm);
            }
        }

        private void ShowConvertDialog(Price price)
        {
            var pm = Singleton<ProgressManager>.Instance;
            var amount = pm.GetAmountCurrency(price.Currency);
            // This is the shortfall, the amount to convert. For example, a cost of 500 with 320
            // held gives needAmount 180.
            var needAmount = price.Cost - amount;

            var cl = Singleton<CurrencyLibrary>.Instance;
            var canBy = cl.CanByForCrystals(price.Currency);

            if (canBy)
            {
                var cost = pm.GetPriceInCrystals(price.Currency, needAmount);
                // When no crystal price comes back, or it exceeds the crystals held, the shop
                // message is shown instead.
                if (cost != null && cost <= pm.CrystalsAmount)
                {
                    _garageDialog.ShowConvertResourceDialog(
                        $"<color=#E3D770FF>{needAmount}</color> {cl.GetName(price.Currency)}", cost.ToString(), cl.GetIcon(PriceCurrency.Crystals),
                        () =>
                        {
                            pm.ConvertToCrystals(price.Currency, needAmount);
                            // Unlock(true) repeats the whole purchase with the confirmation flag
                            // set, checking funds again after the conversion.
                            Unlock(true);
                        });
                }
                else
                {
                    _garageDialog.ShowMessageDialog("NOT ENOUGH RESOURCES", "OPEN SHOP", () =>
                    {
                        _garageDialog.ShowShop();
                    });
                }
            }
            else
            {
                // A currency that cannot be bought with crystals goes straight to the shop
                // message.
                _garageDialog.ShowMessageDialog("NOT ENOUGH RESOURCES", "OPEN SHOP", () =>
                {
                    _garageDialog.ShowShop();
                });
            }
        }
    }
}
