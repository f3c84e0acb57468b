/*
 * Modal dialog that refills energy either to full for a crystal price or by two units after a
 * finished rewarded ad. While active it redraws price, wait time and button state about once a
 * second from ProgressManager. Ad results come through the static UnityAdsManager.adResultEvent,
 * subscribed in Start and removed in OnDestroy.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.UI.Shop;
using Assets.Scripts.Utilities;
using TanksMP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Scripts.UI {
	public class RefillEnergyDialog : ModalDialog {
		public Text PriceText;
		public Text WaitTime;
		public GameObject PriceObject;
		public Text RefillButtonText;
		public MessageDialog MessageDialog;
		public Button RefillButton;
		public ShopDialog Shop;

	    /// <summary>
	    /// Crystal cost last read by UpdateView; RefillEnergy charges this cached value.
	    /// </summary>
	    private int _price;
		private ProgressManager _progressManager;
		private float _leftTime;

		private void Start() {
			_progressManager = Singleton<ProgressManager>.Instance;
		    UnityAdsManager.adResultEvent += HandleAdResult;
		}
    
		public override void Show() {
			base.Show();
			UpdateView();
		}

		private void UpdateView() {
            // Show can run before Start has set the field, so the manager is fetched here as well.
            if(_progressManager == null)
                _progressManager = Singleton<ProgressManager>.Instance;
            
			bool isFull = _progressManager.EnergyIsMax();
            PriceObject.SetActive(!isFull);
			RefillButtonText.text = isFull ? "FILLED" : "FULL REFILL";
			WaitTime.enabled = !isFull;
			RefillButton.interactable = !isFull;
			
			_price = _progressManager.GetPriceEnergy();
			
            WaitTime.text = "Wait time: " + _progressManager.GetEnergyLeftTime().GetFormatTimeMSFromSeconds();
			PriceText.text = _price.ToString();
		}

	    private void Update() {
            _leftTime += Time.deltaTime;
            // Frame times accumulate until a second has passed. The reset drops any overshoot, so
            // 0.4 s frames give 0.4, 0.8, 1.2, a redraw, then zero again.
            if (_leftTime >= 1) {
                _leftTime = 0;
                UpdateView();
            } 
	        
        }

        public void RefillEnergy() {
			// Checked again because the button state can be up to a second old.
			if(_progressManager.EnergyIsMax())
				return;
            
			bool purschase = _progressManager.CanPurchase(PriceCurrency.Crystals, _price);
			if(purschase) {
				_progressManager.RemoveCurrency(PriceCurrency.Crystals, _price);
				_progressManager.RefillEnergyToFull();
			    Analytics.AnalyticsManager.FullEnergy(_price);
				CloseModal();
			} else {
				// If there are too few crystals, the message's button opens the shop on its
				// crystals tab.
				MessageDialog.Show("NOT ENOUGH RESOURCES", () => {
					Shop.Show(ShopCategory.Crystals);
				}, "OPEN SHOP");
			}
		}

	    public void RefillFree() {
           
		    UnityAdsManager.ShowAd(true);
	    }

	    void HandleAdResult(ShowResult result) {
		    if (result == ShowResult.Finished) {
		        // Only a finished ad grants energy; other results add nothing.
		        _progressManager.AddEnergy(2);
			}
		}

	    void OnDestroy() {
		    UnityAdsManager.adResultEvent -= HandleAdResult;
		}
		
	}
}
