/*
 * Carries one IIS application pool's name, state, managed runtime version and start mode as
 * display strings.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.IIS.Model
{
    public class AppPoolInfo
    {
        public string Nome { get; set; }
        public string Status { get; set; }
        public string VersaoNet { get; set; }
        public string ModoInicio { get; set; }
    }
}
