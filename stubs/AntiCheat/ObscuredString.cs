// Replacement for Anti-Cheat Toolkit's ObscuredString: a string whose chars are kept XOR a random key string.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // The serialized key and char codes alone decode it, so a JsonUtility round trip keeps it.
    [Serializable]
    public class ObscuredString
    {
        [SerializeField] private string currentCryptoKey;
        [SerializeField] private int[] hiddenValue;

        private ObscuredString()
        {
        }

        // Null stays null.
        public static implicit operator ObscuredString(string value)
        {
            if (value == null)
            {
                return null;
            }

            string key = ObscuredKeys.NewStringKey();
            return new ObscuredString { currentCryptoKey = key, hiddenValue = Xor(Array.ConvertAll(value.ToCharArray(), c => (int)c), key) };
        }

        public static implicit operator string(ObscuredString value)
        {
            if (value == null)
            {
                return null;
            }

            return value.hiddenValue == null ? string.Empty : new string(Array.ConvertAll(Xor(value.hiddenValue, value.currentCryptoKey), c => (char)c));
        }

        // A missing key leaves the codes plain.
        private static int[] Xor(int[] codes, string key)
        {
            int[] result = (int[])codes.Clone();
            for (int i = 0; i < result.Length && !string.IsNullOrEmpty(key); i++)
            {
                result[i] ^= key[i % key.Length];
            }

            return result;
        }
    }
}
