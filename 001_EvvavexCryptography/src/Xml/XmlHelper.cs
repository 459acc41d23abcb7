using System;
using System.Security.Cryptography;
using System.Xml;
using System.Security.Cryptography.Xml;

namespace Evvavex.Cryptography.Xml
{
    public static class XmlHelper
    {
        //Chave para criptografia TripleDES, em Base64 na variável de ambiente EVVAVEX_CHAVE_TRIPLEDES
        static private byte[] Key_TripleDES = Convert.FromBase64String(Environment.GetEnvironmentVariable("EVVAVEX_CHAVE_TRIPLEDES") ?? "");
        static private byte[] IV_TripleDES = new byte[8];

        /// <summary>
        /// Only the first element whose name equals ElementToEncrypt is encrypted, so call again
        /// for others. With content false, the whole element, tag included, is replaced by an
        /// EncryptedData element.
        /// </summary>
        public static void EncryptXml(this XmlDocument Doc, string ElementToEncrypt)
        {
            //Verifica argumentos da classe
            if (Doc == null)
                throw new ArgumentNullException("Doc");

            if (ElementToEncrypt == null)
                throw new ArgumentNullException("ElementToEncrypt");

            //Inicializa a classe de criptografia
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                // Setting Key throws unless the key is 16 or 24 bytes long.
                tdes.Key = Key_TripleDES;
                //Um IV novo a cada criptografia; ele vai junto dos dados cifrados
                tdes.GenerateIV();

                //Busca o element a ser criptografado dentro do documento XML
                XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementToEncrypt)[0] as XmlElement;

                //Check the element
                if (elementToEncrypt == null)
                {
                    throw new XmlException("The specified element was not found");
                }

                //Criptografa o documento, armazenando na classe EncryptedData
                EncryptedXml eXml = new EncryptedXml();
                // EncryptData uses this tdes instance, so it uses the key set above and the IV
                // just generated.
                byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, tdes, false);
                EncryptedData edElement = new EncryptedData();
                edElement.Type = EncryptedXml.XmlEncElementUrl;
                // The method URL is written into EncryptedData to name the algorithm, but
                // DecryptData here decrypts with the tdes instance passed in.
                string encryptionMethod = EncryptedXml.XmlEncTripleDESUrl;
                edElement.EncryptionMethod = new EncryptionMethod(encryptionMethod);
                edElement.CipherData.CipherValue = encryptedElement;

                //Atualiza o documento XML com o documento criptografado
                EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);
            }
        }

        /// <summary>
        /// Only the first EncryptedData element is decrypted, so a document with several needs one
        /// call each. Because Type is XmlEncElementUrl, ReplaceData puts the original element back
        /// in its place.
        /// </summary>
        public static void DecryptXml(this XmlDocument Doc)
        {
            //Verifica argumentos da classe
            if (Doc == null)
                throw new ArgumentNullException("Doc");

            //Inicializa a classe de descriptografia
            using (TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider())
            {
                tdes.Key = Key_TripleDES;
                tdes.IV = IV_TripleDES;

                //Busca o element a ser descriptografado dentro do documento XML
                XmlElement encryptedElement = Doc.GetElementsByTagName("EncryptedData")[0] as XmlElement;

                //Check the element
                if (encryptedElement == null)
                {
                    throw new XmlException("The EncryptedData element was not found.");
                }

                //Descriptografa o documento, armazenando na classe EncryptedData
                EncryptedData edElement = new EncryptedData();
                // LoadXml throws CryptographicException if required children such as CipherData
                // are missing.
                edElement.LoadXml(encryptedElement);
                EncryptedXml exml = new EncryptedXml();
                byte[] rgbOutput = exml.DecryptData(edElement, tdes);

                //Atualiza o documento XML com o documento descriptografado
                exml.ReplaceData(encryptedElement, rgbOutput);
            }
        }

    }
}
