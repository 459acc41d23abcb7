/*
 * Carries global settings as an XML-serializable object: backup days, version, two feature flags,
 * a notice flag, a backup count and the database maintenance time. The maintenance-time property
 * turns blank input into null on write and substitutes "23:00" on read. Readers therefore always
 * get a value, while a blank value is not written to the file. Cod and the two support fields are
 * marked XmlIgnore and get their values from initializers. They never round-trip through the file,
 * so after deserialization they hold their defaults, with Cod at 1.
 */
using System;
using System.Xml.Serialization;

namespace Mivilin.Entidades
{
    [System.Serializable]
    public class Configuracao
    {
        public string SistemasDiasBackup { get; set; }

        public string Versao { get; set; }

        public bool GeraVersaoTFS { get; set; }

        public bool MonitoraBackupServidorFTP { get; set; }

        public bool EnviouAvisoRegrasAtualizacaoPreco { get; set; }

        public int? NumeroBackupBancoDados { get; set; }

        private string _horasManutencalBancoDados;
        public string HorasManutencalBancoDados
        {
            get
            {
                // Example: a stored null, "" or "   " reads back as "23:00", and "02:30" reads
                // back unchanged. No time format is checked.
                return string.IsNullOrWhiteSpace(_horasManutencalBancoDados) ? "23:00" : _horasManutencalBancoDados;
            }
            set
            {
                // Storing blanks as null lets the getter's default apply instead of returning an
                // empty string.
                _horasManutencalBancoDados = string.IsNullOrWhiteSpace(value) ? null : value;
            }
        }

        [XmlIgnore]
        public int Cod { get; set; } = 1;

        [XmlIgnore]
        public string EmailSuporte { get; set; } = "suporte@suporte.example";

        [XmlIgnore]
        public string NomeSuporte { get; set; } = "Marcos Vieira";

        public Configuracao() { }

        public Configuracao(string sistemasDiasBackup,
            string versao,
            bool geraVersaoTFS,
            bool monitoraBackupServidorFTP,
            int? numeroBackupBancoDados,
            string horasManutencalBancoDados,
            bool enviouAvisoRegrasAtualizacaoPreco)
        {
            this.SistemasDiasBackup = sistemasDiasBackup;
            this.Versao = versao;
            this.GeraVersaoTFS = geraVersaoTFS;
            this.MonitoraBackupServidorFTP = monitoraBackupServidorFTP;
            this.NumeroBackupBancoDados = numeroBackupBancoDados;
            this.HorasManutencalBancoDados = horasManutencalBancoDados;
            this.EnviouAvisoRegrasAtualizacaoPreco = enviouAvisoRegrasAtualizacaoPreco;
        }

        /// <summary>
        /// Both values are overwritten. Null clears the backup count, and a blank time makes the
        /// getter fall back to "23:00".
        /// </summary>
        public void AtualizaConfiguracao(int? numeroBackupBancoDados, string horasManutencalBancoDados)
        {
            this.NumeroBackupBancoDados = numeroBackupBancoDados;
            this.HorasManutencalBancoDados = horasManutencalBancoDados;
        }

        public void AtualizaVersao(string versao)
        {
            this.Versao = versao;
        }

        public void AtualizaFlagAvisoRegrasAtualizacaoPreco(bool enviou)
        {
            this.EnviouAvisoRegrasAtualizacaoPreco = enviou;
        }
    }
}
