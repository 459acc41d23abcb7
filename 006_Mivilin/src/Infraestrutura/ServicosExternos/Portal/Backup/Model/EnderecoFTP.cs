/*
 * FTP address and login that CredencialFTP obtains and EnviarBackupSuporte passes to UploadFile.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model
{
    public class EnderecoFTP
    {
        public string Endereco { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
    }

}
