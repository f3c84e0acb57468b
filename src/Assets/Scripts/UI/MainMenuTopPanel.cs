/*
 * Keeps the main menu's top bar up to date: crystal and gold balances, the energy count and the
 * time to the next energy refill. Start wires the buttons to the shop categories, draws everything
 * once and subscribes to the ProgressManager currency events. Update refreshes the energy display
 * about once a second. OnDestroy removes the button listeners and the event handlers.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Utilities;
using Assets.Scripts.UI.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class MainMenuTopPanel : MonoBehaviour
	{
		public ShopDialog Shop;

		public Button AddGold;
		public Button AddCrystals;
		public Button ShopButton;

		public Button StarterPackButton;

		public Text CrystalAmount;
		public Text GoldAmount;
		public Text EnergyAmount;
		public Text EnergyTime;

		private ProgressManager _progressManager;
		private float _leftTime;

		void Start()
		{
			_progressManager = Singleton<ProgressManager>.Instance;

			AddGold.onClick.AddListener(OnAddGoldClick);
			AddCrystals.onClick.AddListener(OnAddCrystalsClick);

			// The general shop button opens the same Crystals category as the add-crystals button.
			ShopButton.onClick.AddListener(OnAddCrystalsClick);

			StarterPackButton.onClick.AddListener(OnStarterPackButtonClick);

			UpdateView();
			UpdateEnergy();

			_progressManager = Singleton<ProgressManager>.Instance;
			_progressManager.OnCrystalsChanged += OnCurrencyChanges;
			_progressManager.OnGoldChanged += OnCurrencyChanges;
		}

		/// <summary>
		/// The amount argument is ignored; both balances are read again from ProgressManager.
		/// </summary>
		void OnCurrencyChanges(int amount)
		{
			UpdateView();
		}

		void UpdateView()
		{
			CrystalAmount.text = _progressManager.CrystalsAmount.ToString();
			GoldAmount.text = _progressManager.GoldAmount.ToString();
		}

		void OnAddGoldClick()
		{
			Shop.Show(ShopCategory.Gold);
		}

		void OnAddCrystalsClick()
		{
			Shop.Show(ShopCategory.Crystals);
		}

		void OnStarterPackButtonClick()
		{
			Shop.Show(ShopCategory.Offers);
		}

		void Update()
		{
			// Time adds up until it reaches at least a second, and then the total is set back to
			// zero, not reduced by one second. For example, 1.02 s resets to 0, so the small
			// overshoot is lost on every tick.
			_leftTime += Time.deltaTime;

			if (_leftTime >= 1f)
			{
				_leftTime = 0f;
				UpdateEnergy();
			}
		}

		void UpdateEnergy()
		{
			EnergyAmount.text = _progressManager.GetEnergy() + "/" + _progressManager.MaxEnergy;
			// The countdown is hidden while energy is full, but its text is still updated.
			EnergyTime.gameObject.SetActive(!_progressManager.EnergyIsMax());
			EnergyTime.text = Helper.GetFormatTimeMSFromSeconds(_progressManager.GetEnergyLeftTime());
		}

		void OnDestroy()
		{
			AddCrystals.onClick.RemoveAllListeners();
			AddGold.onClick.RemoveAllListeners();
			ShopButton.onClick.RemoveAllListeners();
			StarterPackButton.onClick.RemoveAllListeners();

			// Removing the handlers stops the manager's events from calling into this destroyed
			// panel.
			_progressManager.OnCrystalsChanged -= OnCurrencyChanges;
			_progressManager.OnGoldChanged -= OnCurrencyChanges;
			_progressManager = null;
		}
	}
}
