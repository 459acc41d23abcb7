using System;

namespace Evvavex.Cryptography.Base64
{
    public static class Base64Helper
    {

        /// <summary>
        /// Codifica a texto informado no parâmetro 'texto', e retorna o texto codificado em formato base64 como uma string.
        /// </summary>
        /// <param name="texto"></param>
        /// <param name="encoding"> att: http://msdn.microsoft.com/en-us/library/system.text.encoding_properties.aspx </param>
        /// <returns></returns>
        public static string Base64Encode(string texto, System.Text.Encoding encoding = null)
        {
            // Decode must use the same encoding as Encode. With UTF-8 on both sides, "é" becomes
            // bytes C3 A9 and then "w6k=", and decodes back.
            if (encoding == null)
                encoding = System.Text.Encoding.UTF8;

            // A null texto throws ArgumentNullException here, while Base64Decode returns an empty
            // string for null.
            byte[] bytes = encoding.GetBytes(texto);
            string textoCodificado = System.Convert.ToBase64String(bytes);
            return textoCodificado;
        }

        /// <summary>
        /// Decodifica o texto informado no parâmetro 'textoCodificado', e retorna o texto no formato original como uma string.
        /// </summary>
        /// <param name="textoCodificado"></param>
        /// <param name="encoding"> att: http://msdn.microsoft.com/en-us/library/system.text.encoding_properties.aspx </param>
        /// <returns></returns>
        public static string Base64Decode(string textoCodificado, System.Text.Encoding encoding = null)
        {
            // Null, empty and whitespace all map to String.Empty, so this never returns null.
            if (String.IsNullOrWhiteSpace(textoCodificado))
                return String.Empty;

            if (encoding == null)
                encoding = System.Text.Encoding.UTF8;

            byte[] texto = System.Convert.FromBase64String(textoCodificado);
            return encoding.GetString(texto);
        }

    }
}
