// Replacement for Anti-Cheat Toolkit's ObscuredString: a string whose chars are kept XOR a random key string.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Encoded string. The serialized key and char codes alone decode it, so a JsonUtility round trip keeps it.
    /// </summary>
    [Serializable]
    public class ObscuredString : IEquatable<ObscuredString>
    {
        [SerializeField] private string currentCryptoKey;
        [SerializeField] private int[] hiddenValue;

        private ObscuredString()
        {
        }

        private ObscuredString(string value)
        {
            currentCryptoKey = ObscuredKeys.NewStringKey();
            hiddenValue = new int[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                hiddenValue[i] = value[i] ^ currentCryptoKey[i % currentCryptoKey.Length];
            }
        }

        private string Plain
        {
            get
            {
                if (hiddenValue == null)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(currentCryptoKey))
                {
                    return new string(Array.ConvertAll(hiddenValue, c => (char)c));
                }

                char[] chars = new char[hiddenValue.Length];
                for (int i = 0; i < chars.Length; i++)
                {
                    chars[i] = (char)(hiddenValue[i] ^ currentCryptoKey[i % currentCryptoKey.Length]);
                }

                return new string(chars);
            }
        }

        /// <summary>
        /// Null stays null.
        /// </summary>
        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.Plain;
        }

        public bool Equals(ObscuredString other)
        {
            return other != null && Plain == other.Plain;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObscuredString);
        }

        public override int GetHashCode()
        {
            return Plain.GetHashCode();
        }

        public override string ToString()
        {
            return Plain;
        }
    }
}
