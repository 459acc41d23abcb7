/*
 * Reads and changes the local IIS configuration through Microsoft.Web.Administration and the local
 * machine's personal certificate store. Each method opens its own ServerManager or X509Store and
 * disposes it, so calls share nothing except the injected log service. The list methods log
 * failures to a file and return whatever they collected, possibly an empty list, instead of
 * throwing. The write methods wrap every failure, including their own validation errors, in
 * RegraDeNegocioException. IIS changes take effect only when CommitChanges runs, after all edits
 * for a pool, site or application are made.
 */
using Microsoft.Web.Administration;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.IIS.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.IIS.Model;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO;

namespace Mivilin.Infraestrutura.ServicosExternos.IIS.Services
{
    public class IISService : IIISService
    {
        private readonly ILogService _logService;

        public IISService(ILogService logService)
        {
            _logService = logService;
        }

        // --- APP POOLS ---
        public async Task<List<AppPoolInfo>> ListarAppPools()
        {
            // Pools collected before an exception are still returned, sorted by name.
            var lista = new List<AppPoolInfo>();
            try
            {
                using (ServerManager sm = new ServerManager())
                {
                    foreach (var pool in sm.ApplicationPools)
                    {
                        lista.Add(new AppPoolInfo
                        {
                            Nome = pool.Name,
                            Status = pool.State.ToString(),
                            VersaoNet = pool.ManagedRuntimeVersion,
                            ModoInicio = pool.StartMode.ToString()
                        });
                    }
                }
            }
            catch (Exception ex) { await _logService.SalvarArquivo("Erro listar Pools", ex).ConfigureAwait(false); }
            return lista.OrderBy(x => x.Nome).ToList();
        }

        public async Task CriarAppPool(string nomePool)
        {
            try
            {
                using (ServerManager sm = new ServerManager())
                {
                    // The duplicate check ignores case. The RegraDeNegocioException it throws is
                    // caught below, logged and rethrown wrapped with the "Erro ao criar Pool: "
                    // prefix.
                    if (sm.ApplicationPools.Any(p => p.Name.Equals(nomePool, StringComparison.OrdinalIgnoreCase)))
                        throw new RegraDeNegocioException($"Pool '{nomePool}' já existe.");

                    var newPool = sm.ApplicationPools.Add(nomePool);
                    // New pools use CLR v4.0 in integrated pipeline mode, and AlwaysRunning starts
                    // the worker process when IIS starts rather than on the first request.
                    newPool.ManagedRuntimeVersion = "v4.0"; // Default .NET Framework 4.0
                    newPool.ManagedPipelineMode = ManagedPipelineMode.Integrated;
                    newPool.StartMode = StartMode.AlwaysRunning;
                    // A zero Time turns off interval recycling, and clearing Schedule removes
                    // fixed-time recycles, so the pool is not recycled on a timer.
                    newPool.Recycling.PeriodicRestart.Time = TimeSpan.Zero; // Desabilita reciclagem automática padrão
                    newPool.Recycling.PeriodicRestart.Schedule.Clear();

                    // Nothing is written to IIS until this call, so an exception before it leaves
                    // the configuration unchanged.
                    sm.CommitChanges();
                    _logService.MostrarLog($"Pool '{nomePool}' criado com sucesso.");
                }
            }
            catch (Exception ex) {
                await _logService.SalvarArquivo("Erro criar Pool", ex).ConfigureAwait(false);
                throw new RegraDeNegocioException("Erro ao criar Pool: " + ex.Message, ex); 
            }
        }

        // --- SITES ---
        public async Task<List<SiteInfo>> ListarSites()
        {
            var lista = new List<SiteInfo>();
            try
            {
                using (ServerManager sm = new ServerManager())
                {
                    foreach (var site in sm.Sites)
                    {
                        var siteInfo = new SiteInfo
                        {
                            Id = site.Id,
                            Nome = site.Name,
                            Estado = site.State.ToString(),
                            AutoStart = site.ServerAutoStart
                        };

                        // The root application "/" supplies the site's pool and physical path. A
                        // site without a root application leaves both null.
                        var rootApp = site.Applications["/"];
                        if (rootApp != null)
                        {
                            siteInfo.ApplicationPool = rootApp.ApplicationPoolName;
                            var rootDir = rootApp.VirtualDirectories["/"];
                            siteInfo.CaminhoFisico = rootDir?.PhysicalPath;
                        }

                        foreach (var b in site.Bindings)
                        {
                            // BindingInformation has the form IP:port:host, so "*:8080:" splits
                            // into "*", "8080" and "" and gives port 8080. A part that does not
                            // parse leaves the port at 0.
                            var partesBinding = b.BindingInformation.Split(':');
                            int porta = 0;
                            if (partesBinding.Length >= 2)
                                int.TryParse(partesBinding[1], out porta);

                            // Each binding's certificate name is looked up separately, so a site
                            // with several https bindings opens the certificate store once per
                            // binding.
                            siteInfo.Bindings.Add(new SiteBindingInfo
                            {
                                Protocolo = b.Protocol,
                                Porta = porta,
                                HostName = b.Host,
                                CertificateHash = b.CertificateHash,
                                CertificateStoreName = b.CertificateStoreName,
                                NomeCertificadoAmigavel = BuscarNomeCertificado(b.CertificateHash)
                            });
                        }
                        lista.Add(siteInfo);
                    }
                }
            }
            catch (Exception ex) { await _logService.SalvarArquivo("Erro listar Sites", ex).ConfigureAwait(false); }
            // Unlike ListarAppPools, this list keeps the order in which ServerManager returns the
            // sites.
            return lista;
        }

        public async Task SalvarSite(SiteInfo siteConfig)
        {
            try
            {
                // Validações Básicas
                if (string.IsNullOrEmpty(siteConfig.Nome))
                    throw new RegraDeNegocioException("Nome do site obrigatório.");
                if (string.IsNullOrEmpty(siteConfig.CaminhoFisico))
                    throw new RegraDeNegocioException("Caminho físico obrigatório.");
                if (!Directory.Exists(siteConfig.CaminhoFisico))
                    throw new RegraDeNegocioException("Caminho físico não existe.");
                // At least one binding is needed because the first one is used when a new site is
                // created.
                if (siteConfig.Bindings.Count == 0)
                    throw new RegraDeNegocioException("Informe ao menos uma porta.");

                using (ServerManager sm = new ServerManager())
                {
                    // Port conflicts with other sites are checked before anything is changed, so a
                    // clash aborts without modifying IIS.
                    VerificarConflitoPortas(sm, siteConfig);

                    // Sites are matched by name: an existing site is updated in place, otherwise a
                    // new one is created.
                    var site = sm.Sites[siteConfig.Nome];
                    if (site == null)
                    {
                        _logService.MostrarLog($"Criando site: {siteConfig.Nome}");
                        var primeiro = siteConfig.Bindings[0];
                        string bindStr = $"*:{primeiro.Porta}:{primeiro.HostName}";
                        // Sites.Add needs an initial binding, built as "*:port:host" on all
                        // addresses from the first entry. The binding rebuild below replaces it.
                        site = sm.Sites.Add(siteConfig.Nome, primeiro.Protocolo, bindStr, siteConfig.CaminhoFisico);

                        if (primeiro.Protocolo == "https" && primeiro.CertificateHash != null)
                        {
                            site.Bindings[0].CertificateHash = primeiro.CertificateHash;
                            site.Bindings[0].CertificateStoreName = "My";
                        }
                    }
                    else
                    {
                        _logService.MostrarLog($"Atualizando site: {siteConfig.Nome}");
                        // For an existing site only the root physical path is changed here; pool,
                        // auto-start and bindings are set below in both cases.
                        site.Applications["/"].VirtualDirectories["/"].PhysicalPath = siteConfig.CaminhoFisico;
                    }

                    site.Applications["/"].ApplicationPoolName = siteConfig.ApplicationPool;
                    site.ServerAutoStart = siteConfig.AutoStart;

                    // Sincronizar Bindings
                    site.Bindings.Clear();
                    // After Clear, the bindings are rebuilt from siteConfig alone, so any binding
                    // missing from the list is removed. Only https entries with a hash get a
                    // certificate, always from the "My" store; an https entry without a hash is
                    // added without a certificate.
                    foreach (var bDTO in siteConfig.Bindings)
                    {
                        string bindInfo = $"*:{bDTO.Porta}:{bDTO.HostName}";
                        var novoBind = site.Bindings.Add(bindInfo, bDTO.Protocolo);

                        if (bDTO.Protocolo == "https" && bDTO.CertificateHash != null)
                        {
                            novoBind.CertificateHash = bDTO.CertificateHash;
                            novoBind.CertificateStoreName = "My";
                        }
                    }

                    sm.CommitChanges();
                    _logService.MostrarLog("Site configurado com sucesso no IIS.");
                }
            }
            catch (Exception ex) { 
                // Validation errors thrown above also end up here, so they are logged to file and
                // rethrown with the "Erro IIS: " prefix.
                await _logService.SalvarArquivo("Erro salvar site " + siteConfig.Nome, ex).ConfigureAwait(false);
                throw new RegraDeNegocioException("Erro IIS: " + ex.Message, ex); 
            }
        }

        /// <summary>
        /// Turns a folder into an application of an existing site, using the folder's own name as
        /// the alias, or repoints an application that already has that alias. Errors are rethrown
        /// with their original message and are not logged to a file.
        /// </summary>
        public void ConverterDiretorioEmAplicacao(string nomeSite, string caminhoFisico, string nomePool)
        {
            try
            {
                // Trailing backslashes are removed first so that Path.GetFileName returns the
                // folder name: C:\sites\api\ becomes C:\sites\api and the alias /api.
                string caminhoLimpo = caminhoFisico.TrimEnd('\\');
                string aliasPath = "/" + Path.GetFileName(caminhoLimpo);

                using (ServerManager sm = new ServerManager())
                {
                    var site = sm.Sites[nomeSite];
                    if (site == null)
                        throw new RegraDeNegocioException($"Site '{nomeSite}' não encontrado.");

                    var app = site.Applications[aliasPath];
                    if (app == null)
                    {
                        app = site.Applications.Add(aliasPath, caminhoLimpo);
                    }
                    else
                    {
                        app.VirtualDirectories["/"].PhysicalPath = caminhoLimpo;
                    }

                    app.ApplicationPoolName = nomePool;

                    // Otimização serviço - Application Initialization
                    app.SetAttributeValue("serviceAutoStartEnabled", true);
                    // Together with serviceAutoStartEnabled, preloadEnabled makes IIS start and
                    // warm the application when its pool starts, which pairs with the
                    // AlwaysRunning mode that CriarAppPool sets.
                    app.SetAttributeValue("preloadEnabled", true);

                    sm.CommitChanges();
                    _logService.MostrarLog($"Aplicação '{aliasPath}' configurada.");
                }
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message, ex);
            }
        }

        public async Task<List<CertificadoInfo>> ListarCertificadosInstalados()
        {
            var lista = new List<CertificadoInfo>();
            try
            {
                // Only the LocalMachine personal (My) store is read, which is the same store
                // SalvarSite names for https bindings.
                using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadOnly);
                    foreach (var cert in store.Certificates)
                    {
                        // A certificate without a friendly name is shown by its subject, and its
                        // expiry date is appended in dd/MM/yy format.
                        string nome = string.IsNullOrEmpty(cert.FriendlyName) ? cert.Subject : cert.FriendlyName;
                        lista.Add(new CertificadoInfo
                        {
                            NomeAmigavel = $"{nome} [Exp: {cert.NotAfter:dd/MM/yy}]",
                            Issuer = cert.Issuer,
                            Thumbprint = cert.Thumbprint,
                            Hash = cert.GetCertHash(),
                            DataVencimento = cert.NotAfter
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro listar Certificados", ex).ConfigureAwait(false);
            }
            return lista;
        }

        /// <summary>
        /// Realiza a instalação de um certificado PFX no repositório de certificados da máquina local.
        /// </summary>
        /// <param name="caminhoPfx">Caminho completo para o arquivo PFX.</param>
        /// <param name="senhaPfx">Senha do certificado.</param>
        public void ImportarCertificadoPfx(string caminhoPfx, string senhaPfx)
        {
            try
            {
                if (!File.Exists(caminhoPfx))
                    throw new RegraDeNegocioException("Arquivo PFX não encontrado.");

                // MachineKeySet stores the private key for the machine rather than for the current
                // user, and PersistKeySet keeps it after this object is released, so IIS can use
                // the key for https. Exportable allows the key to be exported later.
                var certificado = new X509Certificate2(caminhoPfx, senhaPfx,
                    X509KeyStorageFlags.MachineKeySet |
                    X509KeyStorageFlags.Exportable |
                    X509KeyStorageFlags.PersistKeySet);

                using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadWrite);
                    // The thumbprint lookup keeps the same certificate from being added twice; an
                    // existing one is left as it is and only a log line is written.
                    var existente = store.Certificates.Find(X509FindType.FindByThumbprint, certificado.Thumbprint, false);
                    if (existente.Count == 0)
                    {
                        store.Add(certificado);
                        _logService.MostrarLog($"Certificado '{certificado.FriendlyName}' importado.");
                    }
                    else
                    {
                        _logService.MostrarLog("Certificado já existe.");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException("Erro ao importar PFX: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Throws on the first port in siteConfig that another site already uses, comparing port
        /// numbers only, regardless of protocol, host name or IP. The site with the same name,
        /// ignoring case, is skipped so that re-saving a site does not clash with its own bindings.
        /// </summary>
        private void VerificarConflitoPortas(ServerManager sm, SiteInfo siteConfig)
        {
            foreach (var site in sm.Sites)
            {
                if (site.Name.Equals(siteConfig.Nome, StringComparison.OrdinalIgnoreCase))
                    continue;

                foreach (var bind in site.Bindings)
                {
                    foreach (var meuBind in siteConfig.Bindings)
                    {
                        // Existing bindings whose port does not parse are skipped.
                        var partes = bind.BindingInformation.Split(':');
                        if (partes.Length >= 2 && int.TryParse(partes[1], out int portaExistente))
                        {
                            if (portaExistente == meuBind.Porta)
                                throw new RegraDeNegocioException($"A porta {meuBind.Porta} já está em uso pelo site '{site.Name}'.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns "" when there is no hash, the friendly name (or the subject if that is empty)
        /// when a certificate with this thumbprint is found, and "Certificado Desconhecido" when
        /// none matches or the store cannot be read.
        /// </summary>
        private string BuscarNomeCertificado(byte[] hash)
        {
            if (hash == null || hash.Length == 0) return "";
            try
            {
                using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadOnly);
                    // The thumbprint is the hash in uppercase hex without separators: bytes 0xAB,
                    // 0x01 give "AB-01" from BitConverter and "AB01" after Replace.
                    string hex = BitConverter.ToString(hash).Replace("-", "");
                    var certs = store.Certificates.Find(X509FindType.FindByThumbprint, hex, false);
                    if (certs.Count > 0)
                        return string.IsNullOrEmpty(certs[0].FriendlyName) ? certs[0].Subject : certs[0].FriendlyName;
                }
            }
            catch { }
            return "Certificado Desconhecido";
        }
    }
}
