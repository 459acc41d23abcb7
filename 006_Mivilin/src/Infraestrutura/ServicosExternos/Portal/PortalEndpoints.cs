/*
 * Builds the portal web API addresses from one base URL and generates a per-client access token.
 * The base URL is read from an environment variable once, when an instance is created. Each
 * endpoint property joins that base with a fixed path each time it is read. GerarTokenPortal
 * builds a text from the client code, the current local time and single digits taken from the day
 * and month, then returns the result of AesHelper.EncryptText on that text.
 */
using Evvavex.Cryptography.Aes;
using Evvavex.Util;
using System;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal
{
    public class PortalEndpoints
    {
        /// <summary>
        /// The setting MIVILIN_PORTAL_URL (an environment variable) points the program at another
        /// portal, such as the stand-in on this machine.
        /// </summary>
        public readonly string UrlApiPortal = Environment.GetEnvironmentVariable("MIVILIN_PORTAL_URL") ?? "https://portal.example/Portal";

        public string UrlPortal_BackupArquivoCopiado => UrlApiPortal + $"/api/v2/Backup/ArquivoCopiado";

        public string UrlPortal_BackupArquivoExcluido => UrlApiPortal + $"/api/v2/Backup/ArquivoExcluido";

        public string UrlPortal_BackupExcluir => UrlApiPortal + $"/api/v2/Backup/BackupExcluir";

        public string UrlPortal_BackupFinalizar => UrlApiPortal + $"/api/v2/Backup/Fim";

        public string UrlPortal_BackupFila => UrlApiPortal + $"/api/v2/Backup/FilaConcluida";

        public string UrlPortal_BackupIniciar => UrlApiPortal + $"/api/v2/Backup/Iniciar";

        public string UrlPortal_CredencialBackup => UrlApiPortal + $"/api/v2/FTP/CredencialBackup";

        public string UrlPortal_Teste => UrlApiPortal + $"/api/TesteComunicacao";

        public string UrlPortal_Tarefa => UrlApiPortal + $"/api/v2/Tarefa";

        public string UrlPortal_ManutencaoBancoBackup => UrlApiPortal + $"/api/v2/ManutencaoBanco";

        public string UrlPortal_Serial => UrlApiPortal + $"/api/v2/Serial";

        public string UrlPortal_HorasBakcupLocal => UrlApiPortal + $"/api/v2/HorasBackupLocal";

        public string UrlPortal_EmpresasCliente => UrlApiPortal + $"/api/EmpresasCliente";

        public string UrlPortal_Contato => UrlApiPortal + $"/api/Contato";

        public string UrlPortal_ConfiguradorGeral => UrlApiPortal + $"/api/v2/ConfiguradorGeral";

        public string UrlPortal_EmpresasClienteMovimento => UrlApiPortal + $"/api/v2/EmpresasClienteMovimento";

        public string UrlPortal_DropboxCredencial => UrlApiPortal + $"/api/v2/DropboxCredencial";

        public string UrlPortal_VersaoV5 => UrlApiPortal + $"/api/v5/Versao";

        public string UrlPortal_AplicativoBuild => UrlApiPortal + $"/api/AplicativoBuild";

        public string UrlPortal_VersaoAplicativoBuild => UrlApiPortal + $"/api/v1/VersaoAplicativoBuild";

        public string UrlPortal_EmailEnviar => UrlApiPortal + $"/api/Email/Enviar";

        /// <summary>
        /// A client code of 0 gets the prefix "PS#" and any other code gets "P#". For client 42 on
        /// day 27 of month 3, the text is "P#42#&lt;date and time&gt;#D7M3" before encryption.
        /// </summary>
        public string GerarTokenPortal(int CodigoCliente)
        {
            if (CodigoCliente == 0)            
                return AesHelper.EncryptText($"PS#{CodigoCliente}#{GetDataAtual}#D{GetDia}M{GetMes}");
            
            return AesHelper.EncryptText($"P#{CodigoCliente}#{GetDataAtual}#D{GetDia}M{GetMes}");
        }

        /// <summary>
        /// ToString("00") pads the number to two digits and Substring(1) keeps only the second one.
        /// Days 7, 17 and 27 therefore all give 7, and month 12 gives 2.
        /// </summary>
        private int GetDia => ConversorHelper.Int(DateTime.Now.Day.ToString("00").Substring(1));

        private int GetMes => ConversorHelper.Int(DateTime.Now.Month.ToString("00").Substring(1));

        /// <summary>
        /// In a custom format, "/" and ":" are replaced by the current culture's date and time
        /// separators. The text therefore depends on the machine's regional settings as well as its
        /// local clock.
        /// </summary>
        private string GetDataAtual => $"{DateTime.Now:dd/MM/yyyy HH:mm:ss}";
    }
}
