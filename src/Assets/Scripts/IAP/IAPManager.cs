using System;
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.UI;
using TanksMP;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.IAP
{
    /// <summary>
    /// The one store: real-money items, the scene's tank products and gold packs bought for crystals.
    /// Lives on the object tagged "IapManager".
    /// </summary>
    public class IAPManager : MonoBehaviour, IStoreListener
    {
        public List<IAPItemDefinition> IAPItems;
        public List<CurrencyItemDefinition> GoldItems;

        // searched in the scene when not set
        [SerializeField]
        protected MessageDialog MessageDialog;

        private IStoreController _controller;
        private IExtensionProvider _extensions;

        public bool Initialized { get; private set; }

        public List<IAPItem> AvailableItems { get; private set; } = new List<IAPItem>();

        public List<CurrencyItem> AvailableGoldItems { get; private set; } = new List<CurrencyItem>();

        // in Start, so the data file and the scene's IAPProducts are in place
        private void Start()
        {
            AvailableGoldItems.AddRange(GoldItems.ConvertAll(d => new CurrencyItem { Definition = d }));

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (IAPItemDefinition definition in IAPItems)
            {
                builder.AddProduct(definition.BaseID, ProductType.Consumable);
            }
            foreach (IAPProduct product in FindObjectsOfType<IAPProduct>())
            {
                builder.AddProduct(product.id, product.type);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _extensions = extensions;
            foreach (IAPItemDefinition definition in IAPItems)
            {
                // items the store cannot sell are not listed
                Product product = controller.products.WithID(definition.BaseID);
                if (product != null && product.availableToPurchase)
                {
                    AvailableItems.Add(new IAPItem { Definition = definition, InternalProduct = product });
                }
            }
            Initialized = true;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("Store initialization failed: " + error);
        }

        /// <summary>
        /// An IAPItem or a tank product; ProcessPurchase or OnPurchaseFailed answers.
        /// </summary>
        public void PurchaseItem(string id)
        {
            Product product = Initialized ? _controller.products.WithID(id) : null;
            if (product == null)
            {
                ShowMessage("PURCHASE FAILED");
                return;
            }
            _controller.InitiatePurchase(product);
        }

        /// <summary>
        /// Restored products come back through ProcessPurchase.
        /// </summary>
        public void RestoreTransactions()
        {
            if (!Initialized)
            {
                ShowMessage("STORE IS NOT AVAILABLE");
                return;
            }
            _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result => Debug.Log("Restore transactions: " + result));
        }

        /// <summary>
        /// Awards a shop item (the offer also marks the starter pack bought); any other id is a tank
        /// product.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            string id = args.purchasedProduct.definition.id;
            IAPItem item = AvailableItems.Find(i => i.ID == id);
            if (item == null)
            {
                UnityIAPManager.Purchased(id);
                return PurchaseProcessingResult.Complete;
            }

            item.Award();
            if (item.IsOffer())
            {
                Singleton<ProgressManager>.Instance.BuyStarterPack();
            }
            Singleton<ProgressManager>.Instance.SaveData();
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase failed: " + (product != null ? product.definition.id : "?") + ", " + failureReason);
            ShowMessage("PURCHASE FAILED");
        }

        /// <summary>
        /// Gold for crystals; notHaveCrystals runs when they do not suffice.
        /// </summary>
        public void BuyGold(string id, Action notHaveCrystals)
        {
            CurrencyItem item = AvailableGoldItems.Find(i => i.ID == id);
            if (item == null)
            {
                return;
            }
            if (item.CheckPrice())
            {
                item.Award();
                Singleton<ProgressManager>.Instance.SaveData();
            }
            else if (notHaveCrystals != null)
            {
                notHaveCrystals();
            }
        }

        private void ShowMessage(string text)
        {
            MessageDialog dialog = MessageDialog != null ? MessageDialog : FindObjectOfType<MessageDialog>();
            if (dialog != null)
            {
                dialog.Show(text);
            }
            else
            {
                Debug.Log(text);
            }
        }
    }
}
