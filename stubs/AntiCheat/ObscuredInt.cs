// Replacement for Anti-Cheat Toolkit's ObscuredInt: an int kept XOR a random per-value key, never plain in memory.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Encoded int. The two serialized fields alone decode it, so a JsonUtility round trip keeps the value.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = ObscuredKeys.NewIntKey();
            hiddenValue = value ^ currentCryptoKey;
        }

        private int Plain
        {
            get { return hiddenValue ^ currentCryptoKey; }
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Plain;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value.Plain + 1);
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return new ObscuredInt(value.Plain - 1);
        }

        public bool Equals(ObscuredInt other)
        {
            return Plain == other.Plain;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public override int GetHashCode()
        {
            return Plain.GetHashCode();
        }

        public override string ToString()
        {
            return Plain.ToString();
        }
    }

    /// <summary>
    /// Random keys for the obscured types.
    /// </summary>
    internal static class ObscuredKeys
    {
        private const string KeyChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        public static int NewIntKey()
        {
            return System.Random.Shared.Next(1, int.MaxValue);
        }

        public static string NewStringKey()
        {
            char[] key = new char[8];
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = KeyChars[System.Random.Shared.Next(KeyChars.Length)];
            }

            return new string(key);
        }
    }
}
