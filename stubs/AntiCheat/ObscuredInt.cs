// Replacement for Anti-Cheat Toolkit's ObscuredInt: an int kept XOR a random per-value key, never plain in memory.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // The two serialized fields alone decode it, so a JsonUtility round trip keeps the value.
    [Serializable]
    public struct ObscuredInt
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        public static implicit operator ObscuredInt(int value)
        {
            int key = ObscuredKeys.NewIntKey();
            return new ObscuredInt { currentCryptoKey = key, hiddenValue = value ^ key };
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.hiddenValue ^ value.currentCryptoKey;
        }
    }

    internal static class ObscuredKeys
    {
        private const string KeyChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public static int NewIntKey()
        {
            return System.Random.Shared.Next(1, int.MaxValue);
        }

        public static string NewStringKey()
        {
            return new string(System.Random.Shared.GetItems(KeyChars.ToCharArray(), 8));
        }
    }
}
