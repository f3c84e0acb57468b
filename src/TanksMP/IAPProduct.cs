/*
 * Drives one tank entry in the shop. Awake looks for an encrypted PlayerPrefs key made from id to
 * mark the entry owned; if it is absent and the entry is not buyable, Awake swaps the buy button
 * for the select button. Start runs after every Awake and selects the entry whose value matches
 * the stored active tank, relying on Awake having already hidden the buy button. Selecting one
 * entry deselects the others under the same toggle group and stores its value, encrypted, as the
 * active tank.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace TanksMP
{
    public class IAPProduct : MonoBehaviour
    {
        public string id;
        public int value;

        public GameObject buyButton;
        public GameObject sold;

        public GameObject selectButton;
        public GameObject selected;
        public bool buyable = true;

        public ProductType type = ProductType.NonConsumable;

        void Awake ()
        {
            if (PlayerPrefs.HasKey(Encryptor.Encrypt(id)))
            {
                Purchased();
            }
            else if (!buyable)
            {
                buyButton.SetActive(false);
                selectButton.SetActive(true);
            }
        }

        void Start()
        {
            if (Encryptor.Decrypt(PlayerPrefs.GetString("TM_activeTank")) == value.ToString())
            {
                IsSelected(true);
            }
        }

        /// <summary>
        /// Entries that are not buyable ignore purchase requests; purchases go through
        /// UnityIAPManager, keyed by id.
        /// </summary>
        public void Purchase()
        {
            if (!buyable)
                return;
       
            UnityIAPManager.PurchaseProduct(id);
        }

        public void Purchased()
        {
            buyButton.SetActive(false);
            if (sold)
            {
                sold.SetActive(true);
            }
        }

        public void IsSelected(bool thisSelect)
        {
            // An entry whose buy button is still showing is not owned, so it can be neither
            // selected nor deselected.
            if (buyButton.activeInHierarchy)
                return;
            
            if (thisSelect)
            {
                Toggle tgl = selectButton.GetComponent<Toggle>();
                if (tgl.group)
                {
                    // The true argument includes inactive children, so inactive entries in the
                    // group are deselected too.
                    IAPProduct[] list = tgl.group.GetComponentsInChildren<IAPProduct>(true);
                    
                    for (int i = 0; i < list.Length; i++)
                    {
                        if (list[i].selectButton != null && list[i] != this)
                        {
                            list[i].IsSelected(false);
                        }
                    }
                }

                tgl.isOn = true;
                selectButton.SetActive(false);
                if (selected)
                {
                    selected.SetActive(true);
                }

                PlayerPrefs.SetString("TM_activeTank", Encryptor.Encrypt(value.ToString()));
            }
            else
            {
                if (selectButton)
                {
                    selectButton.SetActive(true);
                }
                if (selected)
                {
                    selected.SetActive(false);
                }
            }
        }
    }
}
