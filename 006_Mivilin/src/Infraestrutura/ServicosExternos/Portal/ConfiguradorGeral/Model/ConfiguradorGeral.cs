/*
 * Settings object filled by deserializing the portal's general configuration payload.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Model
{
    public class ConfiguradorGeral
    {
        public string DiretorioVersaoCompartilhada { get; set; }
        public bool FTPEnviarVersao { get; set; }
    } 
}
