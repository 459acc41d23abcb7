/*
 * Describes a task for XML: a function name, an execution time, application and client codes, a
 * file with its creation time, and a force-send flag. The class has two identifiers. The
 * constructor sets Cod, while CodTarefa stays 0 until SetCodigo assigns it.
 */
using System.Xml.Serialization;

namespace Mivilin.Entidades
{
    [System.Serializable]
    [XmlRoot]
    [XmlType("Tarefa")]
    public class Tarefa
    {
        public int CodTarefa { get; set; }

        public int Cod { get; set; }

        public string Funcao { get; set; }

        public System.DateTime DataExecutar { get; set; }

        public int CodAplicativo { get; set; }

        public int CodCliente { get; set; }

        public string Arquivo { get; set; }

        public System.DateTime DataCriacaoArquivo { get; set; }

        public bool ForcarEnvio { get; set; }

        public Tarefa() { }

        public Tarefa(int cod, string funcao, System.DateTime dataExecutar, int codAplicativo,
           int codCliente, string arquivo, System.DateTime dataCriacaoArquivo, bool forcarEnvio)
        {
            Cod = cod;
            Funcao = funcao;
            DataExecutar = dataExecutar;
            CodAplicativo = codAplicativo;
            CodCliente = codCliente;
            Arquivo = arquivo;
            DataCriacaoArquivo = dataCriacaoArquivo;
            ForcarEnvio = forcarEnvio;
        }

        /// <summary>
        /// Writes CodTarefa, not Cod, unlike the SetCodigo methods of the other entities, which set
        /// Cod.
        /// </summary>
        public void SetCodigo(int cod)
        {
            CodTarefa = cod;
        }
    }
}
