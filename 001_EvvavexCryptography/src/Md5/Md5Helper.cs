using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Evvavex.Cryptography.Md5
{
    public class Md5Helper
    {
        /// <summary>
        /// Gera hash MD5 para o texto informado como parâmetro.
        /// </summary>
        /// <param name="input">
        /// Texto para calcular o hash.
        /// </param>
        /// <returns></returns>
        public static string GenerateHash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                // A null input throws ArgumentNullException from GetBytes.
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // "x2" gives two lowercase hex digits per byte, so the 16-byte MD5 digest
                    // always yields 32 characters.
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
