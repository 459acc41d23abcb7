/*
 * Describes one database entry of a connection: its code, database and audit database names,
 * serial, client code, whether automatic routines run, and a free JSON string. The three string
 * setters trim surrounding whitespace, so assigning null to them throws NullReferenceException.
 */
using System;

namespace Mivilin.Entidades
{
    public class  AplicativoConnDataBase
    {
        public int Cod {  get; set; }

        private string _DataBaseName;
        public string DataBaseName
        {
            get { return _DataBaseName; }
            set { _DataBaseName = value.Trim(); }
        }

        private string _DataBaseAuditName;
        public string DataBaseAuditName
        {
            get { return _DataBaseAuditName; }
            set { _DataBaseAuditName = value.Trim(); }
        }

        private string _Serial;
        public string Serial
        {
            get { return _Serial; }
            set { _Serial = value.Trim(); }
        }

        public int CodigoCliente { get; set; }

        public bool UtilizarRotinasAutomaticas { get; set; }

        public string ObjetoJson { get; set; }
    }

    
}
