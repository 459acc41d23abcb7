/*
 * Plain property bag for one application version: its name, version string and date, plus four
 * integer counters (AplicativosTiveramAVersao, AplicativosNaVersao, Erros, Confiavel), with no
 * behaviour of its own.
 */
using System;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model
{
    public class AplicativoBuildVersao
    {
        public string Aplicativo { get; set; }
        public string Versao { get; set; }
        public DateTime Data { get; set; }
        public int AplicativosTiveramAVersao { get; set; }
        public int AplicativosNaVersao { get; set; }
        public int Erros { get; set; }
        public int Confiavel { get; set; }
    }
}
