/*
 * Hides its own object on start and, when Restore is called, asks UnityIAPManager to restore
 * earlier purchases.
 */
using UnityEngine;

namespace TanksMP
{
    public class IAPProductRestore : MonoBehaviour
    {
        void Start()
        {
            gameObject.SetActive(false);
        }

        public void Restore ()
        {
            UnityIAPManager.RestoreTransactions();
        }
    }
}
