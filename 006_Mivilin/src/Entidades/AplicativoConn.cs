/*
 * Maps a <Connection> XML document: one server login shared by a list of databases, each read from
 * a <DataBase> element nested inside a <DataBase> array element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Mivilin.Entidades
{
    [XmlRoot("Connection")]
    public class AplicativoConn
    {
        public string Server { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        [XmlArray("DataBase")]
        [XmlArrayItem("DataBase")]
        public List<AplicativoConnDataBase> DataBase { get; set; } = new List<AplicativoConnDataBase>();
    }
}
