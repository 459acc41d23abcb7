/*
 * Carries one application build record as the portal returns it;
 * PortalAplicativoBuildService.Buscar deserializes a list of these from the response's Objeto
 * field.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model
{
    public class AplicativoBuild
    {
        public int CodAplicativo { get; set; }
        public string Aplicativo { get; set; }
        public int CodAplicativoBuild { get; set; }
        public string VersaoAtual { get; set; }
        public string BuildName { get; set; }
        public string FolderPublished { get; set; }
        public string ExcecaoCompactarVersao { get; set; }
    }
}
