/*
 * Holds one registered application's record: its codes, serial, version, install location,
 * database names, update service address and the last dates of backups and data sends. The XmlRoot
 * attribute lets XmlSerializer write an instance as a root element named after the class.
 */
namespace Mivilin.RegrasDeNegocio.Entidades
{
    using System;

    [System.Xml.Serialization.XmlRoot]
    public class Aplic
    {
        public int Cod { get; set; }
        public int CodAplicativo { get; set; }
        public int CodCliente { get; set; }
        public string Serial { get; set; }
        public string Descricao { get; set; }
        public string VersaoSistema { get; set; }
        public string LocalSistema { get; set; }
        public string HorasBackupBancoDados { get; set; }
        public string BancoDados { get; set; }
        public string BancoDadosAuditoria { get; set; }
        public string URLWebServiceAtualizacao { get; set; }
        /// <summary>
        /// These DateTime properties are value types, so a date never assigned reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        public DateTime DataAtualizacao { get; set; }
        public DateTime DataBackupDB { get; set; }
        public DateTime DataBackupDBEnvioSuporte { get; set; }
        public DateTime DataBackupDBAuditoria { get; set; }
        public DateTime DataEnvioEmpresasRen9ve { get; set; }
        public DateTime DataEnvioBancosRen9ve { get; set; }
        public DateTime DataEnvioValoresVendaRen9ve { get; set; }

    }
}
