/*
 * Keeps the list of registered applications in memory in a static property and persists it as
 * Aplicativos.xml in the program's base directory. Load must run before any other use, since Save
 * and the task monitors read listAplicativo directly. Load always replaces the list, and Save
 * writes whatever the list holds at that moment. Both directions copy each item field by field
 * into new Aplic objects, so the list never shares instances with the objects the serializer
 * returns.
 */
using Jalritor.Util;
using Mivilin.RegrasDeNegocio.Entidades;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mivilin.RegrasDeNegocio
{
    public static class Aplicativo
    {
        public static string _fileAplicativo = "Aplicativos.xml";
        public static string _fileLog = "Log.xml";
        /// <summary>
        /// Files are resolved against the executable's folder rather than the current working
        /// directory, so changing the working directory does not move them.
        /// </summary>
        public static string _diretorioPDV = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Null until Load runs; Save iterates it without a null check.
        /// </summary>
        public static List<Aplic> listAplicativo { get; set; }

        public static void Load()
        {
            // The list is reset before reading, so a missing file or an empty deserialization
            // leaves an empty list rather than the previous contents.
            listAplicativo = new List<Aplic>();

            var xml = XMLHelper.ReaderXML(_diretorioPDV, _fileAplicativo);

            if (xml == null)
                return;

            List<Aplic> aplicativos = SerializacaoHelper.Deserialize<List<Aplic>>(xml);

            if (aplicativos != null)
            {
                foreach (var item in aplicativos)
                {
                    // Only the properties listed here survive the round trip; a property added to
                    // Aplic must also be added here and in Save, or it is dropped.
                    listAplicativo.Add(new Aplic()
                    {
                        Cod = item.Cod,
                        CodAplicativo = item.CodAplicativo,
                        CodCliente = item.CodCliente,
                        Serial = item.Serial,
                        Descricao = item.Descricao,
                        VersaoSistema = item.VersaoSistema,
                        LocalSistema = item.LocalSistema,
                        HorasBackupBancoDados = item.HorasBackupBancoDados,
                        BancoDados = item.BancoDados,
                        DataAtualizacao = item.DataAtualizacao,
                        DataBackupDB = item.DataBackupDB,
                        DataBackupDBEnvioSuporte = item.DataBackupDBEnvioSuporte,
                        DataBackupDBAuditoria = item.DataBackupDBAuditoria,
                        BancoDadosAuditoria = item.BancoDadosAuditoria,
                        URLWebServiceAtualizacao = item.URLWebServiceAtualizacao,
                        DataEnvioBancosJalritor = item.DataEnvioBancosJalritor,
                        DataEnvioEmpresasJalritor = item.DataEnvioEmpresasJalritor,
                        DataEnvioValoresVendaJalritor = item.DataEnvioValoresVendaJalritor
                    });
                }
            }
        }

        public static void Save()
        {
            var listaSalvar = new List<Aplic>();

            foreach (var item in listAplicativo)
            {
                listaSalvar.Add(new Aplic()
                {
                    Cod = item.Cod,
                    CodAplicativo = item.CodAplicativo,
                    CodCliente = item.CodCliente,
                    Serial = item.Serial,
                    Descricao = item.Descricao,
                    VersaoSistema = item.VersaoSistema,
                    LocalSistema = item.LocalSistema,
                    HorasBackupBancoDados = item.HorasBackupBancoDados,
                    BancoDados = item.BancoDados,
                    DataAtualizacao = item.DataAtualizacao,
                    DataBackupDB = item.DataBackupDB,
                    DataBackupDBEnvioSuporte = item.DataBackupDBEnvioSuporte,
                    DataBackupDBAuditoria = item.DataBackupDBAuditoria,
                    BancoDadosAuditoria = item.BancoDadosAuditoria,
                    URLWebServiceAtualizacao = item.URLWebServiceAtualizacao,
                    DataEnvioBancosJalritor = item.DataEnvioBancosJalritor,
                    DataEnvioEmpresasJalritor = item.DataEnvioEmpresasJalritor,
                    DataEnvioValoresVendaJalritor = item.DataEnvioValoresVendaJalritor
                });
            }

            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from writing the
            // xsi and xsd namespace declarations on the root element.
            namespaces.Add("", "");
            var xml = SerializacaoHelper.Serialize<List<Aplic>>(listaSalvar, namespaces);

            // The whole file is rewritten from the current list on every call.
            XMLHelper.SaveXML(xml, _diretorioPDV, _fileAplicativo);
        }
    }
}
