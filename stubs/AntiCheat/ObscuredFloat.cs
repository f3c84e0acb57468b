// Replacement for Anti-Cheat Toolkit's ObscuredFloat: a float whose bits are kept XOR a random per-value key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Encoded float. The two serialized fields alone decode it, so a JsonUtility round trip keeps the value.
    /// </summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = ObscuredKeys.NewIntKey();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        private float Plain
        {
            get { return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey); }
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Plain;
        }

        public static ObscuredFloat operator ++(ObscuredFloat value)
        {
            return new ObscuredFloat(value.Plain + 1f);
        }

        public static ObscuredFloat operator --(ObscuredFloat value)
        {
            return new ObscuredFloat(value.Plain - 1f);
        }

        public bool Equals(ObscuredFloat other)
        {
            return Plain.Equals(other.Plain);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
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
}
