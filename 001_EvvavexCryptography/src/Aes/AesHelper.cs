using System;
using System.IO;
using System.Security.Cryptography;

namespace Evvavex.Cryptography.Aes
{
    /// <summary>
    /// Both methods share one static 32-byte key and 16-byte IV, so text from EncryptText decrypts
    /// only with DecryptText while these stay unchanged.
    /// </summary>
    public class AesHelper
    {
        /// <summary>
        /// 32 bytes selects AES-256. Setting Key to any length other than 16, 24 or 32 bytes
        /// throws.
        /// </summary>
        static private byte[] Key_AES = new byte[32];
        static private byte[] IV_AES = new byte[16];

        /// <summary>
        /// 
        /// Criptografa um Texto Usando o Algoritmo AES
        /// 
        /// </summary>
        /// <param name="textoSimples">Texto para Criptografia</param>
        /// <returns>Texto Criptografado</returns>
        public static string EncryptText(string textoSimples)
        {
            // With the default CBC mode and PKCS7 padding, n UTF-8 bytes become ((n / 16) + 1) *
            // 16 bytes. For example, 5 bytes give 16 bytes and 24 Base64 characters.
            byte[] encryptedBytes;

            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key_AES;
                aesAlg.IV = IV_AES;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            //Write all data to the stream.
                            swEncrypt.Write(textoSimples);
                        }
                        // Read only after the StreamWriter is disposed, because disposing it
                        // closes the CryptoStream, which writes the final padded block. Inside the
                        // writer block the last block would be missing.
                        encryptedBytes = msEncrypt.ToArray();
                    }
                }
            }

            // Return the encrypted bytes from the memory stream.
            return Convert.ToBase64String(encryptedBytes, 0, encryptedBytes.Length);
        }

        /// <summary>
        /// 
        /// Lê um Texto Criptografado Utilizando o Algoritmo AES 
        /// 
        /// </summary>
        /// <param name="textoCifrado">Texto Criptografado</param>
        /// <returns>Texto Simples</returns>
        public static string DecryptText(string textoCifrado)
        {
            // Null, empty or whitespace input comes back unchanged, so null stays null.
            if (string.IsNullOrWhiteSpace(textoCifrado))
                return textoCifrado;

            // Malformed Base64 throws FormatException here. A wrong key or altered data fails
            // later, in ReadToEnd.
            var encryptedBytes = Convert.FromBase64String(textoCifrado);

            string plaintext = null;

            using (var aesAlg = new AesCryptoServiceProvider())
            {
                aesAlg.Key = Key_AES;
                aesAlg.IV = IV_AES;

                // Create a decryptor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(encryptedBytes))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream and place them in a string.
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;
        }
    }
}
