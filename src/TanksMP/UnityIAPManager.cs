/*
 * Forwards purchase and restore requests to the IAPManager on the object tagged "IapManager", and
 * only logs a warning when there is none. Purchased marks a bought or restored product as owned in
 * PlayerPrefs under an encrypted key, and tells each matching IAPProduct in the scene.
 */
using Assets.Scripts.IAP;
using UnityEngine;

namespace TanksMP
{
    /// <summary>
    /// Tank products (IAPProduct), sold by the IAPManager's store.
    /// </summary>
    public static class UnityIAPManager
    {
        public static void PurchaseProduct(string productId)
        {
            IAPManager store = GetStore();
            if (store != null)
            {
                store.PurchaseItem(productId);
            }
        }

        public static void RestoreTransactions()
        {
            IAPManager store = GetStore();
            if (store != null)
            {
                store.RestoreTransactions();
            }
        }

        /// <summary>
        /// A paid or restored product: writes the ownership key that IAPProduct.Awake reads.
        /// </summary>
        public static void Purchased(string productId)
        {
            // The value only flags ownership; saving at once keeps it even if the app stops.
            PlayerPrefs.SetString(Encryptor.Encrypt(productId), "1");
            PlayerPrefs.Save();
            // IAPProduct objects already loaded with that id update now.
            foreach (IAPProduct product in Object.FindObjectsOfType<IAPProduct>())
            {
                if (product.id == productId)
                {
                    product.Purchased();
                }
            }
        }

        private static IAPManager GetStore()
        {
            GameObject holder = GameObject.FindWithTag("IapManager");
            IAPManager store = holder != null ? holder.GetComponent<IAPManager>() : null;
            if (store == null)
            {
                Debug.LogWarning("No IAPManager tagged IapManager");
            }
            return store;
        }
    }
}
