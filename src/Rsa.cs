using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace UEncrypt
{
    /// <summary>
    /// RSA with keys in the .NET XML key format: decrypts what the payment server encrypted with the
    /// public key.
    /// </summary>
    public class Rsa
    {
        private string privateKey;
        private string publicKey;

        public Rsa(string privateKey, string publicKey)
        {
            this.privateKey = privateKey;
            this.publicKey = publicKey;
        }

        /// <summary>
        /// Base64 cipher text to UTF-8 text. A text that does not decrypt with the private key gives
        /// null.
        /// </summary>
        public string RSADecrypt(string cipherText)
        {
            try
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.FromXmlString(privateKey);
                    byte[] data = rsa.Decrypt(Convert.FromBase64String(cipherText), RSAEncryptionPadding.Pkcs1);
                    return Encoding.UTF8.GetString(data);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("RSADecrypt: " + e.Message);
                return null;
            }
        }
    }
}
