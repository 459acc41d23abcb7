/*
 * Holds the application settings and the error log, both stored as XML files in the program
 * folder. Configuracao copies Config.xml into static properties with Load and writes them back
 * with Save, so callers change a property and then call Save. LogHelper keeps a newest-first list
 * of at most 50 entries in Log.xml, rewriting the file on each entry and swallowing its own errors
 * so logging never throws into the caller. RetornaLogs turns that list into readable text.
 */
using Jalritor.Util;
using Jalritor.Util.API;
using Jalritor.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio.Entidades;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Mivilin.RegrasDeNegocio
{
    public static class Configuracao
    {
        /// <summary>
        /// File names relative to _diretorioMivilin.
        /// </summary>
        public static string _fileConfig = "Config.xml";
        public static string _fileLog = "Log.xml";
        /// <summary>
        /// Removes "\Old_Version" from the base directory, so a copy running from that subfolder
        /// reads and writes the same files as the main program.
        /// </summary>
        public static string _diretorioMivilin = AppDomain.CurrentDomain.BaseDirectory.Replace("\\Old_Version", "");
        public static string Versao{ get; set; }
        /// <summary>
        /// Not read by Load nor written by Save, so its value lasts only for the running process.
        /// </summary>
        public static DateTime DataVerificacaoVersao{ get; set; }
        public static string LocalBackup{ get; set; }
        public static string ServidorSQL{ get; set; }
        public static string UsuarioSQL{ get; set; }
        public static string SenhaSQL{ get; set; }
        public static string SistemasDiasBackup{ get; set; }
        public static bool GeraVersaoTFS{ get; set; }
        public static bool MonitoraBackupServidorFTP{ get; set; }
        public static DateTime DataBackupBancosAux{ get; set; }
        public static bool ManterApenasUltimoBackupBancoDados { get; set; }
        public static bool VerificaUtilizacaoDesdobramentos{ get; set; }

        /// <summary>
        /// A missing or unreadable file, or a failed deserialization, leaves every property at its
        /// current value.
        /// </summary>
        public static void Load()
        {
            var docTela = XMLHelper.ReaderXML(_diretorioMivilin, _fileConfig);
            if (docTela == null)
                return;

            var tela = SerializacaoHelper.Deserialize<Config>(docTela);
            if (tela != null)
            {
                Versao = tela.Versao;
                LocalBackup = tela.LocalBackup;
                ServidorSQL = tela.ServidorSQL;
                UsuarioSQL = tela.UsuarioSQL;
                SenhaSQL = tela.SenhaSQL;
                SistemasDiasBackup = tela.SistemasDiasBackup;
                GeraVersaoTFS = tela.GeraVersaoTFS;
                MonitoraBackupServidorFTP = tela.MonitoraBackupServidorFTP;
                DataBackupBancosAux = tela.DataBackupBancosAux;
                ManterApenasUltimoBackupBancoDados = tela.ManterApenasUltimoBackupBancoDados;
                VerificaUtilizacaoDesdobramentos = tela.VerificaUtilizacaoDesdobramentos;
            }
        }

        /// <summary>
        /// Rewrites the whole file from the current static values, so every property is saved each
        /// time.
        /// </summary>
        public static void Save()
        {
            var Xml = new Entidades.Config()
            {
                Versao = Configuracao.Versao,
                LocalBackup = Configuracao.LocalBackup,
                ServidorSQL = Configuracao.ServidorSQL,
                UsuarioSQL = Configuracao.UsuarioSQL,
                SenhaSQL = Configuracao.SenhaSQL,
                SistemasDiasBackup = Configuracao.SistemasDiasBackup,
                GeraVersaoTFS = Configuracao.GeraVersaoTFS,
                MonitoraBackupServidorFTP = Configuracao.MonitoraBackupServidorFTP,
                DataBackupBancosAux = Configuracao.DataBackupBancosAux,
                ManterApenasUltimoBackupBancoDados = Configuracao.ManterApenasUltimoBackupBancoDados,
                VerificaUtilizacaoDesdobramentos = Configuracao.VerificaUtilizacaoDesdobramentos,
            };

            var ns = new XmlSerializerNamespaces();
            // An empty prefix and namespace keep XmlSerializer from adding the xsi and xsd
            // declarations to the root element.
            ns.Add("", "");
            var arqAlterado = SerializacaoHelper.Serialize(Xml, ns);
            XMLHelper.SaveXML(arqAlterado, _diretorioMivilin.ToString(), _fileConfig.ToString());
        }
    }

    public static class LogHelper
    {
        /// <summary>
        /// A null exception writes nothing; otherwise the message and the full ToString of the
        /// inner exception are stored.
        /// </summary>
        public static void Salvar(string Acao, Exception ex)
        {
            if (ex != null)
            {
                string _innerEx = string.Empty;
                if (ex.InnerException != null)
                    _innerEx = ex.InnerException.ToString();

                Salvar(Acao, ex.Message, _innerEx);
            }
        }

        public static void Salvar(string Acao, string Mensagem)
        {
            Salvar(Acao, Mensagem, string.Empty);
        }

        /// <summary>
        /// Loads the whole log, inserts the new entry at the top and rewrites the file; any error
        /// is swallowed.
        /// </summary>
        private static void Salvar(string Acao, string Mensagem, string InnerException)
        {
            try
            {
                var ListaLogs = CarregarLogs();
                if (ListaLogs == null)
                    ListaLogs = new List<Log>();

                // At 50 entries the one at index 49 is dropped before inserting at 0, so a full
                // log of 50 stays at 50 with the oldest gone.
                if (ListaLogs.Count >= 50) //Armazena apenas os 50 ultimo registros
                {
                    ListaLogs.RemoveAt(49);
                }

                var _log = new Entidades.Log();
                _log.Data = FormatHelper.DataHora();
                _log.Acao = Acao;
                _log.Message = Mensagem;
                _log.InnerException = InnerException;

                ListaLogs.Insert(0, _log);

                var ns = new XmlSerializerNamespaces();
                ns.Add("", "");
                var arqAlterado = SerializacaoHelper.Serialize(ListaLogs, ns);
                XMLHelper.SaveXML(arqAlterado, Configuracao._diretorioMivilin, Configuracao._fileLog);
            }
            catch (Exception)
            {
                //Ignore
            }
        }

        public static void RemoverLogs()
        {
            // Deleting the file resets the log; CarregarLogs then returns null and the next Salvar
            // starts a new list.
            var path = $"{Configuracao._diretorioMivilin}//{Configuracao._fileLog}";
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>
        /// Returns an empty string when there are no entries or reading fails; entries come out
        /// newest first, separated by blank lines.
        /// </summary>
        public static string RetornaLogs()
        {
            try
            {
                var ListaLogs = CarregarLogs();
                if (ListaLogs == null || ListaLogs.Count == 0)
                    return string.Empty;

                System.Text.StringBuilder stb = new System.Text.StringBuilder();
                foreach (var l in ListaLogs)
                {
                    stb.AppendLine($"Data: {l.Data}           Ação: {l.Acao}");
                    stb.AppendLine($"Mensagem: {l.Message}");
                    stb.AppendLine($"Exceção: {l.InnerException}");
                    stb.AppendLine();
                }

                return stb.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the file cannot be read, which both callers
        /// handle.
        /// </summary>
        private static System.Collections.Generic.List<Log> CarregarLogs()
        {
            System.Collections.Generic.List<Log> ListaLogs = null;
            XmlDocument docTela = XMLHelper.ReaderXML(Configuracao._diretorioMivilin, Configuracao._fileLog);
            if (docTela != null)
                ListaLogs = SerializacaoHelper.Deserialize<List<Log>>(docTela);

            return ListaLogs;
        }
    }
}
