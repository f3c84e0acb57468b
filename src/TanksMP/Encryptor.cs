using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TanksMP
{
    /// <summary>
    /// The static methods use the last instance to run Awake. Calling them before any Encryptor has
    /// woken throws NullReferenceException.
    /// </summary>
    public class Encryptor : MonoBehaviour
    {
        private static Encryptor instance;

        public bool encrypt; // Encrypt toggle
        /// <summary>
        /// DES takes an 8-byte key, so the UTF-8 bytes of this string must number exactly 8 or
        /// setting Key throws.
        /// </summary>
        public string secret = "abcd1234"; // Secret key used for encrypting

        private void Awake()
        {
            instance = this;
        }

        public static Encryptor GetInstance()
        {
            return instance;
        }

        // We use DES encryption plus deviceUniqueIdentifier to encrypt the data we collect in the database to make the hackers job harder
        public static string Encrypt(string toEncrypt)
        {
            // With encrypt off, data is stored as plain text. Flipping the toggle later hands
            // Decrypt input in the other form.
            if (!instance.encrypt) // Encrypt disabled
            {
                return toEncrypt; // Return unencrypted
            }

            // Appending the device identifier means ciphertext only decrypts to the same text on
            // this device. Decrypt strips it again.
            toEncrypt += SystemInfo.deviceUniqueIdentifier; // Make the encryption unique for the device

            byte[] key = UTF8Encoding.UTF8.GetBytes(instance.secret);
            byte[] data = UTF8Encoding.UTF8.GetBytes(toEncrypt);
            byte[] result = null;

            DESCryptoServiceProvider crypt = new DESCryptoServiceProvider();
            crypt.Key = key;
            // Mode and padding must match the settings in Decrypt.
            crypt.Mode = CipherMode.ECB;
            crypt.Padding = PaddingMode.PKCS7;
            ICryptoTransform ct = crypt.CreateEncryptor();
            result = ct.TransformFinalBlock(data, 0, data.Length);
            return Convert.ToBase64String(result, 0, result.Length);
        }

        // DES decrypt 
        public static string Decrypt(string toDecrypt)
        {
            if (!instance.encrypt) // Encrypt disabled
            {
                return toDecrypt; // Return unencrypted
            }

            byte[] key = UTF8Encoding.UTF8.GetBytes(instance.secret);
            // Input must be Base64 from Encrypt, or FromBase64String throws FormatException. A
            // different key usually fails at padding.
            byte[] data = Convert.FromBase64String(toDecrypt);
            byte[] result = null;

            DESCryptoServiceProvider crypt = new DESCryptoServiceProvider();
            crypt.Key = key;
            crypt.Mode = CipherMode.ECB;
            crypt.Padding = PaddingMode.PKCS7;
            ICryptoTransform ct = crypt.CreateDecryptor();
            result = ct.TransformFinalBlock(data, 0, data.Length);
            // Replace removes every occurrence of the identifier, not only the appended one.
            return UTF8Encoding.UTF8.GetString(result, 0, result.Length).Replace(SystemInfo.deviceUniqueIdentifier,string.Empty); // Decrypt
        }
    }
}
