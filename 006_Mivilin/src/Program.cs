/*
 * Starts a Windows Forms desktop application that runs as a single instance. If
 * ProcessHelper.ProcessoAtivo reports true, it shows a notice and exits. Otherwise it builds the
 * dependency injection container from ConfigureServices and runs the data migrations. It then
 * loads the configuration cache inside a scope, stopping the process if that fails. Next it shows
 * frmStart as a modal gate and opens frmPrincipal only when that dialog returns OK.
 * ConfigureServices registers XML-file repositories, their managers, business and external portal
 * services, forms and user controls, mostly as singletons or transients.
 */
using System;
using System.Windows.Forms;

namespace Mivilin;

using Evvavex.Http.Services;
using Ren9ve.Util.Forms;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Servicos;
using Mivilin.Infraestrutura.ServicosExternos.FTP.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.FTP.Services;
using Mivilin.Infraestrutura.ServicosExternos.IIS.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.IIS.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ManutencaoBanco.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ManutencaoBanco.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Serial.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Serial.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.TesteComunicacao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.TesteComunicacao.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Services;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;
using Mivilin.UtilMivilin.Interfaces;
using Microsoft.Extensions.DependencyInjection;

static class Program
{
    /// <summary>
    /// Windows Forms needs a single-threaded COM apartment on the UI thread for things such as
    /// dialogs, clipboard and drag-and-drop, so Main must keep this attribute.
    /// </summary>
    [STAThread]
    static void Main()
    {
        // When this returns true, only the notice is shown and Main returns without building the
        // container or opening any form.
        if (ProcessHelper.ProcessoAtivo())
        {
            new Notificator().asInfo().asButtonOK().notification("Atenção", "Já existe uma instância do sistema aberta!");
        }
        else
        {
            // Configuração do container de Injeção de Dependência
            var services = new ServiceCollection();
            // Every registration must be added before the next line, because the built provider
            // does not see services added to the collection afterwards.
            ConfigureServices(services);
            var serviceProvider = services.BuildServiceProvider();

            // Aplica as migrations assim que o serviceProvider é construído
            var dataMigrator = serviceProvider.GetRequiredService<IDataMigrator>();
            // Blocking here makes the migrations finish before any manager reads the XML files.
            // GetAwaiter().GetResult() rethrows the original exception, not an AggregateException,
            // and a failure ends Main before the UI starts.
            dataMigrator.RunMigrations().GetAwaiter().GetResult();

            // Configuração do Windows Forms
            Application.EnableVisualStyles();
            // This must run before the first window is created, and Windows Forms throws
            // InvalidOperationException if it runs later. That is why both calls come before
            // frmStart is resolved.
            Application.SetCompatibleTextRenderingDefault(false);

            // Bloco de inicialização robusta
            using (var scope = serviceProvider.CreateScope())
            {
                // The scope is disposed at the end of the using block, together with the
                // disposable transients resolved from it. Singletons such as IConfiguracaoManager
                // come from the root provider, so the cache warmed here lives on after the scope
                // ends.
                var scopedProvider = scope.ServiceProvider;
                try
                {
                    // Aquece o cache de configuração. Se a conexão com o XML falhar, isso lançará uma exceção.
                    var configuracaoManager = scopedProvider.GetRequiredService<IConfiguracaoManager>();
                    // The cache is loaded synchronously so that forms resolved later find the
                    // configuration already in place. Any exception goes to the catch below, which
                    // rethrows it with its stack trace intact and stops startup.
                    configuracaoManager.InitializeCacheAsync().GetAwaiter().GetResult();

                    // Resolving the logging singleton here builds it inside the try, so a failure
                    // in its construction also reaches the catch and stops startup.
                    var logService = scopedProvider.GetRequiredService<ILogService>();
                }
                catch (Exception ex)
                {
                    // Se a inicialização crítica falhar, o programa não deve continuar.
                    Console.WriteLine($"FALHA CRÍTICA: Não foi possível carregar o arquivo de configuração. {ex.Message}");
                    // Lança a exceção para que o processo pare de forma controlada pelo runtime.
                    throw;
                }
            }

            // SÓ CRIA O FORMULÁRIO DEPOIS QUE O CONTAINER ESTÁ COMPLETO
            var frmStart = serviceProvider.GetRequiredService<frmStart>();
            // ShowDialog blocks until frmStart closes and returns the DialogResult the form set.
            var telaAtiva = frmStart.ShowDialog();

            // Any result other than OK, including closing the window, lets Main return without
            // starting the main form.
            if (telaAtiva == DialogResult.OK)
            {
                // Application.Run starts the message loop on frmPrincipal and returns only when
                // that form closes, which ends the application.
                Application.Run(serviceProvider.GetRequiredService<frmPrincipal>());
            }
        }
    }

    /// <summary>
    /// A singleton is created once per provider and shared. A transient is created anew on each
    /// resolution. The lifetime chosen here decides whether consumers share state.
    /// </summary>
    private static void ConfigureServices(IServiceCollection services)
    {
        services.AddSingleton<ILogService, LogService>();
        services.AddSingleton<ILogManutencaoBancoService, LogManutencaoBancoService>();
        services.AddSingleton<IConfiguracaoManager, ConfiguracaoManager>();
        // A factory lambda is needed because the repository constructor takes a file path and a
        // root element name, which the container cannot supply. As a singleton, one repository
        // instance serves the whole process.
        services.AddSingleton<Infraestrutura.Repositorio.IGenericXmlRepository<Configuracao>>(sp =>
            {
                return new Infraestrutura.Repositorio.GenericXmlRepository<Configuracao>(FilePaths.ConfiguracaoXml, "ArrayOfConfiguracao");
            });
        services.AddSingleton<IConfiguracaoServicoBancoManager, ConfiguracaoServicoBancoManager>();
        services.AddSingleton<Infraestrutura.Repositorio.IGenericXmlRepository<ConfiguracaoServicoBanco>>(sp =>
            {
                return new Infraestrutura.Repositorio.GenericXmlRepository<ConfiguracaoServicoBanco>(FilePaths.ConfiguracaoServicoBancoXml, "ArrayOfConfiguracaoServicoBanco");
            });

        // Serviços
        services.AddSingleton<IAplicativoManager, AplicativoManager>();
        // This repository is transient, but a singleton that receives it through its constructor
        // keeps the one instance it got for the whole process lifetime.
        services.AddTransient<Infraestrutura.Repositorio.IGenericXmlRepository<Entidades.Aplicativo>>(provider => new Infraestrutura.Repositorio.GenericXmlRepository<Entidades.Aplicativo>(FilePaths.AplicativosXml, "ArrayOfAplicativo"));

        services.AddSingleton<IAplicativoSenhaRemotaManager, AplicativoSenhaRemotaManager>();
        services.AddTransient<Infraestrutura.Repositorio.IGenericXmlRepository<AplicativoSenhaRemota>>(provider => new Infraestrutura.Repositorio.GenericXmlRepository<AplicativoSenhaRemota>(FilePaths.AplicativosSenhaRemotaXml, "ArrayOfAplicativoSenhaRemota"));

        services.AddSingleton<ITarefaManager, TarefaManager>();
        services.AddTransient<Infraestrutura.Repositorio.IGenericXmlRepository<Tarefa>>(provider => new Infraestrutura.Repositorio.GenericXmlRepository<Tarefa>(FilePaths.TarefasXml, "ArrayOfTarefa"));

        services.AddSingleton<ILogManager, LogManager>();
        services.AddTransient<Infraestrutura.Repositorio.IGenericXmlRepository<Log>>(provider => new Infraestrutura.Repositorio.GenericXmlRepository<Log>(FilePaths.LogXml, "ArrayOfLog"));

        // Serviços de negócio
        services.AddTransient<IAplicativoConnManager, AplicativoConnManager>();
        services.AddTransient<IArquivoService, ArquivoService>();
        services.AddTransient<IArquivosTemporariosService, ArquivosTemporariosService>();
        services.AddTransient<IAtualizacaoAplicativoService, AtualizacaoAplicativoService>();
        services.AddTransient<IAtualizacaoMivilinService, AtualizacaoMivilinService>();
        services.AddTransient<IBackupClientesService, BackupClientesService>();
        services.AddTransient<IBackupDbService, BackupDbService>();
        services.AddTransient<IBackupExcluirService, BackupExcluirService>();
        services.AddTransient<IContatoClienteService, ContatoClienteService>();
        services.AddTransient<IAvisoUtilizacaoRegrasAtualizacaoPrecoService, AvisoUtilizacaoRegrasAtualizacaoPrecoService>();
        // Because this is transient, the instance resolved from the root provider in Main is built
        // only for that one migration run.
        services.AddTransient<IDataMigrator, DataMigrator>();
        services.AddTransient<IDevOpsService, DevOpsService>();
        services.AddTransient<IDownloadService, DownloadService>();
        services.AddTransient<IDropboxService, DropboxService>();
        services.AddTransient<IEmpresaMovimentoClienteService, EmpresaMovimentoClienteService>();
        services.AddTransient<IInstalacaoService, InstalacaoService>();
        services.AddTransient<ITarefasPortalService, TarefasPortalService>();

        // Presentation Forms
        services.AddTransient<frmAplicativoVersoes>();
        services.AddTransient<frmMotivoAtualizacao>();
        services.AddTransient<frmPrincipal>();
        services.AddTransient<frmStart>();

        // Presentation User Controls
        services.AddSingleton<ucAplicativos>();
        services.AddSingleton<ucConfiguracao>();
        services.AddSingleton<ucLogs>();
        services.AddSingleton<ucManutencao>();
        services.AddSingleton<ucPrincipal>();
        services.AddSingleton<ucServidorLiberacaoRemota>();

        // Serviços Externos
        // HttpClient genérico reutilizável
        services.AddTransient<HttpClientService>();
        services.AddSingleton<Infraestrutura.Servicos.IMonitoramentoWorker, Infraestrutura.Servicos.MonitoramentoWorker>();
        // The container returns this exact pre-built instance on every request. Because the
        // container did not create it, the container does not dispose it.
        services.AddSingleton(new PortalEndpoints());
        
        // Serviços Externos FTP
        services.AddTransient<IFTPService, FTPService>();
        
        // Serviços Externos Iis
        services.AddTransient<IIISService, IISService>();

        // Serviços Externos Api
        services.AddTransient<IAplicativoBuildService, PortalAplicativoBuildService>();
        services.AddTransient<IAtualizacaoVersaoService, AtualizaVersaoService>();
        services.AddTransient<IBackupService, BackupService>();
        services.AddTransient<IConfiguradorGeralService, ConfiguradorGeralService>();
        services.AddTransient<IContatoService, ContatoService>();
        services.AddTransient<IDropboxCredencialService, DropboxCredencialService>();
        services.AddTransient<IEmpresaMovimentoService, EmpresaMovimentoService>();
        services.AddTransient<IEmailService, EmailService>();
        services.AddTransient<IHorasBackupLocalService, HorasBackupLocalService>();
        services.AddTransient<IManutencaoBancoService, ManutencaoBancoService>();
        services.AddTransient<ISerialService, SerialService>();
        services.AddTransient<ITarefasService, TarefasService>();
        services.AddTransient<ITesteComunicacaoService, TesteComunicacaoService>();
        services.AddTransient<IVerificaVersaoService, VerificaVersaoService>();

        // A factory delegate is registered because DropboxService needs a client code known only
        // at run time. The logging and credential services are resolved once, when the Func itself
        // is resolved. For example, calling the Func with 42 and then with 7 builds two
        // DropboxService objects for codes 42 and 7 that share the same credential service
        // instance, even though that service is transient.
        services.AddTransient<Func<int, IDropboxService>>(provider =>
        {
            var logService = provider.GetRequiredService<ILogService>();
            var credService = provider.GetRequiredService<IDropboxCredencialService>();
            return (int codCliente) => new DropboxService(codCliente, logService, credService);
        });
        
        // Componentes genéricos
        services.AddTransient<IComboBox, ComboBox>();
        services.AddTransient<ITaskService, TaskService>();
    }
}
