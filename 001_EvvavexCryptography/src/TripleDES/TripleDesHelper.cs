using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Evvavex.Cryptography.TripleDES
{
    /// <summary>
    /// Key_TripleDES is read once, when the type is first used. Invalid Base64 in the environment
    /// variable makes that first use throw TypeInitializationException, and the type stays unusable
    /// for the process.
    /// </summary>
    public class TripleDesHelper
    {
        //Chave para criptografia TripleDES, em Base64 na variável de ambiente EVVAVEX_CHAVE_TRIPLEDES
        static private byte[] Key_TripleDES = Convert.FromBase64String(Environment.GetEnvironmentVariable("EVVAVEX_CHAVE_TRIPLEDES") ?? "");
        /// <summary>
        /// 8 bytes is the TripleDES block size. EncryptText and DecryptText must use the same IV.
        /// </summary>
        static private byte[] IV_TripleDES = new byte[8];

        /// <summary>
        /// Método depreciado
        /// 
        /// Criptografa usando Triple DES.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        [Obsolete("Utilizar a função AesHelper.EncryptText()")]
        public static string EncryptText(string Text)
        {
            // Only the empty string returns early. Null goes on to the cipher, whereas DecryptText
            // returns null and whitespace unchanged.
            if (Text == String.Empty)
            {
                return Text;
            }

            byte[] cipherBytes = null;
            MemoryStream memStream = null;
            using (TripleDESCryptoServiceProvider tDes = new TripleDESCryptoServiceProvider())
            {
                ICryptoTransform iEncrypt = null;

                //Cria chave 
                iEncrypt = tDes.CreateEncryptor(Key_TripleDES, IV_TripleDES);

                try
                {
                    memStream = new MemoryStream();
                    // Encoding.Default varies by runtime and system settings, and DecryptText must
                    // decode with the same encoding.
                    using (CryptoStream encStream = new CryptoStream(memStream, iEncrypt, CryptoStreamMode.Write))
                    using (StreamWriter sw = new StreamWriter(encStream, System.Text.Encoding.Default))
                    {
                        sw.Write(Text);
                        // Flush must come before FlushFinalBlock so the writer's buffered text
                        // reaches the CryptoStream before the last block is closed.
                        sw.Flush();
                        encStream.FlushFinalBlock();

                        memStream.Position = 0;
                        // The array is one byte longer than the ciphertext, so the Base64 output
                        // carries one trailing zero byte. DecryptText drops the last byte before
                        // decrypting, and the two must change together.
                        cipherBytes = new byte[(Convert.ToInt32(memStream.Length)) + 1];
                        memStream.Read(cipherBytes, 0, Convert.ToInt32(memStream.Length));
                        return Convert.ToBase64String(cipherBytes, 0, cipherBytes.Length);
                    }
                }
                finally
                {
                    memStream.Close();
                }
            }
        }

        /// <summary>
        /// Método depreciado
        /// 
        /// Descriptografa usando Triple DES.
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        [Obsolete("Utilizar a função AesHelper.DecryptText()")]
        public static string DecryptText(string Text)
        {
            if (String.IsNullOrWhiteSpace(Text))
            {
                return Text;
            }

            byte[] cipherBytes = null;
            MemoryStream memStream = null;
            CryptoStream descStream = null;
            int intLenDat = 0;

            cipherBytes = Convert.FromBase64String(Text);

            try
            {
                memStream = new MemoryStream();

                using (TripleDESCryptoServiceProvider tDes = new TripleDESCryptoServiceProvider())
                {
                    ICryptoTransform iDecrypt = null;

                    //Cria Chave
                    iDecrypt = tDes.CreateDecryptor(Key_TripleDES, IV_TripleDES);

                    //Realiza a conversão
                    descStream = new CryptoStream(memStream, iDecrypt, CryptoStreamMode.Write);
                    // Length - 1 skips the extra byte that EncryptText appends. Input produced any
                    // other way loses its real last byte.
                    descStream.Write(cipherBytes, 0, cipherBytes.Length - 1);
                    descStream.FlushFinalBlock();

                    //Gera a string
                    memStream.Position = 0;
                    intLenDat = Convert.ToInt32(memStream.Length);
                    cipherBytes = new byte[intLenDat];
                    memStream.Read(cipherBytes, 0, intLenDat);

                    //Mesma codificação usada em EncryptText
                    return System.Text.Encoding.Default.GetString(cipherBytes, 0, intLenDat);
                }
            }
            finally
            {
                descStream?.Close();
                memStream.Close();
            }

        }
        
        /// <summary>
        /// Método depreciado
        /// 
        /// Criptografa usando MD5. Senha deve ser salva em arquivo e recuperada via código na máquina cliente.
        /// </summary>
        /// <param name="textoSimples">Texto Para Encriptar</param>
        /// <returns>Texto Cifrado</returns>
        public static string EncryptText_MD5(string textoSimples)
        {
            byte[] encodedBytes;

            //strings são convertidas para bytes antes de serem criptografadas
            byte[] bytesToBeEncrypted = System.Text.Encoding.UTF8.GetBytes(textoSimples);

            // The key is the 16-byte MD5 digest of Hash, which TripleDES accepts as a key. ECB
            // uses no IV, so the same text always yields the same output.
            using(MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider())
            {
                //converte a senha para um byte array
                byte[] passBytesForKey = md5Provider.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Hash));

                var cryptoProvider = new TripleDESCryptoServiceProvider();
                cryptoProvider.Key = passBytesForKey;
                cryptoProvider.Mode = CipherMode.ECB;
                cryptoProvider.Padding = PaddingMode.PKCS7;

                using (TripleDESCryptoServiceProvider tdesAlg = cryptoProvider) 
                {
                    ICryptoTransform encryptor = tdesAlg.CreateEncryptor();

                    encodedBytes = encryptor.TransformFinalBlock(bytesToBeEncrypted, 0, bytesToBeEncrypted.Length);
                }
            }

            StringBuilder ss = new StringBuilder();
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                // "X2" writes uppercase hex, two characters per byte. DecryptText_MD5 parses the
                // result back pair by pair.
                ss.Append(encodedBytes[i].ToString("X2"));
            }

            return ss.ToString();
        }

        /// <summary>
        /// Método depreciado.
        /// 
        /// Recebe um Texto Cifrado e retorna o Texto Simples, 
        /// para isto é usada a mesma senha de Criptografia usada na função Encript_MD5.
        /// 
        /// </summary>
        /// <param name="textoCifrado">Texto Cifrado</param>
        /// <returns>Texto Simples</returns>
        public static string DecryptText_MD5(string textoCifrado)
        {
            byte[] decryptedBytes;

            //converte para bytes antes de serem decriptografadas
            byte[] textoCifradoBytes = new byte[textoCifrado.Length / 2];
            // Length / 2 truncates, so an odd trailing character is ignored. For example, "0A1B"
            // gives bytes 0x0A and 0x1B. A non-hex pair throws FormatException.
            for (int i = 0; i < textoCifradoBytes.Length; i++)
            {
                textoCifradoBytes[i] = Convert.ToByte(textoCifrado.Substring(i * 2, 2), 16);
            }

            using (MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider())
            {
                //converte a senha para um byte array
                byte[] passBytesForKey = md5Provider.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Hash));

                var cryptoProvider = new TripleDESCryptoServiceProvider();
                cryptoProvider.Key = passBytesForKey;
                cryptoProvider.Mode = CipherMode.ECB;
                cryptoProvider.Padding = PaddingMode.PKCS7;

                using (TripleDESCryptoServiceProvider tdesAlg = cryptoProvider)
                {
                    ICryptoTransform decryptor = tdesAlg.CreateDecryptor();

                    // PKCS7 padding is removed here, so a wrong key or altered input can throw
                    // CryptographicException.
                    decryptedBytes = decryptor.TransformFinalBlock(textoCifradoBytes, 0, textoCifradoBytes.Length);
                }
            }

            return System.Text.Encoding.UTF8.GetString(decryptedBytes);
        }

        /// <summary>
        /// Hash para utilizar em EncryptText_MD5 e DecryptText_MD5
        /// </summary>
        static private string Hash { get; set; } = "HASH_SECRET_PLACEHOLDER";
    }
}
