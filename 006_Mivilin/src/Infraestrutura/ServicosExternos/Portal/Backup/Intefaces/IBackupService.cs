/*
 * Declares the portal calls around backups: reading the backup queue and the list of backups to
 * delete, fetching FTP credentials per client, sending a support backup, and reporting copied and
 * deleted files. Iniciar and Finalizar each return a PortalApiResponse for one client and serial.
 * Iniciar takes the file and a force-send flag, and Finalizar takes whether the backup went to
 * Dropbox.
 */
using Mivilin.Entidades;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces
{
    public interface IBackupService
    {
        Task ArquivoCopiado(BackupArquivoCopiado backupArquivoCopiado);

        Task ArquivoExcluido(long Cod);

        Task<List<BackupExcluir>> BackupExcluir();

        Task<List<BackupFila>> BackupFila();

        Task<EnderecoFTP> CredencialFTP(int CodCliente);

        Task EnviarBackupSuporte(Aplicativo aplicativo, string Arquivo, bool ForcarEnvio);

        Task<PortalApiResponse> Finalizar(int CodCliente, string Serial, bool EnviadoDropbox);

        Task<PortalApiResponse> Iniciar(int CodCliente, string Serial, string Arquivo, bool ForcarEnvio);
    }
}
