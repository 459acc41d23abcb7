using System;
using System.Security.Cryptography.X509Certificates;

namespace Evvavex.Cryptography.X509Certificates
{
    /// <summary>
    /// Every load passes through VerificaValidade, so the result can be a certificate from the
    /// machine store rather than the one in the given data.
    /// </summary>
    public class X509Certificate
    {
        /// <summary>
        /// X509Certificate2 - certificado digital O.I.D.: 1.2.840.113549.1.7.2 
        /// Obs.: Email armazenado no SubjectName
        /// Wiki name : Public key certificate  
        /// Carrega o certificado digital do arquivo .cer ou Arquivos que contém mais de um certificado como é o caso da extensões .p7b ou .p7c
        /// O Certificado Digital é armazenado em um Hard Disk (HD), em um Pen Drive(disco removível) e etc.
        /// Extensões possíveis : .CER, .SST, .P7C e .P7B 
        /// .CER = Somente o Certificado Digital 
        /// .SST, .P7B e .P7C  = Arquivos que na realidade são repositórios de Certificados Digitais
        /// </summary>
        /// <param name="rawData">conteúdo do certificado digital</param>
        /// <returns>X509Certificate2</returns>
        public X509Certificate2 CarregaCertificado(byte[] rawData)
        {
            // An empty password lets unprotected .cer and .p7b data load through the password
            // overload.
            return CarregaCertificado(rawData, String.Empty);
        }

        /// <summary>
        /// X509Certificate2 - certificado digital O.I.D.: 1.2.840.113549.1.7.2 
        /// Obs.: Email armazenado no SubjectName
        /// Wiki name : Public key certificate  
        /// Carrega o certificado digital do arquivo .pfx
        /// O Certificado Digital é armazenado em um Hard Disk (HD), em um Pen Drive(disco removível) e etc.
        /// Extensões possíveis : .CER, .SST, .P7C , .P7B e .PFX
        /// .PFX = Formato que guarda o Certificado + Chave Privada. Este formato pode ser protegido por senha.
        /// </summary>
        /// <param name="rawData">conteúdo do certificado digital PFX</param>
        /// <param name="password">String com a senha</param>
        /// <returns>X509Certificate2</returns>
        public X509Certificate2 CarregaCertificado(byte[] rawData, string password)
        {
            X509Certificate2 oX509Certificate2;
            try
            {
                try
                {
                    // MachineKeySet is tried first. Any failure, such as missing rights to the
                    // machine key store, retries with UserKeySet. A wrong password fails both, and
                    // the second exception is the one reported.
                    oX509Certificate2 = new X509Certificate2(rawData, password, X509KeyStorageFlags.MachineKeySet);
                }
                catch (Exception)
                {
                    oX509Certificate2 = new X509Certificate2(rawData, password, X509KeyStorageFlags.UserKeySet);
                }

                // This can return null when the private key size is not positive.
                oX509Certificate2 = VerificaValidade(oX509Certificate2);
                return oX509Certificate2;
            }
            catch (Exception ex)
            {
                // Only the message survives, and the inner exception's type and stack trace are
                // lost.
                throw new Exception(String.Format("Erro ao carregar o certificado digital. {0}", ex.Message));
            }
        }

        /// <summary>
        /// X509Certificate2 - certificado digital O.I.D.: 1.2.840.113549.1.7.2 
        /// Obs.: Email armazenado no SubjectName
        /// Wiki name : Public key certificate  
        /// Carrega o certificado digital do arquivo .cer ou Arquivos que contém mais de um certificado como é o caso da extensões .p7b ou .p7c
        /// O Certificado Digital é armazenado em um Hard Disk (HD), em um Pen Drive(disco removível) e etc.
        /// Extensões possíveis : .CER, .SST, .P7C e .P7B 
        /// .CER = Somente o Certificado Digital 
        /// .SST, .P7B e .P7C  = Arquivos que na realidade são repositórios de Certificados Digitais
        /// Ex.: "C:\\CertificadoDigital\\empresa.cer" ou "empresa.cer"
        /// </summary>
        /// <param name="fileName">path do certificado digital</param>
        /// <returns>X509Certificate2</returns>
        public X509Certificate2 CarregaCertificado(string fileName)
        {

            return CarregaCertificado(fileName, String.Empty);
        }

        /// <summary>
        /// X509Certificate2 - certificado digital O.I.D.: 1.2.840.113549.1.7.2 
        /// Obs.: Email armazenado no SubjectName
        /// Wiki name : Public key certificate  
        /// Carrega o certificado digital do arquivo .pfx
        /// O Certificado Digital é armazenado em um Hard Disk (HD), em um Pen Drive(disco removível) e etc.
        /// Extensões possíveis : .CER, .SST, .P7C , .P7B e .PFX
        /// .PFX = Formato que guarda o Certificado + Chave Privada. Este formato pode ser protegido por senha.
        /// Ex.: "C:\\CertificadoDigital\\empresa.cer" ou "empresa.cer"
        /// </summary>
        /// <param name="fileName">path do certificado digital PFX</param>
        /// <param name="password">String com a senha</param>
        /// <returns>X509Certificate2</returns>
        public X509Certificate2 CarregaCertificado(string fileName, string password)
        {
            X509Certificate2 oX509Certificate2;
            try
            {
                try
                {
                    // This uses the same fallback as the byte[] overload. A relative fileName
                    // resolves against the current working directory.
                    oX509Certificate2 = new X509Certificate2(fileName, password, X509KeyStorageFlags.MachineKeySet);
                }
                catch (Exception)
                {
                    oX509Certificate2 = new X509Certificate2(fileName, password, X509KeyStorageFlags.UserKeySet);
                }

                oX509Certificate2 = VerificaValidade(oX509Certificate2);
                return oX509Certificate2;
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("Erro ao carregar o certificado digital. {0}", ex.Message));
            }
        }

        /// <summary>
        /// Verifica se a validade do certificado expirou.
        /// Caso expirou, busca o mesmo certificado instalado no repositorio do windows.
        /// Se o mesmo estiver válido, retorna o certificado instalado.
        /// Caso contrário, retorna o mesmo certificado passado pelo parametro.
        /// </summary>
        /// <param name="certificado">Certificado</param>
        /// <returns></returns>
        private X509Certificate2 VerificaValidade(X509Certificate2 certificado)
        {
            // Any exception in this block, including the expiry exception thrown below, leads to
            // the store lookup in the catch.
            try
            {
                if (certificado != null)
                {
                    //Caso não tenha a chave privada, ignora o certificado
                    if (certificado.PrivateKey.KeySize <= 0)
                    {
                        certificado = null;
                    }
                    else
                    {
                        //Caso o certificado esteja vencido verifica se na máquina o mesmo certificado está válido.
                        DateTime validade;
                        // If the date string does not parse in the current culture, validade stays
                        // DateTime.MinValue and the certificate counts as expired.
                        DateTime.TryParse(certificado.GetExpirationDateString(), out validade);
                        if (validade < DateTime.Now)
                            throw new Exception(String.Format("A validade do Certificado Digital expirou em {0}. Providencie a troca do Certificado.", validade.ToString("dd/MM/yyyy")));
                    }
                }
            }
            catch (Exception)
            {
                //Busca o certificado válido instalado na maquina, que será retornado pela função.
                X509Store Store = new X509Store("MY", StoreLocation.LocalMachine);
                // OpenExistingOnly makes Open throw if the store is missing instead of creating
                // it.
                Store.Open(OpenFlags.OpenExistingOnly);
                X509Certificate2Collection Collection = Store.Certificates;
                // The match is by serial number alone, with validOnly false, so the first match is
                // returned whether or not it is valid.
                Collection = Collection.Find(X509FindType.FindBySerialNumber, certificado.SerialNumber, false);

                if (Collection.Count > 0)
                {
                    Store.Close();
                    return Collection[0];
                }

                Store.Close();
            }

            // When the store has no match, the certificate passed in is returned, expired or not.
            return certificado;
        }

    }
}
