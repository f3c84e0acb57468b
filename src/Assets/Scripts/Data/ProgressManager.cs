/*
 * Keeps all player progress in one ProgressData object: currencies, energy, experience and level,
 * tanks, colours, decorations, boosters, starter pack and tutorial. Awake either loads the JSON
 * save or builds a new one with starting values. A loaded save is first extended to the libraries'
 * current sizes and then run forward to the present. Update advances energy regeneration, tank and
 * booster upgrades and the starter pack countdown each frame. Setters write the whole save at
 * once, and changes to gold, crystals, boosters, levels and the starter pack raise events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Framework;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// The player's progress, saved to PlayerPrefs on every change. Timers run with frame time and
    /// catch up on the time passed since the last save.
    /// </summary>
    public class ProgressManager : PersistentSingleton<ProgressManager>
    {
        /// <summary>
        /// The PlayerPrefs key of the whole JSON save. Changing it leaves existing saves unread, so
        /// every player would start anew.
        /// </summary>
        private const string SaveKey = "progress";
        /// <summary>
        /// Starting gold and crystals are given only to a new save; a loaded save keeps its own
        /// totals.
        /// </summary>
        private const int StartGold = 1000;
        private const int StartCrystals = 50;
        /// <summary>
        /// SetEnergy clamps energy to 0..10, and regeneration in Advance stops at this value.
        /// </summary>
        private const int EnergyMax = 10;
        /// <summary>
        /// This is also the timer value stored while energy is full, so the first unit spent takes
        /// a whole period to come back.
        /// </summary>
        private const float EnergyRegenTime = 300f;     // seconds per unit of energy
        private const int CrystalsPerEnergy = 2;        // per missing unit of a full refill
        /// <summary>
        /// One crystal buys each started 60 seconds of upgrade time that is left; see
        /// GetSpeedUpCost.
        /// </summary>
        private const float SpeedUpSecondsPerCrystal = 60f;
        /// <summary>
        /// 12 hours, i.e. 43200 seconds, counted down by Advance from the moment a new save is
        /// created.
        /// </summary>
        private const float StarterPackDuration = 12 * 60 * 60;

        // arguments: the new total or level
        public event Action<int> OnGoldChanged;
        public event Action<int> OnCrystalsChanged;
        /// <summary>
        /// Passes the booster type and its new amount; raised by SetBoosterAmount.
        /// </summary>
        public event Action<WeaponType, int> OnBoostersChanged;
        /// <summary>
        /// The level events pass only the new level, not which tank or booster changed. ChangeLevel
        /// picks the event by the item's runtime type.
        /// </summary>
        public event Action<int> OnChangeTankLevel;
        public event Action<int> OnChangeBoosterLevel;
        public event Action OnStarterPackBouth;

        /// <summary>
        /// Assigned in Awake. Most members read it without a null check, so they need Awake to have
        /// run.
        /// </summary>
        private ProgressData _data;
        /// <summary>
        /// Set at the end of LoadData, once a loaded or new save is complete.
        /// </summary>
        private bool _initialized;

        protected override void Awake()
        {
            base.Awake();
            // Loading in Awake makes progress ready before the Start methods of scripts in the
            // same scene read it.
            LoadData();
        }

        private void Update()
        {
            // Frame time drives the timers while the app runs; CatchUp adds the time spent away
            // instead.
            Advance(Time.deltaTime);
        }

        private void OnApplicationPause(bool paused)
        {
            // Pausing saves and stamps LogOutTime. Resuming runs the timers for the time since
            // that stamp.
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
            // Stamps LogOutTime so that the next launch can catch up from it.
            SaveData();
        }

        public bool IsInitialized()
        {
            return _initialized;
        }

        public void SaveData()
        {
            if (_data == null)
            {
                return;
            }

            // This is local time in the current culture's default format. CatchUp parses it back
            // with the current culture and skips the catch-up when parsing fails.
            _data.LogOutTime = DateTime.Now.ToString();
            // JsonUtility serialises the whole ProgressData on each call; there are no partial
            // writes.
            PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(_data));
            // Flushes PlayerPrefs to storage now instead of leaving the write to a normal quit.
            PlayerPrefs.Save();
        }

        // a new save needs the libraries awake first: ProgressData sizes its arrays from them
        private void LoadData()
        {
            // Built before anything is loaded. It holds the default arrays and boosters that
            // Complete copies into an older save, and it becomes the save itself when no usable
            // save exists.
            var fresh = new ProgressData();
            _data = null;
            // A missing key, unreadable JSON or a null result all leave _data null, which leads to
            // a new save.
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
                // Complete fills the gaps before CatchUp, because Advance walks the tank and
                // booster collections.
                Complete(fresh);
                // A loaded save is never treated as a first run, whatever value it stored.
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
                // Tank 0, tank colour 0, decoration 0 and that decoration's colour 0 are the
                // starting items. Each of these calls also saves.
                UnlockTank(0);
                UnlockTankColor(0);
                SetDecorationUnlocked(0, true);
                SetDecorationColourUnlocked(0, 0, true);
            }

            // The final save stores the complete, caught-up state with a fresh LogOutTime.
            _initialized = true;
            SaveData();
        }

        // extends a loaded save to the libraries' current sizes with the defaults of a new save
        private void Complete(ProgressData fresh)
        {
            // Arrays only grow: saved entries keep their indices, and new indices get the defaults
            // of a new save.
            _data.UnlockedTanks = Extend(_data.UnlockedTanks, fresh.UnlockedTanks);
            _data.UnlockedTankColors = Extend(_data.UnlockedTankColors, fresh.UnlockedTankColors);
            _data.Decorations = Extend(_data.Decorations, fresh.Decorations);

            if (_data.Boosters == null)
            {
                _data.Boosters = new List<BoosterData>();
            }

            // Booster types missing from the save are appended with fresh defaults. Types already
            // saved, including any duplicate entries, are left as they are.
            foreach (var booster in fresh.Boosters)
            {
                if (FindBooster(booster.Type) == null)
                {
                    _data.Boosters.Add(booster);
                }
            }

            // GameSettingsData is taken whole from the fresh save when absent; existing settings
            // are not merged.
            if (_data.GameSettingsData == null)
            {
                _data.GameSettingsData = fresh.GameSettingsData;
            }
        }

        /// <summary>
        /// Example: a saved length of 2 against a fresh length of 4 gives a copy of fresh whose
        /// first 2 entries are the saved ones and whose last 2 are defaults. A saved length of 5
        /// against 4 returns the saved array unchanged, keeping the extra entries. A null saved
        /// array is replaced by fresh.
        /// </summary>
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

        // runs the timers for the time since LogOutTime (written in the current culture's format)
        private void CatchUp()
        {
            DateTime logOutTime;
            // If parsing fails, for example on an empty stamp or one in another format, the
            // catch-up is skipped but the stamp below is still renewed.
            if (DateTime.TryParse(_data.LogOutTime, CultureInfo.CurrentCulture, DateTimeStyles.None, out logOutTime))
            {
                // A clock set back gives a negative span, which Advance ignores.
                Advance((float)(DateTime.Now - logOutTime).TotalSeconds);
            }

            // Renewing the stamp stops the same interval from being caught up twice if CatchUp
            // runs again before the next save.
            _data.LogOutTime = DateTime.Now.ToString();
        }

        private void Advance(float seconds)
        {
            // Zero or negative time, or no save yet, changes nothing.
            if (_data == null || seconds <= 0)
            {
                return;
            }

            if (_data.Energy < EnergyMax)
            {
                // Example with 7 energy and 100 s left. With 500 s passed, left goes to -400, then
                // 8 energy at -100, then 9 at 200, ending with 9 energy and 200 s left. With 750 s
                // passed, energy reaches 10 and the timer resets to 300.
                int energy = _data.Energy;
                float left = _data.EnergyCurrentLeftTime - seconds;
                // Several units can come back in one call, as after a long absence. The loop stops
                // at the maximum, so any surplus time is dropped.
                while (left <= 0 && energy < EnergyMax)
                {
                    energy++;
                    left += EnergyRegenTime;
                }

                _data.Energy = energy;
                _data.EnergyCurrentLeftTime = energy < EnergyMax ? left : EnergyRegenTime;
            }

            // Each tank's and each booster's running upgrade counts down by the same seconds;
            // RunUpgrade skips items that have no upgrade running.
            foreach (var tank in _data.UnlockedTanks ?? new TankData[0])
            {
                RunUpgrade(tank, seconds);
            }

            for (int i = 0; i < _data.Boosters.Count; i++)
            {
                RunUpgrade(_data.Boosters[i], seconds);
            }

            if (_data.StarterPackCurrentTime > 0)
            {
                // The starter pack countdown stops at 0 and is not restarted here.
                _data.StarterPackCurrentTime = Math.Max(0f, _data.StarterPackCurrentTime - seconds);
            }
        }

        public int GoldAmount
        {
            get { return _data.Gold; }
        }

        public int CrystalsAmount
        {
            get { return _data.Crystals; }
        }

        /// <summary>
        /// With save false the new total stays in memory until the next SaveData, which may come
        /// from any other change, a pause or a quit.
        /// </summary>
        public void AddGold(int amount, bool save)
        {
            // The field is passed by reference, so Add updates the stored total itself.
            Add(ref _data.Gold, amount, OnGoldChanged, save);
        }

        public void AddCrystals(int amount, bool save)
        {
            Add(ref _data.Crystals, amount, OnCrystalsChanged, save);
        }

        public void RemoveCrystals(int amount, bool save)
        {
            // Negates the amount without a balance check, so the total can drop below zero if the
            // caller did not check first.
            AddCrystals(-amount, save);
        }

        public void AddCurrency(PriceCurrency currency, int amount)
        {
            // Currencies other than these three are ignored. Gold and crystals save at once;
            // energy is clamped to 0..MaxEnergy and saved by SetEnergy.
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
            AddCurrency(currency, -amount);
        }

        public void RemoveCurrency(Price price)
        {
            RemoveCurrency(price.Currency, price.Cost);
        }

        public bool CanPurchase(PriceCurrency currency, int amount)
        {
            // Compares with the current balance only, so a zero or negative amount always passes.
            return GetAmountCurrency(currency) >= amount;
        }

        public bool CanPurchase(Price price)
        {
            return CanPurchase(price.Currency, price.Cost);
        }

        public bool CheckCurrency(PriceCurrency currency, int amount)
        {
            // Runs the same test as CanPurchase; buying a shortfall with crystals is not
            // considered.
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

            // Any other currency has a balance of 0, so only a zero or negative amount passes
            // CanPurchase for it.
            return 0;
        }

        /// <summary>
        /// Crystals that buy the amount at CurrencyLibrary's rate, rounded up; null when the currency
        /// can't be bought with crystals.
        /// </summary>
        public int? GetPriceInCrystals(PriceCurrency currency, int amount)
        {
            var library = Singleton<CurrencyLibrary>.Instance;
            // A missing library, a currency that can't be bought with crystals, or a rate of 0 or
            // less all give null.
            int rate = library != null && library.CanByForCrystals(currency) ? library.GetCrystalRate(currency) : 0;
            if (rate <= 0)
            {
                return null;
            }

            // Rounds up. Example: a rate of 100 and an amount of 250 give (250 + 99) / 100 = 3
            // crystals; an amount of 0 or less costs 0.
            return amount <= 0 ? 0 : (amount + rate - 1) / rate;
        }

        /// <summary>
        /// Buys the amount for GetPriceInCrystals crystals; nothing without a price or enough crystals.
        /// </summary>
        public void ConvertToCrystals(PriceCurrency currency, int amount)
        {
            int? price = GetPriceInCrystals(currency, amount);
            if (price.HasValue && price.Value <= CrystalsAmount)
            {
                // The crystals are removed without saving. The AddCurrency call that follows saves
                // for gold, crystals or energy, which writes both changes together.
                RemoveCrystals(price.Value, false);
                AddCurrency(currency, amount);
            }
        }

        private void Add(ref ObscuredInt total, int amount, Action<int> changed, bool save)
        {
            // The total is not bounded here. Listeners receive the new total before it is saved.
            total = total + amount;
            if (changed != null)
            {
                changed(total);
            }

            if (save)
            {
                SaveData();
            }
        }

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
            // Reads as 0 at full energy, even though the stored timer then holds a full period.
            return EnergyIsMax() ? 0f : (float)_data.EnergyCurrentLeftTime;
        }

        /// <summary>
        /// Crystals for a full refill.
        /// </summary>
        public int GetPriceEnergy()
        {
            // Example: 7 of 10 energy costs (10 - 7) * 2 = 6 crystals; full energy costs 0.
            return Math.Max(0, EnergyMax - GetEnergy()) * CrystalsPerEnergy;
        }

        public void RefillEnergyToFull()
        {
            SetEnergy(EnergyMax);
        }

        public void AddEnergy(int amount)
        {
            // Both AddEnergy and RemoveEnergy go through SetEnergy, so results outside
            // 0..MaxEnergy are clamped and the excess is lost.
            SetEnergy(GetEnergy() + amount);
        }

        public void RemoveEnergy(int amount)
        {
            SetEnergy(GetEnergy() - amount);
        }

        // within 0..MaxEnergy; reaching the maximum resets the regeneration timer
        private void SetEnergy(int energy)
        {
            _data.Energy = Math.Min(Math.Max(energy, 0), EnergyMax);
            // The test uses the requested value, so adding energy past the maximum also resets the
            // timer. Dropping below the maximum keeps the stored timer, which is a full period if
            // energy was full.
            if (energy >= EnergyMax)
            {
                _data.EnergyCurrentLeftTime = EnergyRegenTime;
            }

            SaveData();
        }

        public int GetPlayerLevel()
        {
            return _data.PlayerLevel;
        }

        public int GetExperience()
        {
            return _data.Experience;
        }

        /// <summary>
        /// True once a level is reached whose level-up dialog has not been shown.
        /// </summary>
        public bool PlayerLevelUpDialogIsDue()
        {
            // LastShowDialogForLevelUp lags PlayerLevel until SetPlayerLevelUpDIalogIsShowing
            // catches it up. Several levels gained at once therefore make a single dialog due.
            return _data.LastShowDialogForLevelUp < _data.PlayerLevel;
        }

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
            // Example: at level 0, with thresholds of 100 for level 1 and 250 for level 2, gaining
            // 300 raises the level twice in one call and grants both levels' rewards. The level
            // never passes LevelsCount - 1. Without a PlayerLibrary instance, only the experience
            // total grows.
            while (library != null && _data.PlayerLevel + 1 < library.LevelsCount
                   && _data.Experience >= library.GetExperienceForLevel(_data.PlayerLevel + 1))
            {
                _data.PlayerLevel = _data.PlayerLevel + 1;
                // Rewards come from the level just reached; a null list grants nothing.
                foreach (var reward in library.GetDefinition(_data.PlayerLevel).Rewrads ?? new List<PlayerLevelReward>())
                {
                    if (reward.Currency == PriceCurrency.Energy)
                    {
                        // An energy reward ignores its Amount and refills energy to MaxEnergy.
                        RefillEnergyToFull();
                    }
                    else
                    {
                        // Each AddCurrency call saves on its own; the save after the loop covers
                        // the experience change.
                        AddCurrency(reward.Currency, reward.Amount);
                    }
                }
            }

            SaveData();
        }

        public int SelectedTank
        {
            get { return _data.SelectedTank; }
            set
            {
                // Stored as given; nothing here checks that the tank is unlocked or in range.
                _data.SelectedTank = value;
                SaveData();
            }
        }

        public bool IsTankUnlocked(int index)
        {
            // Indices outside the saved tanks read as locked.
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
            // An unknown index gives 0, the same as a tank at its base level.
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
                // ChangeLevel also clears UpgradeTimeLeft, so a running upgrade ends without
                // adding a further level.
                ChangeLevel(tank, level);
            }
        }

        /// <summary>
        /// Finishes this tank's running upgrade now.
        /// </summary>
        public void LevelUpTank(int index)
        {
            // With finish set, RunUpgrade skips the countdown and raises the level by one. A tank
            // that is not upgrading, or an unknown index, is left alone.
            RunUpgrade(GetTank(index), 0, true);
        }

        /// <summary>
        /// True while any tank is upgrading: one tank upgrade runs at a time.
        /// </summary>
        public bool IsTankGrading()
        {
            // All tank entries are checked, so one running upgrade blocks StartUpgradeTank for
            // every tank.
            return _data.UnlockedTanks != null && Array.Exists(_data.UnlockedTanks, IsGrading);
        }

        public void StartUpgradeTank(int index, float seconds)
        {
            var tank = GetTank(index);
            // A request made while any tank is upgrading is dropped without notice, even for this
            // same tank.
            if (tank != null && !IsTankGrading())
            {
                StartUpgrade(tank, seconds);
            }
        }

        public float GetTankTimeLeft(int index)
        {
            return TimeLeft(GetTank(index));
        }

        public int GetCostTankSpeedUp(int index)
        {
            return GetSpeedUpCost(GetTank(index));
        }

        public void SetBoosterLevel(WeaponType type, int level)
        {
            // Creates a booster entry with an amount of 0 when none exists yet.
            ChangeLevel(GetOrAddBooster(type), level);
        }

        /// <summary>
        /// Finishes this booster's running upgrade now.
        /// </summary>
        public void BoosterLevelUp(WeaponType type)
        {
            RunUpgrade(FindBooster(type), 0, true);
        }

        public bool IsBoosterGrading(WeaponType type)
        {
            return IsGrading(FindBooster(type));
        }

        public void StartUpgradeBooster(WeaponType type, float seconds)
        {
            // Because GetOrAddBooster is used, an upgrade can start for a booster the player holds
            // none of.
            var booster = GetOrAddBooster(type);
            // Unlike tanks, only this booster's own upgrade blocks it, so different boosters can
            // upgrade at the same time.
            if (!IsGrading(booster))
            {
                StartUpgrade(booster, seconds);
            }
        }

        public float GetBoosterTimeLeft(WeaponType type)
        {
            return TimeLeft(FindBooster(type));
        }

        public int GetCostBoosterSpeedUp(WeaponType type)
        {
            return GetSpeedUpCost(FindBooster(type));
        }

        private TankData GetTank(int index)
        {
            var tanks = _data.UnlockedTanks;
            // Negative or out-of-range indices give null, and the callers here treat null as no
            // tank.
            return tanks != null && index >= 0 && index < tanks.Length ? tanks[index] : null;
        }

        private static bool IsGrading(UpgradeData item)
        {
            // An upgrade is running exactly while UpgradeTimeLeft is above 0; ChangeLevel sets it
            // to 0 when the upgrade ends.
            return item != null && item.UpgradeTimeLeft > 0;
        }

        private static float TimeLeft(UpgradeData item)
        {
            // Never negative, even after an overshoot in RunUpgrade.
            return item != null ? Math.Max(0f, item.UpgradeTimeLeft) : 0f;
        }

        // a started minute costs a whole crystal
        private static int GetSpeedUpCost(UpgradeData item)
        {
            // Example: 61 s left costs ceil(61 / 60) = 2 crystals, 60 s costs 1, and no time left
            // costs 0.
            return (int)Math.Ceiling(TimeLeft(item) / SpeedUpSecondsPerCrystal);
        }

        // no time (0 or less) gives the level at once
        private void StartUpgrade(UpgradeData item, float seconds)
        {
            if (seconds <= 0)
            {
                // Applies Level + 1 immediately, with the level event and a save, just as a
                // finished upgrade does.
                ChangeLevel(item, item.Level + 1);
                return;
            }

            // The level stays unchanged until RunUpgrade counts this value down to 0.
            item.UpgradeTimeLeft = seconds;
            SaveData();
        }

        // counts a running upgrade down (finish: ends it now); the level comes when it ends
        private void RunUpgrade(UpgradeData item, float seconds, bool finish = false)
        {
            // The condition short-circuits: with finish set the time is not decremented, and with
            // no upgrade running nothing is touched. Example: 10 s left and 25 s passed gives -15,
            // which raises the level once, and the extra 15 s are dropped. At most one level is
            // gained per call.
            if (IsGrading(item) && (finish || (item.UpgradeTimeLeft -= seconds) <= 0))
            {
                ChangeLevel(item, item.Level + 1);
            }
        }

        private void ChangeLevel(UpgradeData item, int level)
        {
            item.Level = level;
            item.UpgradeTimeLeft = 0;
            // Chosen by runtime type: TankData raises OnChangeTankLevel, and any other
            // UpgradeData, such as a booster, raises OnChangeBoosterLevel.
            var changed = item is TankData ? OnChangeTankLevel : OnChangeBoosterLevel;
            if (changed != null)
            {
                changed(level);
            }

            SaveData();
        }

        public int SelectedTankColor
        {
            get { return _data.SelectedTankColor; }
        }

        public void SetTankColor(int colorIndex)
        {
            // Stored without checking that the colour is unlocked or in range.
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
            // Out-of-range indices are ignored without saving.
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
                // Stored as given, with no unlock or range check.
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
            // Colours past the end of the list, as in older saves, read as locked.
            return decoration != null && decoration.UnlockedColors != null && colourIndex >= 0
                   && colourIndex < decoration.UnlockedColors.Count && decoration.UnlockedColors[colourIndex];
        }

        public void SetDecorationColourUnlocked(int decorationIndex, int colourIndex, bool unlocked)
        {
            var decoration = GetDecoration(decorationIndex);
            // Unknown decorations and negative colour indices are ignored.
            if (decoration == null || colourIndex < 0)
            {
                return;
            }

            if (decoration.UnlockedColors == null)
            {
                decoration.UnlockedColors = new List<bool>();
            }

            // Example: with a list of 1 and a colourIndex of 3, three false entries are added
            // (indices 1 to 3) before index 3 is set, so the colours in between stay locked.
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
            // An unknown index gives -1, the same as when no material is stored.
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
            // Negative or out-of-range indices give null; callers treat that as no decoration.
            return decorations != null && index >= 0 && index < decorations.Length ? decorations[index] : null;
        }

        public int GetAmountBooster(WeaponType type)
        {
            var booster = FindBooster(type);
            // A type without an entry holds 0.
            return booster != null ? booster.Amount : 0;
        }

        public void AddBooster(WeaponType type, int amount)
        {
            var booster = GetOrAddBooster(type);
            // Creates the entry if needed. The amount is not bounded, so a negative one can take
            // the count below 0.
            SetBoosterAmount(booster, booster.Amount + amount);
        }

        /// <summary>
        /// Takes one booster for use in battle; false when none is left.
        /// </summary>
        public bool UseBooster(WeaponType type)
        {
            var booster = FindBooster(type);
            // A missing entry or an empty stock is refused with no change, event or save.
            if (booster == null || booster.Amount <= 0)
            {
                return false;
            }

            // Raises OnBoostersChanged with the lowered count and saves.
            SetBoosterAmount(booster, booster.Amount - 1);
            return true;
        }

        public int GetBoosterLevel(WeaponType type)
        {
            var booster = FindBooster(type);
            return booster != null ? booster.Level : 0;
        }

        // the first entry of the type (a save may hold several)
        private BoosterData FindBooster(WeaponType type)
        {
            // List.Find returns the first entry of the type or null, so any later duplicates are
            // never read here.
            return _data.Boosters.Find(b => b.Type == type);
        }

        private BoosterData GetOrAddBooster(WeaponType type)
        {
            var booster = FindBooster(type);
            if (booster == null)
            {
                // A new entry starts with an amount of 0 and the default level of a new
                // BoosterData.
                booster = new BoosterData(type, 0);
                _data.Boosters.Add(booster);
            }

            return booster;
        }

        private void SetBoosterAmount(BoosterData booster, int amount)
        {
            booster.Amount = amount;
            // Listeners receive the type and the new amount before the save.
            if (OnBoostersChanged != null)
            {
                OnBoostersChanged(booster.Type, amount);
            }

            SaveData();
        }

        public float GetStarterPackTime()
        {
            // Clamped so that callers never see a negative time.
            return Math.Max(0f, _data.StarterPackCurrentTime);
        }

        public bool StarterPackIsBouth()
        {
            return _data.StarterPackBouth;
        }

        public void BuyStarterPack()
        {
            // Only sets the flag; the countdown keeps running, and StarterPackIsBouth reports the
            // purchase from then on.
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
            // Once set, nothing here clears it again.
            _data.TutorialComplete = true;
            SaveData();
        }
    }
}
