/*
 * Runs the garage screen where the player previews and saves a tank colour and decoration. Show
 * creates one GarageItem per library colour and per library decoration, opens on the decoration
 * category, and opens the decoration colour panel for the current decoration. Item clicks come
 * back through ChangeSelectedItem, which tracks the choice and reloads the colour panel when the
 * decoration changes. SaveChanges commits the choices to TankPreview and ProgressManager.
 * CloseModal destroys the items and resets the preview to the saved selection.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.UI.Shop;
using UnityEngine;
using UnityEngine.UI;
using Price = Assets.Scripts.Framework.Price;

namespace Assets.Scripts.UI.Garage
{
    public class GarageDialog : ModalDialog
    {
        [SerializeField]
        protected GarageItem ItemPrefab;
        [SerializeField]
        protected Transform ItemsParent;

        [SerializeField]
        protected Button DecorationsButton;
        [SerializeField]
        protected Image DecorationsButtonImage;
        [SerializeField]
        protected Button ColorsButton;
        [SerializeField]
        protected Image ColorsButtonImage;
        [SerializeField]
        protected ConfirmDialog ConfirmDialog;
        [SerializeField]
        protected MessageDialog MessageDialog;
        [SerializeField]
        protected MessageDialog ConvertResourceDialog;

        [SerializeField]
        protected ShopDialog ShopDialog;
        [SerializeField]
        protected DecorationColorPanel DecorationColorPanel;

        [SerializeField]
        protected Color TopPanleButtonActiveColor;
        [SerializeField]
        protected Color TopPanleButtonInactiveColor;

        [SerializeField]
        protected GameObject StarterPackButton;

        /// <summary>
        /// Created in PopulateScreen, so Show must run before CloseModal or ChangeSelectedItem,
        /// which both use it.
        /// </summary>
        private List<GarageItem> _items;

        /// <summary>
        /// The tank colour index; the decoration's own colour lives in
        /// DecorationColorPanel.CurrentColorIndex.
        /// </summary>
        public int CurrentColorIndex { get; set; }
        public int CurrentDecorationIndex { get; set; }

        void Start()
        {
            DecorationsButton.onClick.AddListener(OnDecorationClick);
            ColorsButton.onClick.AddListener(OnColorsClick);
        }

		public override void Show()
        {
            base.Show();

            PopulateScreen();
            SelectCategory(GarageCategory.Decoration);

            DecorationColorPanel.Show(CurrentDecorationIndex);
            
            // The starter pack button is hidden while the garage is open, and CloseModal shows it
            // again only if the pack has not been bought.
            StarterPackButton.SetActive(false);
		}

        /// <summary>
        /// The preview is reset to the selections stored in ProgressManager, so anything picked but
        /// not saved with SaveChanges is dropped.
        /// </summary>
        public override void CloseModal()
		{
			foreach (Transform child in ItemsParent)
            {
                Destroy(child.gameObject);
            }

            _items.Clear();

            TankPreview.Instance.SetTankColor(ProgressManager.Instance.SelectedTankColor, false);
            TankPreview.Instance.SetTankDecoration(ProgressManager.Instance.SelectedTankDecoration, false);

            DecorationColorPanel.CloseModal();

			if (ProgressManager.Instance.StarterPackIsBouth() == false)
				StarterPackButton.SetActive(true);

			base.CloseModal();
		}

        private void SetTopButtonColor(GarageCategory category)
        {
            DecorationsButtonImage.color = category == GarageCategory.Decoration ? TopPanleButtonActiveColor : TopPanleButtonInactiveColor;
            ColorsButtonImage.color = category == GarageCategory.Color ? TopPanleButtonActiveColor : TopPanleButtonInactiveColor;
        }

        private void OnDecorationClick()
        {
            SelectCategory(GarageCategory.Decoration);
        }

        private void OnColorsClick()
        {
            SelectCategory(GarageCategory.Color);
        }

        /// <summary>
        /// Colour items are added first, then decoration items, all into one list and one parent.
        /// Each item stores its category and index, so a colour and a decoration can share an
        /// index, and SelectCategory only shows the items of one category.
        /// </summary>
        void PopulateScreen()
        {
            CurrentColorIndex   = ProgressManager.Instance.SelectedTankColor;
            CurrentDecorationIndex = ProgressManager.Instance.SelectedTankDecoration;

            _items = new List<GarageItem>();

            TanksLibrary library = TanksLibrary.Instance;

            // The item whose index matches the saved selection starts out selected.
            for (int i = 0; i < library.GetNumberOfColors(); i++)
            {
                var new_item = Instantiate(ItemPrefab);
                new_item.transform.SetParent(ItemsParent, false);
                new_item.Init(this, GarageCategory.Color, i, i == CurrentColorIndex);
                _items.Add(new_item);
            }

            for (int i = 0; i < library.GetNumberOfDecorations(); i++)
            {
                var new_item = Instantiate(ItemPrefab);
                new_item.transform.SetParent(ItemsParent, false);
                new_item.Init(this, GarageCategory.Decoration, i, i == CurrentDecorationIndex);
                _items.Add(new_item);
            }
        }

        /// <summary>
        /// Only items of the given category are touched. The matching index becomes selected and
        /// every other item in that category is deselected.
        /// </summary>
        public void ChangeSelectedItem(GarageCategory category, int newSelectedItemIndex)
        {
            foreach (var garageItem in _items)
            {
                if (garageItem.Category == category)
                {
                    garageItem.SetSelected(garageItem.ItemIndex == newSelectedItemIndex);
                }
            }

            if (category == GarageCategory.Color)
                CurrentColorIndex = newSelectedItemIndex;

            else if (category == GarageCategory.Decoration)
            {
                CurrentDecorationIndex = newSelectedItemIndex;
                DecorationColorPanel.LoadColorsForDecoration(CurrentDecorationIndex);
            }
        }

        void SelectCategory(GarageCategory category)
        {
           
            foreach (var garageItem in _items)
            {
                garageItem.SetActive(category == garageItem.Category);
            }

            SetTopButtonColor(category);
        }

        /// <summary>
        /// immeditialyConfirm is passed on to ConfirmDialog.Show unchanged.
        /// </summary>
        public void ShowConfirmDialog(Price price, Action<bool> onConfrim, bool immeditialyConfirm = false)
        {
            ConfirmDialog.Show(price, onConfrim, "Unlock this item?", immeditialyConfirm);
        }

        public void ShowMessageDialog(string text, string buttonText, Action onClose = null)
        {
            MessageDialog.Show(text, onClose, buttonText);
        }

        public void ShowConvertResourceDialog(string text, string buttonText, Sprite icon, Action onClose)
        {
            ConvertResourceDialog.Show(text, onClose, buttonText, icon);
        }

        public void ShowShop()
        {
            ShopDialog.Show(ShopCategory.Crystals);
        }

        /// <summary>
        /// Both selections are sent to TankPreview with true, where CloseModal passes false. The
        /// decoration's colour from the colour panel is stored before the decoration is applied,
        /// and SaveData runs last, after all values are set.
        /// </summary>
        public void SaveChanges()
        {
            TankPreview.Instance.SetTankColor(CurrentColorIndex, true);

            ProgressManager.Instance
                .SetSelectedMaterialForDecoration(CurrentDecorationIndex, DecorationColorPanel.CurrentColorIndex);

            TankPreview.Instance.SetTankDecoration(CurrentDecorationIndex, true);
            ProgressManager.Instance.SaveData();
        }
        
        void OnDestroy()
        {
            DecorationsButton.onClick.RemoveAllListeners();
            ColorsButton.onClick.RemoveAllListeners();
        }
    }
}
