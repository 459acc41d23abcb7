/*
 * Describes one IIS site: id, name, state, root physical path, root application pool, an
 * auto-start flag that defaults to true, and a binding list that starts empty.
 */
using System.Collections.Generic;

namespace Mivilin.Infraestrutura.ServicosExternos.IIS.Model
{
    public class SiteInfo
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public string Estado { get; set; }
        public string CaminhoFisico { get; set; }
        public string ApplicationPool { get; set; }
        public bool AutoStart { get; set; } = true;

        public List<SiteBindingInfo> Bindings { get; set; } = new List<SiteBindingInfo>();
    }
}
