// Replacement for Anti-Cheat Toolkit's ObscuredFloat: a float whose bits are kept XOR a random per-value key.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // The two serialized fields alone decode it, so a JsonUtility round trip keeps the value.
    [Serializable]
    public struct ObscuredFloat
    {
        [SerializeField] private int currentCryptoKey;
        [SerializeField] private int hiddenValue;

        public static implicit operator ObscuredFloat(float value)
        {
            int key = ObscuredKeys.NewIntKey();
            return new ObscuredFloat { currentCryptoKey = key, hiddenValue = BitConverter.SingleToInt32Bits(value) ^ key };
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return BitConverter.Int32BitsToSingle(value.hiddenValue ^ value.currentCryptoKey);
        }
    }
}
