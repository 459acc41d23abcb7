/*
 * Represents one log entry serialized to XML under the element name Log. Every field, Data
 * included, is a string, so the date text is stored exactly as the caller formatted it. Exception
 * details must also be turned into text before construction.
 */
using System;
using System.Xml.Serialization;

namespace Mivilin.Entidades
{
    [Serializable]
    [XmlRoot]
    [XmlType("Log")]
    public class Log
    {
        public string Data { get; set; }

        public string Acao { get; set; }

        public string Message { get; set; }

        public string InnerException { get; set; }

        public string StackTrace { get; set; }

        public Log() { }

        public Log(string data, string acao, string message, string innerException, string stackTrace)
        {
            Data = data;
            Acao = acao;
            Message = message;
            InnerException = innerException;
            StackTrace = stackTrace;
        }
    }
}
