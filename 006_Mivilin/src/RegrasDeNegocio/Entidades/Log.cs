/*
 * One log entry whose date, action, message and inner exception text are all kept as strings.
 */
namespace Mivilin.RegrasDeNegocio.Entidades
{
    [System.Xml.Serialization.XmlRoot]
    public class Log
    {
        public string Data { get; set; }
        public string Acao { get; set; }
        public string Message { get; set; }
        public string InnerException { get; set; }
    }
}
