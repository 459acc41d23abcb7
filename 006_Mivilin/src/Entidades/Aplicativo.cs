/*
 * Holds the XML-serializable record of one installed application for a client: its codes, serial,
 * version, install path, database names, backup hours, update web service address and the times of
 * its last update, backup, maintenance and movement dispatch. The parameterized constructor and
 * Atualiza fill the same identity and configuration fields. Each small Set or Atualiza method
 * changes one field, and the Atualiza* date methods stamp DateTime.Now. ConfiguracaoServicoBanco
 * and AplicativoPortal are excluded from XML, so after deserialization the linked configuration
 * object stays null until SetConfiguracaoServicoBanco is called, while AplicativoPortal is rebuilt
 * from CodAplicativo.
 */
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.Xml.Serialization;

namespace Mivilin.Entidades
{
    [Serializable]
    public class Aplicativo
    {
        [XmlElement("Cod")]
        public int Cod { get; set; }
        public int CodConfiguracaoServicoBanco { get; set; }

        [XmlIgnore]
        public ConfiguracaoServicoBanco ConfiguracaoServicoBanco { get; set; }

        public int CodAplicativo { get; set; }

        [XmlIgnore]
        public UtilMivilin.Aplicativo AplicativoPortal
        {
            // Computed on every read from CodAplicativo through EnumHelper. It has no setter and
            // no backing field, so changing CodAplicativo changes this value too.
            get => EnumHelper.RetornaEnum<UtilMivilin.Aplicativo>(CodAplicativo);
        }

        public int CodCliente { get; set; }
        public string Serial { get; set; }
        public string Descricao { get; set; }
        public string VersaoSistema { get; set; }
        public string LocalSistema { get; set; }
        public string HorasBackupBancoDados { get; set; }
        public string BancoDados { get; set; }
        public string BancoDadosAuditoria { get; set; }
        public string URLWebServiceAtualizacao { get; set; }
        public DateTime DataAtualizacao { get; set; }
        public DateTime DataBackupDB { get; set; }
        public DateTime DataBackupDBEnvioSuporte { get; set; }
        public DateTime DataBackupDBAuditoria { get; set; }
        public DateTime DataManutencaoDB { get; set; }
        public DateTime DataEnvioMovimento { get; set; }
        public bool EnviadoAvisoEspacoInsuficiente { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when reading XML.
        /// </summary>
        public Aplicativo() { }

        /// <summary>
        /// Cod is not set here and stays 0 until SetCodigo assigns it. DataEnvioMovimento starts at
        /// DateTime.MinValue.
        /// </summary>
        public Aplicativo(int codAplicativo,
                          int codCliente,
                          string serial,
                          string descricao,
                          string versaoSistema,
                          string localSistema,
                          int codConfiguracaoServicoBanco,
                          string bancoDados,
                          string bancoDadosAuditoria,
                          string horasBackupBancoDados,
                          string urlWebServiceAtualizacao)
        {
            CodConfiguracaoServicoBanco = codConfiguracaoServicoBanco;
            CodAplicativo = codAplicativo;
            CodCliente = codCliente;
            Serial = serial;
            Descricao = descricao;
            VersaoSistema = versaoSistema;
            LocalSistema = localSistema;
            HorasBackupBancoDados = horasBackupBancoDados;
            BancoDados = bancoDados;
            BancoDadosAuditoria = bancoDadosAuditoria;
            URLWebServiceAtualizacao = urlWebServiceAtualizacao;
            DataEnvioMovimento = DateTime.MinValue;
        }

        /// <summary>
        /// Overwrites the same fields as the constructor and leaves Cod and the backup, maintenance
        /// and update dates untouched. It also resets DataEnvioMovimento to DateTime.MinValue, so
        /// any earlier send time is lost on every update.
        /// </summary>
        public void Atualiza(int codAplicativo,
                             int codCliente,
                             string serial,
                             string descricao,
                             string versaoSistema,
                             string localSistema,
                             int codConfiguracaoServicoBanco,
                             string bancoDados,
                             string bancoDadosAuditoria,
                             string horasBackupBancoDados,
                             string urlWebServiceAtualizacao
                           )
        {
            CodConfiguracaoServicoBanco = codConfiguracaoServicoBanco;
            CodAplicativo = codAplicativo;
            CodCliente = codCliente;
            Serial = serial;
            Descricao = descricao;
            VersaoSistema = versaoSistema;
            LocalSistema = localSistema;
            HorasBackupBancoDados = horasBackupBancoDados;
            BancoDados = bancoDados;
            BancoDadosAuditoria = bancoDadosAuditoria;
            URLWebServiceAtualizacao = urlWebServiceAtualizacao;
            DataEnvioMovimento = DateTime.MinValue;
        }

        public void SetCodigo(int cod)
        {
            Cod = cod;
        }

        public void SetEnviadoAvisoEspacoInsuficiente(bool enviadoAvisoEspacoInsuficiente)
        {
            EnviadoAvisoEspacoInsuficiente = enviadoAvisoEspacoInsuficiente;
        }

        public void SetHorasBackupBancoDados(string horasBackupBancoDados)
        {
            HorasBackupBancoDados = horasBackupBancoDados;
        }

        /// <summary>
        /// The Atualiza* date methods record local time from DateTime.Now, not UTC.
        /// </summary>
        public void AtualizaManutencaoDB()
        {
            DataManutencaoDB = DateTime.Now;
        }

        public void AtualizaDataBackupDB()
        {
            DataBackupDB = DateTime.Now;
        }

        public void AtualizaDataBackupDBAuditoria()
        {
            DataBackupDBAuditoria = DateTime.Now;
        }

        public void AtualizaDataBackupDBEnvioSuporte()
        {
            DataBackupDBEnvioSuporte = DateTime.Now;
        }

        public void AtualizaDataEnvioMovimento()
        {
            DataEnvioMovimento = DateTime.Now;
        }

        /// <summary>
        /// Changing the version through this method also stamps DataAtualizacao; assigning
        /// VersaoSistema directly does not.
        /// </summary>
        public void AtualizaVersao(string versaoSistema)
        {
            VersaoSistema = versaoSistema;
            DataAtualizacao = DateTime.Now;
        }

        public void SetConfiguracaoServicoBanco(ConfiguracaoServicoBanco config)
        {
            this.ConfiguracaoServicoBanco = config;
        }

    }
}
