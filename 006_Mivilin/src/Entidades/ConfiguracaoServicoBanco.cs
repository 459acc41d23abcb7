/*
 * Stores the backup location, SQL server and SQL credentials for a database service, serialized by
 * DataContractSerializer under the empty namespace. User and password live in private members that
 * carry the serialized names UsuarioSQL and SenhaSQL. The public properties with those names are
 * excluded from serialization and pass every set through AesHelper.EncryptText and every get
 * through AesHelper.DecryptText. The serialized form holds only the converted text.
 */
using Evvavex.Cryptography.Aes;
using System;
using System.Runtime.Serialization;

namespace Mivilin.Entidades
{
    [Serializable]
    [DataContract(Namespace = "")]
    public class ConfiguracaoServicoBanco
    {
        [DataMember]
        public int Cod { get; set; }

        [DataMember]
        public string LocalBackup { get; set; }

        [DataMember]
        public string ServidorSQL { get; set; }

        /// <summary>
        /// The serializer writes this private member under the name UsuarioSQL, and it holds what
        /// AesHelper.EncryptText returned.
        /// </summary>
        [DataMember(Name = "UsuarioSQL")]
        private string Usuario { get; set; }

        [IgnoreDataMember]
        public string UsuarioSQL
        {
            get
            {
                // Converts again on every read, because nothing is cached.
                return AesHelper.DecryptText(Usuario);
            }
            set
            {
                Usuario = AesHelper.EncryptText(value);
            }
        }

        [DataMember(Name = "SenhaSQL")]
        private string Senha { get; set; }

        [IgnoreDataMember]
        public string SenhaSQL
        {
            get
            {
                return AesHelper.DecryptText(Senha);
            }
            set
            {
                Senha = AesHelper.EncryptText(value);
            }
        }

        [DataMember]
        public DateTime DataBackupBancosAux { get; set; }

        public ConfiguracaoServicoBanco() { }

        public ConfiguracaoServicoBanco(string localBackup, string servidorSQL, string usuarioSQL, string senhaSQL)
        {
            LocalBackup = localBackup;
            ServidorSQL = servidorSQL;
            UsuarioSQL = usuarioSQL;
            SenhaSQL = senhaSQL;
        }

        public void Atualiza(string localBackup, string servidorSQL, string usuarioSQL, string senhaSQL)
        {
            LocalBackup = localBackup;
            ServidorSQL = servidorSQL;
            UsuarioSQL = usuarioSQL;
            SenhaSQL = senhaSQL;
        }

        public void SetCodigo(int cod)
        {
            Cod = cod;
        }

        public void AtualizaDataBackupBancosAux()
        {
            // Takes the local time from DateTime.Now, not UTC.
            DataBackupBancosAux = DateTime.Now;
        }
    }
}
