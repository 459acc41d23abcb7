/*
 * The server is installed in three steps: an application pool, created only when absent; then the
 * site with its bindings; then a Windows service recreated from the folder's first executable and
 * started. The IIS service calls are asynchronous and are waited on in place, so each step
 * finishes before the next begins. The default site's physical path and its parent folder are read
 * straight through ServerManager.
 */
using Evvavex.Util;
using Microsoft.Web.Administration;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.ServicosExternos.IIS.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.IIS.Model;
using Mivilin.RegrasDeNegocio.Interfaces;
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Installs a remote password-release server from its folder: an IIS site with its own
    /// application pool and its HTTP/HTTPS bindings (the PFX imported for HTTPS), and the
    /// folder's executable as a Windows service through the service manager's command sc.
    /// </summary>
    public class InstalacaoService : IInstalacaoService
    {
        private readonly ILogService _logService;
        private readonly IIISService _iisService;

        public InstalacaoService(ILogService logService, IIISService iisService)
        {
            _logService = logService;
            _iisService = iisService;
        }

        /// <summary>The IIS site, its pool and the Windows service share this name.</summary>
        private static string Nome(AplicativoSenhaRemota aplicSenhaRemota) => "ServidorLiberacaoRemota" + aplicSenhaRemota.Cod;

        public void InstalarFerramentasEServicoWindowsServidorLiberacaoRemota(AplicativoSenhaRemota aplicSenhaRemota, string diretorioCertificado = "")
        {
            var nome = Nome(aplicSenhaRemota);
            // The pool name is compared ignoring case, and an existing pool is reused.
            if (!_iisService.ListarAppPools().GetAwaiter().GetResult().Any(p => p.Nome.Equals(nome, StringComparison.OrdinalIgnoreCase)))
                _iisService.CriarAppPool(nome).GetAwaiter().GetResult();

            var site = new SiteInfo { Nome = nome, CaminhoFisico = aplicSenhaRemota.Local, ApplicationPool = nome };
            var portaHttp = ConversorHelper.Int(aplicSenhaRemota.Porta);
            var portaHttps = ConversorHelper.Int(aplicSenhaRemota.PortaHttps);
            // Ports are converted with ConversorHelper.Int. A port of 0 or less adds no binding,
            // so with both ports at 0 the site is saved with no bindings.
            if (portaHttp > 0)
                site.Bindings.Add(new SiteBindingInfo { Protocolo = "http", Porta = portaHttp });
            if (portaHttps > 0)
            {
                // With a directory given, only the PFX file name is kept and joined to it:
                // "D:\certs" with "C:\old\srv.pfx" gives "D:\certs\srv.pfx".
                var pfx = string.IsNullOrEmpty(diretorioCertificado)
                    ? aplicSenhaRemota.ArquivoCertificado
                    : Path.Combine(diretorioCertificado, Path.GetFileName(aplicSenhaRemota.ArquivoCertificado));
                // The PFX is imported before the site is saved with a binding that names it by the
                // hash read from the same file and password.
                _iisService.ImportarCertificadoPfx(pfx, aplicSenhaRemota.SenhaCertificado);
                site.Bindings.Add(new SiteBindingInfo
                {
                    Protocolo = "https",
                    Porta = portaHttps,
                    CertificateHash = new X509Certificate2(pfx, aplicSenhaRemota.SenhaCertificado).GetCertHash()
                });
            }
            // The site is saved before any service change, so a failure here leaves the existing
            // service untouched.
            _iisService.SalvarSite(site).GetAwaiter().GetResult();

            // Only the first .exe found is used. With none, the method throws before the existing
            // service is removed.
            var executavel = Directory.GetFiles(aplicSenhaRemota.Local, "*.exe").FirstOrDefault()
                ?? throw new RegraDeNegocioException($"Executável do servidor de liberação remota não encontrado em {aplicSenhaRemota.Local}.");
            // The old service is deleted first so that create does not meet an existing name.
            RemoverServicoWindowsServidorLiberacaoRemota(aplicSenhaRemota);
            _logService.MostrarLog($"Instalando o serviço {nome}.");
            // sc needs the space after each "option=". The path and display name are quoted so
            // they survive spaces.
            Executar($"create {nome} binPath= \"{executavel}\" start= auto DisplayName= \"{aplicSenhaRemota.Descricao}\"");
            // Executar throws on a nonzero exit code, so a failed create never reaches start.
            Executar($"start {nome}");
        }

        public string ObterCaminhoFisicoDoSite(string nomeSite = "Default Web Site")
        {
            using (var sm = new ServerManager())
            {
                // This returns null when the site, its root application or its root virtual
                // directory is missing. Variables such as %SystemDrive% in the path are expanded.
                var caminho = sm.Sites[nomeSite]?.Applications["/"]?.VirtualDirectories["/"]?.PhysicalPath;
                return caminho == null ? null : Environment.ExpandEnvironmentVariables(caminho);
            }
        }

        /// <summary>The folder above the default site's, as C:\inetpub above C:\inetpub\wwwroot.</summary>
        public string ObterDiretorioRaizIIS()
        {
            var caminho = ObterCaminhoFisicoDoSite();
            // Trimming the trailing separator stops GetDirectoryName from returning the folder
            // itself.
            return caminho == null ? null : Path.GetDirectoryName(caminho.TrimEnd('\\', '/'));
        }

        /// <summary>Stops and deletes the server's Windows service, when there is one.</summary>
        public void RemoverServicoWindowsServidorLiberacaoRemota(AplicativoSenhaRemota aplicSenhaRemota)
        {
            var nome = Nome(aplicSenhaRemota);
            // A nonzero query exit code is taken as the service being absent.
            if (Sc($"query {nome}", out var estado) != 0)
                return;
            if (estado.Contains("RUNNING"))
                Executar($"stop {nome}");
            Executar($"delete {nome}");
        }

        /// <summary>Runs the service manager's command and gives its exit code, 0 on success.</summary>
        private static int Sc(string argumentos, out string saida)
        {
            var info = new ProcessStartInfo("sc", argumentos) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true };
            using (var processo = Process.Start(info))
            {
                // Output is read before WaitForExit, so a full output pipe cannot block the child
                // while this waits.
                saida = processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
                return processo.ExitCode;
            }
        }

        private static void Executar(string argumentos)
        {
            // The error message carries the sc arguments and the trimmed output.
            if (Sc(argumentos, out var saida) != 0)
                throw new RegraDeNegocioException($"Erro ao executar sc {argumentos}: {saida.Trim()}");
        }
    }
}
