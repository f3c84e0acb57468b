/*
 * Holds a player's saved progress as one serializable object: experience, level, currencies,
 * current selections, unlocks, boosters, energy, starter-pack state and local settings. Many
 * values use the anti-cheat library's obscured types. The constructor sizes the unlock arrays from
 * the tank library singleton and seeds boosters from the boosters library. If a library is
 * missing, an error is logged and those arrays stay null or the booster list stays empty, so both
 * singletons should exist before a new instance is built.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Data.GameSettings;
using Assets.Scripts.Framework;
using CodeStage.AntiCheat.ObscuredTypes;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class ProgressData : ISerializationCallbackReceiver
    {
        public ObscuredInt Experience;
        public ObscuredInt PlayerLevel;
        public int LastShowDialogForLevelUp;

        public ObscuredInt
            Gold;

  
        public ObscuredInt Crystals;
        public ObscuredInt SelectedTank;
        public ObscuredInt SelectedDecoration;
        public ObscuredInt SelectedTankColor;

        public TankData[] UnlockedTanks;
        public bool[] UnlockedTankColors;
        public DecorationData[] Decorations;

        public List<BoosterData> Boosters;


        public ObscuredString LogOutTime;
        public ObscuredInt Energy;
        public ObscuredFloat EnergyCurrentLeftTime;

        //Starter Pack Time
        public float StarterPackCurrentTime;
        public bool StarterPackBouth;

        public LocalGameSettingsData GameSettingsData;

        public bool TutorialComplete;
        public bool IsFirstRun;

        public ProgressData()
        {
            // New progress starts with the construction time as the logout time, written in the
            // current culture's default date format.
            LogOutTime = DateTime.Now.ToString();

            var tanksLibrary = Singleton<TanksLibrary>.Instance;
            if (tanksLibrary != null)
            {
                var size = tanksLibrary.GetNumberOfDefinitions();
                // One entry per tank definition, so the array length follows the library's count
                // at construction time.
                UnlockedTanks = new TankData[size];
                for (int i = 0; i < size; ++i)
                {
                    UnlockedTanks[i] = new TankData();
                }
                
                // Every colour starts locked, since a new bool array is all false.
                UnlockedTankColors = new bool[tanksLibrary.GetNumberOfColors()];

                var sizeDecorations = tanksLibrary.GetNumberOfDecorations();
                Decorations = new DecorationData[sizeDecorations];
                for (int i = 0; i < sizeDecorations; ++i)
                {
                    Decorations[i] = new DecorationData();
                }
            }
            else
            {
                Debug.LogError("No tank library. Failed to init unlocked tanks");
            }

            Boosters = new List<BoosterData>();
            var boosters = Singleton<BoostersLibrary>.Instance;
            if (boosters != null)
            {
                foreach (var booster in boosters.GetAllDefinitions())
                {
                    var count = 0;
                    // First aid starts with 10 charges and every other booster type with 20. For
                    // example, a library with first aid and one other booster gives counts of 10
                    // and 20.
                    if (booster.Reward.Type == WeaponType.FirstAid)
                    {
                        count = 10;
                    }
                    else
                    {
                        count = 20;
                    }
                    Boosters.Add(new BoosterData(booster.Reward.Type, count));
                }
            }
            else
            {
                Debug.LogError("No boosters library. Failed to init unlocked tanks");
            }

            GameSettingsData = new LocalGameSettingsData();
        }

        #region Implementation of ISerializationCallbackReceiver

        /// <summary>
        /// Both callbacks are empty, so the public fields are serialized and restored exactly as
        /// they are.
        /// </summary>
        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }

        #endregion
    }
}
