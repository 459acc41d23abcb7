/*
 * Describes a task for an application and client: the function to run, when to run it, a file with
 * its creation date and a flag to force sending.
 */
namespace Mivilin.RegrasDeNegocio.Entidades
{
    using System;

    [System.Xml.Serialization.XmlRoot]
    public class Tarefa
    {
        public int CodTarefa { get; set; }
        public int Cod { get; set; }
        public string Funcao { get; set; }
        public DateTime DataExecutar { get; set; }
        public int CodAplicativo { get; set; }
        public int CodCliente { get; set; }
        public string Arquivo { get; set; }
        public DateTime DataCriacaoArquivo { get; set; }
        public bool ForcarEnvio { get; set; }
    }
}
