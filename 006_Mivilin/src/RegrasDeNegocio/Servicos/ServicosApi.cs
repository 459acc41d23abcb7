/*
 * Base for the portal API service classes. It supplies the primary and alternate portal base
 * addresses, a shared service-unavailable message and the relative routes that subclasses hand to
 * Comunicacao together with a base address.
 */
namespace Mivilin.RegrasDeNegocio.Servicos
{
    abstract class ServicosApi
    {
        public string ErroComunicacaoApi { get => "Serviço indisponível! Não foi possível comunicar com a api do servidor."; }
        /// <summary>
        /// Subclasses pass this as the base address, except TesteComunicacao when it is given its
        /// own url; UrlAppPortal_Alternativa always goes as the third Comunicacao argument.
        /// </summary>
        public string UrlAppPortal { get => "https://remoto.portal.example/portal"; }
        public string UrlAppPortal_Alternativa { get => "https://remoto2.portal.example/portal"; }
        /// <summary>
        /// TesteComunicacao calls this route and expects a reply that ConversorHelper.Bool can turn
        /// into true or false.
        /// </summary>
        public string UrlTeste { get => "/api/TesteComunicacao"; }
        /// <summary>
        /// AtualizaVersao posts the Serial and Versao JSON to this route.
        /// </summary>
        public string UrlVersao { get => "/api/v2/Versao"; }
        public string UrlIniciarBackup { get => "/api/v2/Backup/Iniciar"; }
        public string UrlFinalizarBackup { get => "/api/v2/Backup/Fim"; }
        public string UrlBackupFila { get => "/api/v2/Backup/FilaConcluida"; }
        public string UrlBackupArquivoCopiado { get => "/api/v2/Backup/ArquivoCopiado"; }
        public string UrlBackupExcluir { get => "/api/v2/Backup/BackupExcluir"; }
        public string UrlBackupArquivoExcluido { get => "/api/v2/Backup/ArquivoExcluido"; }
        public string UrlManutencaoBancoBackup { get => "/api/v2/ManutencaoBanco"; }
        public string UrlCredencialBackup { get => "/api/v2/FTP/CredencialBackup"; }
        /// <summary>
        /// One route for three verbs in Tarefas: GET lists tasks, PUT changes one and DELETE
        /// finishes one by its code.
        /// </summary>
        public string UrlTarefa { get => "/api/v2/Tarefa"; }
        public string UrlSerial { get => "/api/v2/Serial"; }
        public string UrlHorasBakcupLocal { get => "/api/v2/HorasBackupLocal"; }
        public string UrlContato { get => "/api/Contato"; }
        public string UrlEmpresasCliente { get => "/api/EmpresasCliente"; }
        public string UrlEmpresasClienteVendaMensal { get => "/api/EmpresasClienteVendaMensal"; }
        public string UrlClienteBanco { get => "/api/ClienteBanco"; }
        public string UrlConfiguradorGeral { get => "/api/v2/ConfiguradorGeral"; }
        public string UrlAplicativoVersao { get => "/api/v2/AplicativoVersao"; }
    }
}
