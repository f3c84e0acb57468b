/*
 * Holds one tank type's base stats, with numbers kept in ObscuredInt/ObscuredFloat, and derives
 * per-level values by combining them with the entry at the given index in Levels. Speed and bullet
 * speed ignore the level.
 */
using Assets.Scripts.Framework;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.Data
{
	[System.Serializable]
	public struct TankTypeDefinition
	{
		public TankType Type;
		public string Id;
		public string Name;
		public string Description;
		public ObscuredInt Health;
		public ObscuredInt Damage;
		public ObscuredFloat Speed;
		public ObscuredFloat SpeedBullet;
		public ObscuredFloat ShotDelay;
		public ObscuredFloat ShotDistance;
		public GameObject DisplayPrefab;
		public Price Price;
		public TankLevelDefinition[] Levels;


		/// <summary>
		/// The level is used directly as an index into Levels, so it must be within the array's
		/// bounds.
		/// </summary>
		public int GetHealthForLevel( int level )
		{
			return (int)Health + Levels[level].AdditionalHealth;
		}


		public int GetDamageForLevel( int level )
		{
			return (int)Damage + Levels[level].AdditionalDamage;
		}


		public float GetSpeedForLevel( int level )
		{
			return (float)Speed;
		}


		public float GetShotDelayForLevel( int level )
		{
			return (float)ShotDelay - Levels[level].ReduceShotDelay;
		}


		public float GetRateOfRireInMinute( int level )
		{
			float rateOfFire = 60f / ( (float)ShotDelay - Levels[level].ReduceShotDelay );
			return rateOfFire;
		}


		/// <summary>
		/// For example, with ShotDelay 2 and ReduceShotDelay 0.5, the rate goes from 30 to 40 shots
		/// per minute, so this returns 10.
		/// </summary>
		public float GetAdditionalRateOfRireInMinute( int level )
		{
			float delay1 = (float)ShotDelay;
			float delay2 = delay1 - Levels[level].ReduceShotDelay;

			float rate1 = 60 / delay1;

			float rate2 = 60 / delay2;

			return rate2 - rate1;
		}


		public float GetSpeedBullet( int level )
		{
			return (float)SpeedBullet;
		}
	}
}
