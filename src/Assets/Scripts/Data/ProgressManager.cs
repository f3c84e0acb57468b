using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Framework;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The player's progress: currencies, energy, tanks, colours, decorations, boosters, level, starter
    /// pack and tutorial. Loaded from PlayerPrefs at Awake and saved on every change; timers run with
    /// frame time and catch up on the time passed since the last save.
    /// </summary>
    public class ProgressManager : PersistentSingleton<ProgressManager>
    {
        private const string SaveKey = "progress";

        private const int StartGold = 1000;
        private const int StartCrystals = 50;
        private const int EnergyMax = 10;

        /// <summary>
        /// Seconds for one unit of energy to come back.
        /// </summary>
        private const float EnergyRegenTime = 300f;

        /// <summary>
        /// Crystals per missing unit of a full energy refill.
        /// </summary>
        private const int CrystalsPerEnergy = 2;

        /// <summary>
        /// Seconds of a running upgrade that one crystal skips; a started minute costs a whole crystal.
        /// </summary>
        private const float SpeedUpSecondsPerCrystal = 60f;

        private const float StarterPackDuration = 12 * 60 * 60;

        /// <summary>
        /// Argument: the new total.
        /// </summary>
        public event Action<int> OnGoldChanged;
        public event Action<int> OnCrystalsChanged;
        public event Action<WeaponType, int> OnBoostersChanged;

        /// <summary>
        /// Argument: the new level.
        /// </summary>
        public event Action<int> OnChangeTankLevel;
        public event Action<int> OnChangeBoosterLevel;
        public event Action OnStarterPackBouth;

        private ProgressData _data;
        private bool _initialized;

        protected override void Awake()
        {
            base.Awake();
            LoadData();
        }

        private void Update()
        {
            Advance(Time.deltaTime);
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                SaveData();
            }
            else
            {
                CatchUp();
            }
        }

        private void OnApplicationQuit()
        {
            SaveData();
        }

        public bool IsInitialized()
        {
            return _initialized;
        }

        /// <summary>
        /// Writes the progress, stamped with the current time, to PlayerPrefs.
        /// </summary>
        public void SaveData()
        {
            if (_data == null)
            {
                return;
            }

            _data.LogOutTime = DateTime.Now.ToString();
            PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(_data));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A new save needs the libraries awake first: ProgressData sizes its arrays from them.
        /// </summary>
        private void LoadData()
        {
            var fresh = new ProgressData();
            _data = null;
            if (PlayerPrefs.HasKey(SaveKey))
            {
                try
                {
                    _data = JsonUtility.FromJson<ProgressData>(PlayerPrefs.GetString(SaveKey));
                }
                catch (Exception e)
                {
                    Debug.LogError("Saved progress is unreadable, starting anew: " + e.Message);
                }
            }

            if (_data != null)
            {
                Complete(fresh);
                _data.IsFirstRun = false;
                CatchUp();
            }
            else
            {
                _data = fresh;
                _data.Gold = StartGold;
                _data.Crystals = StartCrystals;
                _data.Energy = EnergyMax;
                _data.EnergyCurrentLeftTime = EnergyRegenTime;
                _data.StarterPackCurrentTime = StarterPackDuration;
                _data.IsFirstRun = true;
                _data.SelectedTank = 0;
                UnlockTank(0);
                SetDecorationUnlocked(0, true);
                SetDecorationColourUnlocked(0, 0, true);
            }

            _initialized = true;
            SaveData();
        }

        /// <summary>
        /// Extends a loaded save to the libraries' current sizes with the defaults of a new save.
        /// </summary>
        private void Complete(ProgressData fresh)
        {
            _data.UnlockedTanks = Extend(_data.UnlockedTanks, fresh.UnlockedTanks);
            _data.UnlockedTankColors = Extend(_data.UnlockedTankColors, fresh.UnlockedTankColors);
            _data.Decorations = Extend(_data.Decorations, fresh.Decorations);

            if (_data.Boosters == null)
            {
                _data.Boosters = new List<BoosterData>();
            }

            foreach (var booster in fresh.Boosters)
            {
                if (FindBooster(booster.Type) == null)
                {
                    _data.Boosters.Add(booster);
                }
            }

            if (_data.GameSettingsData == null)
            {
                _data.GameSettingsData = fresh.GameSettingsData;
            }
        }

        private static T[] Extend<T>(T[] saved, T[] fresh)
        {
            if (saved == null)
            {
                return fresh;
            }

            if (fresh == null || saved.Length >= fresh.Length)
            {
                return saved;
            }

            var result = (T[])fresh.Clone();
            Array.Copy(saved, result, saved.Length);
            return result;
        }

        /// <summary>
        /// Runs the timers for the time since LogOutTime (written in the current culture's format).
        /// </summary>
        private void CatchUp()
        {
            DateTime logOutTime;
            if (DateTime.TryParse(_data.LogOutTime, CultureInfo.CurrentCulture, DateTimeStyles.None, out logOutTime))
            {
                Advance((float)(DateTime.Now - logOutTime).TotalSeconds);
            }

            _data.LogOutTime = DateTime.Now.ToString();
        }

        /// <summary>
        /// Energy regeneration, upgrade timers and the starter pack countdown.
        /// </summary>
        private void Advance(float seconds)
        {
            if (_data == null || seconds <= 0)
            {
                return;
            }

            if (_data.Energy < EnergyMax)
            {
                int energy = _data.Energy;
                float left = _data.EnergyCurrentLeftTime - seconds;
                while (left <= 0 && energy < EnergyMax)
                {
                    energy++;
                    left += EnergyRegenTime;
                }

                _data.Energy = energy;
                _data.EnergyCurrentLeftTime = energy < EnergyMax ? left : EnergyRegenTime;
            }

            if (_data.UnlockedTanks != null)
            {
                foreach (var tank in _data.UnlockedTanks)
                {
                    if (tank.UpgradeTimeLeft > 0)
                    {
                        tank.UpgradeTimeLeft -= seconds;
                        if (tank.UpgradeTimeLeft <= 0)
                        {
                            ChangeTankLevel(tank, tank.Level + 1);
                        }
                    }
                }
            }

            for (int i = 0; i < _data.Boosters.Count; i++)
            {
                var booster = _data.Boosters[i];
                if (booster.UpgradeTimeLeft > 0)
                {
                    booster.UpgradeTimeLeft -= seconds;
                    if (booster.UpgradeTimeLeft <= 0)
                    {
                        ChangeBoosterLevel(booster, booster.Level + 1);
                    }
                }
            }

            if (_data.StarterPackCurrentTime > 0)
            {
                _data.StarterPackCurrentTime = Math.Max(0f, _data.StarterPackCurrentTime - seconds);
            }
        }

        #region Currency

        public int GoldAmount
        {
            get { return _data.Gold; }
        }

        public int CrystalsAmount
        {
            get { return _data.Crystals; }
        }

        /// <summary>
        /// save: write the progress at once.
        /// </summary>
        public void AddGold(int amount, bool save)
        {
            _data.Gold = _data.Gold + amount;
            if (OnGoldChanged != null)
            {
                OnGoldChanged(_data.Gold);
            }

            if (save)
            {
                SaveData();
            }
        }

        public void AddCrystals(int amount, bool save)
        {
            _data.Crystals = _data.Crystals + amount;
            if (OnCrystalsChanged != null)
            {
                OnCrystalsChanged(_data.Crystals);
            }

            if (save)
            {
                SaveData();
            }
        }

        /// <summary>
        /// No balance check: the caller checks first.
        /// </summary>
        public void RemoveCrystals(int amount, bool save)
        {
            AddCrystals(-amount, save);
        }

        public void AddCurrency(PriceCurrency currency, int amount)
        {
            switch (currency)
            {
                case PriceCurrency.Gold:
                    AddGold(amount, true);
                    break;
                case PriceCurrency.Crystals:
                    AddCrystals(amount, true);
                    break;
                case PriceCurrency.Energy:
                    AddEnergy(amount);
                    break;
            }
        }

        /// <summary>
        /// No balance check: callers test CanPurchase first.
        /// </summary>
        public void RemoveCurrency(PriceCurrency currency, int amount)
        {
            if (currency == PriceCurrency.Energy)
            {
                RemoveEnergy(amount);
            }
            else
            {
                AddCurrency(currency, -amount);
            }
        }

        public void RemoveCurrency(Price price)
        {
            RemoveCurrency(price.Currency, price.Cost);
        }

        public bool CanPurchase(PriceCurrency currency, int amount)
        {
            return GetAmountCurrency(currency) >= amount;
        }

        public bool CanPurchase(Price price)
        {
            return CanPurchase(price.Currency, price.Cost);
        }

        public bool CheckCurrency(PriceCurrency currency, int amount)
        {
            return CanPurchase(currency, amount);
        }

        public int GetAmountCurrency(PriceCurrency currency)
        {
            switch (currency)
            {
                case PriceCurrency.Gold:
                    return GoldAmount;
                case PriceCurrency.Crystals:
                    return CrystalsAmount;
                case PriceCurrency.Energy:
                    return GetEnergy();
            }

            return 0;
        }

        /// <summary>
        /// Crystals that buy the amount at CurrencyLibrary's rate, rounded up; null when the currency
        /// can't be bought with crystals.
        /// </summary>
        public int? GetPriceInCrystals(PriceCurrency currency, int amount)
        {
            var library = Singleton<CurrencyLibrary>.Instance;
            if (library == null || !library.CanByForCrystals(currency))
            {
                return null;
            }

            int rate = library.GetCrystalRate(currency);
            if (rate <= 0)
            {
                return null;
            }

            return amount <= 0 ? 0 : (amount + rate - 1) / rate;
        }

        /// <summary>
        /// Spends GetPriceInCrystals(currency, amount) crystals and adds the amount; does nothing when
        /// there is no price or too few crystals.
        /// </summary>
        public void ConvertToCrystals(PriceCurrency currency, int amount)
        {
            int? price = GetPriceInCrystals(currency, amount);
            if (!price.HasValue || price.Value > CrystalsAmount)
            {
                return;
            }

            RemoveCrystals(price.Value, false);
            AddCurrency(currency, amount);
        }

        #endregion

        #region Energy

        public int MaxEnergy
        {
            get { return EnergyMax; }
        }

        public int GetEnergy()
        {
            return _data.Energy;
        }

        public bool EnergyIsMax()
        {
            return _data.Energy >= EnergyMax;
        }

        /// <summary>
        /// Seconds until the next unit comes back; 0 at maximum.
        /// </summary>
        public float GetEnergyLeftTime()
        {
            return EnergyIsMax() ? 0f : (float)_data.EnergyCurrentLeftTime;
        }

        /// <summary>
        /// Crystals for a full refill.
        /// </summary>
        public int GetPriceEnergy()
        {
            return Math.Max(0, EnergyMax - GetEnergy()) * CrystalsPerEnergy;
        }

        public void RefillEnergyToFull()
        {
            SetEnergy(EnergyMax);
        }

        /// <summary>
        /// Energy never goes above MaxEnergy.
        /// </summary>
        public void AddEnergy(int amount)
        {
            SetEnergy(GetEnergy() + amount);
        }

        public void RemoveEnergy(int amount)
        {
            SetEnergy(GetEnergy() - amount);
        }

        private void SetEnergy(int energy)
        {
            _data.Energy = Math.Min(Math.Max(energy, 0), EnergyMax);
            if (energy >= EnergyMax)
            {
                _data.EnergyCurrentLeftTime = EnergyRegenTime;
            }

            SaveData();
        }

        #endregion

        #region Player level

        public int GetPlayerLevel()
        {
            return _data.PlayerLevel;
        }

        public int GetExperience()
        {
            return _data.Experience;
        }

        /// <summary>
        /// True once the player has reached a level whose level-up dialog has not been shown.
        /// </summary>
        public bool PlayerLevelUpDialogIsDue()
        {
            return _data.LastShowDialogForLevelUp < _data.PlayerLevel;
        }

        /// <summary>
        /// Records that the level-up dialog has been shown for the current level.
        /// </summary>
        public void SetPlayerLevelUpDIalogIsShowing()
        {
            _data.LastShowDialogForLevelUp = _data.PlayerLevel;
            SaveData();
        }

        /// <summary>
        /// Raises the level while the total reaches the next threshold of PlayerLibrary, granting each
        /// level's rewards (an energy reward refills energy).
        /// </summary>
        public void AddExperience(int amount)
        {
            _data.Experience = _data.Experience + amount;

            var library = PlayerLibrary.Instance;
            while (library != null && _data.PlayerLevel + 1 < library.LevelsCount
                   && _data.Experience >= library.GetExperienceForLevel(_data.PlayerLevel + 1))
            {
                _data.PlayerLevel = _data.PlayerLevel + 1;

                var rewards = library.GetDefinition(_data.PlayerLevel).Rewrads;
                if (rewards == null)
                {
                    continue;
                }

                foreach (var reward in rewards)
                {
                    if (reward.Currency == PriceCurrency.Energy)
                    {
                        RefillEnergyToFull();
                    }
                    else
                    {
                        AddCurrency(reward.Currency, reward.Amount);
                    }
                }
            }

            SaveData();
        }

        #endregion

        #region Tanks

        public int SelectedTank
        {
            get { return _data.SelectedTank; }
            set
            {
                _data.SelectedTank = value;
                SaveData();
            }
        }

        public bool IsTankUnlocked(int index)
        {
            var tank = GetTank(index);
            return tank != null && tank.Unlocked;
        }

        public void UnlockTank(int index)
        {
            var tank = GetTank(index);
            if (tank != null)
            {
                tank.Unlocked = true;
                SaveData();
            }
        }

        public int GetTankLevel(int index)
        {
            var tank = GetTank(index);
            return tank != null ? tank.Level : 0;
        }

        /// <summary>
        /// Sets the level at once, ending any upgrade of this tank.
        /// </summary>
        public void SetTankLevel(int index, int level)
        {
            var tank = GetTank(index);
            if (tank != null)
            {
                ChangeTankLevel(tank, level);
            }
        }

        /// <summary>
        /// Finishes this tank's running upgrade now.
        /// </summary>
        public void LevelUpTank(int index)
        {
            var tank = GetTank(index);
            if (tank != null && tank.UpgradeTimeLeft > 0)
            {
                ChangeTankLevel(tank, tank.Level + 1);
            }
        }

        /// <summary>
        /// True while any tank is upgrading: one tank upgrade runs at a time.
        /// </summary>
        public bool IsTankGrading()
        {
            if (_data.UnlockedTanks != null)
            {
                foreach (var tank in _data.UnlockedTanks)
                {
                    if (tank.UpgradeTimeLeft > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// After the given seconds the tank gains a level; ignored while another upgrade runs.
        /// </summary>
        public void StartUpgradeTank(int index, float seconds)
        {
            var tank = GetTank(index);
            if (tank == null || IsTankGrading())
            {
                return;
            }

            if (seconds <= 0)
            {
                ChangeTankLevel(tank, tank.Level + 1);
                return;
            }

            tank.UpgradeTimeLeft = seconds;
            SaveData();
        }

        public float GetTankTimeLeft(int index)
        {
            var tank = GetTank(index);
            return tank != null ? Math.Max(0f, tank.UpgradeTimeLeft) : 0f;
        }

        /// <summary>
        /// Crystals to finish this tank's upgrade now.
        /// </summary>
        public int GetCostTankSpeedUp(int index)
        {
            return GetSpeedUpCost(GetTankTimeLeft(index));
        }

        private TankData GetTank(int index)
        {
            var tanks = _data.UnlockedTanks;
            return tanks != null && index >= 0 && index < tanks.Length ? tanks[index] : null;
        }

        private void ChangeTankLevel(TankData tank, int level)
        {
            tank.Level = level;
            tank.UpgradeTimeLeft = 0;
            if (OnChangeTankLevel != null)
            {
                OnChangeTankLevel(level);
            }

            SaveData();
        }

        private static int GetSpeedUpCost(float secondsLeft)
        {
            return (int)Math.Ceiling(secondsLeft / SpeedUpSecondsPerCrystal);
        }

        #endregion

        #region Colours and decorations

        public int SelectedTankColor
        {
            get { return _data.SelectedTankColor; }
        }

        public void SetTankColor(int colorIndex)
        {
            _data.SelectedTankColor = colorIndex;
            SaveData();
        }

        public bool IsTankColorUnlocked(int colorIndex)
        {
            var colors = _data.UnlockedTankColors;
            return colors != null && colorIndex >= 0 && colorIndex < colors.Length && colors[colorIndex];
        }

        public void UnlockTankColor(int colorIndex)
        {
            var colors = _data.UnlockedTankColors;
            if (colors != null && colorIndex >= 0 && colorIndex < colors.Length)
            {
                colors[colorIndex] = true;
                SaveData();
            }
        }

        public int SelectedTankDecoration
        {
            get { return _data.SelectedDecoration; }
            set
            {
                _data.SelectedDecoration = value;
                SaveData();
            }
        }

        public bool IsDecorationUnlocked(int decorationIndex)
        {
            var decoration = GetDecoration(decorationIndex);
            return decoration != null && decoration.Unlocked;
        }

        public void SetDecorationUnlocked(int decorationIndex, bool unlocked)
        {
            var decoration = GetDecoration(decorationIndex);
            if (decoration != null)
            {
                decoration.Unlocked = unlocked;
                SaveData();
            }
        }

        public bool IsColourUnlockedForDecoration(int decorationIndex, int colourIndex)
        {
            var decoration = GetDecoration(decorationIndex);
            return decoration != null && decoration.UnlockedColors != null && colourIndex >= 0
                   && colourIndex < decoration.UnlockedColors.Count && decoration.UnlockedColors[colourIndex];
        }

        public void SetDecorationColourUnlocked(int decorationIndex, int colourIndex, bool unlocked)
        {
            var decoration = GetDecoration(decorationIndex);
            if (decoration == null || colourIndex < 0)
            {
                return;
            }

            if (decoration.UnlockedColors == null)
            {
                decoration.UnlockedColors = new List<bool>();
            }

            while (decoration.UnlockedColors.Count <= colourIndex)
            {
                decoration.UnlockedColors.Add(false);
            }

            decoration.UnlockedColors[colourIndex] = unlocked;
            SaveData();
        }

        /// <summary>
        /// Negative when none is stored.
        /// </summary>
        public int GetSelectedMaterialForDecoration(int decorationIndex)
        {
            var decoration = GetDecoration(decorationIndex);
            return decoration != null ? decoration.SelectedMaterial : -1;
        }

        public void SetSelectedMaterialForDecoration(int decorationIndex, int materialIndex)
        {
            var decoration = GetDecoration(decorationIndex);
            if (decoration != null)
            {
                decoration.SelectedMaterial = materialIndex;
                SaveData();
            }
        }

        private DecorationData GetDecoration(int index)
        {
            var decorations = _data.Decorations;
            return decorations != null && index >= 0 && index < decorations.Length ? decorations[index] : null;
        }

        #endregion

        #region Boosters

        public int GetAmountBooster(WeaponType type)
        {
            var booster = FindBooster(type);
            return booster != null ? booster.Amount : 0;
        }

        /// <summary>
        /// Fires OnBoostersChanged with the new total.
        /// </summary>
        public void AddBooster(WeaponType type, int amount)
        {
            var booster = GetOrAddBooster(type);
            SetBoosterAmount(booster, booster.Amount + amount);
        }

        /// <summary>
        /// Takes one booster for use in battle; false when none is left.
        /// </summary>
        public bool UseBooster(WeaponType type)
        {
            var booster = FindBooster(type);
            if (booster == null || booster.Amount <= 0)
            {
                return false;
            }

            SetBoosterAmount(booster, booster.Amount - 1);
            return true;
        }

        public int GetBoosterLevel(WeaponType type)
        {
            var booster = FindBooster(type);
            return booster != null ? booster.Level : 0;
        }

        /// <summary>
        /// Sets the level at once, ending any upgrade of this booster.
        /// </summary>
        public void SetBoosterLevel(WeaponType type, int level)
        {
            ChangeBoosterLevel(GetOrAddBooster(type), level);
        }

        /// <summary>
        /// Finishes this booster's running upgrade now.
        /// </summary>
        public void BoosterLevelUp(WeaponType type)
        {
            var booster = FindBooster(type);
            if (booster != null && booster.UpgradeTimeLeft > 0)
            {
                ChangeBoosterLevel(booster, booster.Level + 1);
            }
        }

        public bool IsBoosterGrading(WeaponType type)
        {
            var booster = FindBooster(type);
            return booster != null && booster.UpgradeTimeLeft > 0;
        }

        /// <summary>
        /// After the given seconds the booster gains a level; ignored while its upgrade runs.
        /// </summary>
        public void StartUpgradeBooster(WeaponType type, float seconds)
        {
            var booster = GetOrAddBooster(type);
            if (booster.UpgradeTimeLeft > 0)
            {
                return;
            }

            if (seconds <= 0)
            {
                ChangeBoosterLevel(booster, booster.Level + 1);
                return;
            }

            booster.UpgradeTimeLeft = seconds;
            SaveData();
        }

        public float GetBoosterTimeLeft(WeaponType type)
        {
            var booster = FindBooster(type);
            return booster != null ? Math.Max(0f, booster.UpgradeTimeLeft) : 0f;
        }

        /// <summary>
        /// Crystals to finish this booster's upgrade now.
        /// </summary>
        public int GetCostBoosterSpeedUp(WeaponType type)
        {
            return GetSpeedUpCost(GetBoosterTimeLeft(type));
        }

        /// <summary>
        /// The first entry of the type (a save may hold several).
        /// </summary>
        private BoosterData FindBooster(WeaponType type)
        {
            return _data.Boosters.Find(b => b.Type == type);
        }

        private BoosterData GetOrAddBooster(WeaponType type)
        {
            var booster = FindBooster(type);
            if (booster == null)
            {
                booster = new BoosterData(type, 0);
                _data.Boosters.Add(booster);
            }

            return booster;
        }

        private void SetBoosterAmount(BoosterData booster, int amount)
        {
            booster.Amount = amount;
            if (OnBoostersChanged != null)
            {
                OnBoostersChanged(booster.Type, amount);
            }

            SaveData();
        }

        private void ChangeBoosterLevel(BoosterData booster, int level)
        {
            booster.Level = level;
            booster.UpgradeTimeLeft = 0;
            if (OnChangeBoosterLevel != null)
            {
                OnChangeBoosterLevel(level);
            }

            SaveData();
        }

        #endregion

        #region Starter pack and tutorial

        /// <summary>
        /// Seconds left of the starter pack offer.
        /// </summary>
        public float GetStarterPackTime()
        {
            return Math.Max(0f, _data.StarterPackCurrentTime);
        }

        public bool StarterPackIsBouth()
        {
            return _data.StarterPackBouth;
        }

        public void BuyStarterPack()
        {
            _data.StarterPackBouth = true;
            if (OnStarterPackBouth != null)
            {
                OnStarterPackBouth();
            }

            SaveData();
        }

        public bool TutorialIsComplete()
        {
            return _data.TutorialComplete;
        }

        public void CompleteTutorial()
        {
            _data.TutorialComplete = true;
            SaveData();
        }

        #endregion
    }
}
