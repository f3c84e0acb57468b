/*
 * Shop dialog with crystals, gold, boosters and offers tabs. Show first fills the tab containers
 * from IAPManager and BoostersLibrary, then selects a tab. Category buttons and purchase failures
 * from rows route back through SelectCategory. CloseModal destroys the spawned rows, so the next
 * Show rebuilds them instead of adding duplicates.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.IAP;
using UnityEngine;

namespace Assets.Scripts.UI.Shop
{
	public class ShopDialog : ModalDialog
	{
		[SerializeField]
		protected ShopItem ItemCrystalsPrefab;

		[SerializeField]
		protected Transform ItemCrystalsParent;

		[SerializeField]
		protected ShopGoldItem ItemGoldPrefab;

		[SerializeField]
		protected Transform ItemGoldParent;

		[SerializeField]
		protected ShopBoosterItem ItemBoosterPrefab;

		[SerializeField]
		protected Transform ItemBoostersParent;

		[SerializeField]
		protected ShopCategoryButton SelectCrystalsButton;

		[SerializeField]
		protected ShopCategoryButton SelectGoldButton;

		[SerializeField]
		protected ShopCategoryButton SelectBoostersButton;

        [SerializeField]
        protected Transform CurrentBoostersParent;

		[SerializeField]
		protected CurrentBoostersShopItem CurrentBoosterAmountItemPrefab;

	    [SerializeField]
	    protected ShopCategoryButton SelectOffersButton;

        [SerializeField]
	    protected Transform CurrentOffersParent;

        [SerializeField]
	    protected ShopOfferItem StarterPackItem;

		private IAPManager _iapManager;

		private void Awake() {
			// The IAPManager is found by the "IapManager" tag, so a scene object must carry that
			// tag.
			_iapManager = GameObject.FindWithTag("IapManager").GetComponent<IAPManager>();
		}

		private void Start() {
			SelectCrystalsButton.ClickButton.onClick.AddListener(OnSelectCrystalsClick);
            SelectGoldButton.ClickButton.onClick.AddListener(OnSelectGoldClick);
            SelectBoostersButton.ClickButton.onClick.AddListener(OnSelectBoostersClick);
			SelectOffersButton.ClickButton.onClick.AddListener(OnSelectOffersClick);
		}

		private void OnSelectCrystalsClick()
		{
			SelectCategory(ShopCategory.Crystals);
		}

        private void OnSelectGoldClick() {
            SelectCategory(ShopCategory.Gold);
        }

        private void OnSelectBoostersClick() {
            SelectCategory(ShopCategory.Boosters);
        }

	    private void OnSelectOffersClick() {
	        SelectCategory(ShopCategory.Offers);
	    }

		public void Show(ShopCategory category = ShopCategory.Crystals) {
			base.Show();
			// Rows are rebuilt on every show, so content depends on the current state of
			// IAPManager.
			PopulateScreen();
			SelectCategory(category);
		}

		/// <summary>
		/// Exactly one tab button is highlighted. Each list container is active only for its own
		/// tab, so Boosters shows the booster shop and the owned-amount strip, while Offers shows
		/// only the offers container.
		/// </summary>
		public void SelectCategory(ShopCategory category) {
			ItemCrystalsParent.gameObject.SetActive(category == ShopCategory.Crystals);
            ItemGoldParent.gameObject.SetActive(category == ShopCategory.Gold);
            ItemBoostersParent.gameObject.SetActive(category == ShopCategory.Boosters);

            SelectBoostersButton.Select(category == ShopCategory.Boosters);
            SelectCrystalsButton.Select(category == ShopCategory.Crystals);
		    SelectOffersButton.Select(category == ShopCategory.Offers);
		    SelectGoldButton.Select(category == ShopCategory.Gold);

            CurrentBoostersParent.gameObject.SetActive(category == ShopCategory.Boosters);
		    CurrentOffersParent.gameObject.SetActive(category == ShopCategory.Offers);
        }

        public override void CloseModal()
        {
            // Destroy is deferred to the end of the frame, so children can be removed while
            // iterating the Transform.
            foreach (Transform child in ItemCrystalsParent)
                Destroy(child.gameObject);
            foreach (Transform child in ItemGoldParent)
                Destroy(child.gameObject);
			foreach (Transform child in ItemBoostersParent)
                Destroy(child.gameObject);
            foreach (Transform child in CurrentBoostersParent)
                Destroy(child.gameObject);

            base.CloseModal();
        }

		private void PopulateScreen() {
			var iapManager = GameObject.FindWithTag("IapManager").GetComponent<IAPManager>();
			// Without an initialized IAPManager nothing is spawned, and Show still selects a tab
			// that may be empty.
			if (iapManager == null || !iapManager.Initialized)
				return;

			if (ItemCrystalsPrefab != null && ItemCrystalsParent != null) {
				List<IAPItem> items = iapManager.AvailableItems;
				for (int i = 0; i < items.Count; i++) {
					IAPItem current = items[i];
				    // Offer items go to the single StarterPackItem rather than getting their own
				    // row.
				    if (current.IsOffer()) {
				        StarterPackItem.ShowItem(current, _iapManager);
				        continue;
				    }
				    var itemPrefab = Instantiate(ItemCrystalsPrefab);
					itemPrefab.ShowItem(current, _iapManager);
					// Passing false keeps the prefab's local layout values rather than its world
					// position.
					itemPrefab.transform.SetParent(ItemCrystalsParent, false);
				}
			}
            if (ItemGoldPrefab != null && ItemGoldParent != null)
            {
                List<CurrencyItem> items = iapManager.AvailableGoldItems;
                for (int i = 0; i < items.Count; i++)
                {
                    CurrencyItem current = items[i];
                    var itemPrefab = Instantiate(ItemGoldPrefab);
                    itemPrefab.ShowItem(current);
                    itemPrefab.transform.SetParent(ItemGoldParent, false);
                    // Gold rows send a shortage of crystals back to the crystals tab.
                    itemPrefab.NotHaveCrystalsAction += () => SelectCategory(ShopCategory.Crystals);
                }
            }
			if (ItemBoosterPrefab != null && ItemBoostersParent != null)
			{
			    var definitions = Singleton<BoostersLibrary>.Instance.GetAllDefinitions();
				// Each booster definition gets two rows: a buy row and an owned-amount row.
				foreach (var definition in definitions) {
					var itemPrefab = Instantiate(ItemBoosterPrefab);
					itemPrefab.Init(this, definition);
					itemPrefab.transform.SetParent(ItemBoostersParent, false);

					var itemAmountPrefab = Instantiate(CurrentBoosterAmountItemPrefab);
					itemAmountPrefab.Init(definition);
					itemAmountPrefab.transform.SetParent(CurrentBoostersParent, false);
				}
			}
		}
	}
}
