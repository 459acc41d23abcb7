/*
 * Plain settings holder for the version, backup folder, SQL server login and switches that steer
 * backup behavior; it carries no logic.
 */
using System;
using System.Net.Http;

namespace Mivilin.RegrasDeNegocio.Entidades
{
    public class Config
    {
        public string Versao { get; set; }
        public string LocalBackup { get; set; }
        public string ServidorSQL { get; set; }
        public string UsuarioSQL { get; set; }
        public string SenhaSQL { get; set; }

        public string SistemasDiasBackup { get; set; }
        public bool GeraVersaoTFS { get; set; }
        public bool MonitoraBackupServidorFTP { get; set; }
        /// <summary>
        /// Being a DateTime, this reads as DateTime.MinValue until a date is assigned.
        /// </summary>
        public DateTime DataBackupBancosAux { get; set; }
        public bool ManterApenasUltimoBackupBancoDados { get; set; }
        public bool VerificaUtilizacaoDesdobramentos { get; set; }
    }
}
