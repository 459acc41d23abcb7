using Mivilin.Infraestrutura.ServicosExternos.IIS.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.IIS.Interfaces
{
    /// <summary>
    /// Wraps the local web server configuration; the methods that return void run synchronously,
    /// unlike the others.
    /// </summary>
    public interface IIISService
    {
        /// <summary>
        /// Lista todos os Application Pools com suas configurações detalhadas.
        /// </summary>
        Task<List<AppPoolInfo>> ListarAppPools();

        /// <summary>
        /// Cria um novo Application Pool com as configurações padrão.
        /// </summary>
        /// <param name="nomePool">O nome do novo Application Pool a ser criado.</param>
        Task CriarAppPool(string nomePool);

        /// <summary>
        /// Lista todos os Sites (Websites e Aplicações) configurados no IIS.
        /// </summary>
        Task<List<SiteInfo>> ListarSites();

        /// <summary>
        /// Salva as configurações de um Site (Website ou Aplicação) e seus subcomponentes no IIS.
        /// Também altera o Application Pool vinculado a este componente.
        /// </summary>
        /// <param name="siteConfig">O objeto SiteInfo contendo as configurações a serem salvas.</param>
        Task SalvarSite(SiteInfo siteConfig);

        /// <summary>
        /// Cria uma aplicação de desenvolvimento no caminho físico informado.
        /// </summary>
        void ConverterDiretorioEmAplicacao(string nomeSite, string caminhoFisico, string nomePool);

        /// <summary>
        /// Lista todos os certificados SSL instalados na máquina.
        /// </summary>
        Task<List<CertificadoInfo>> ListarCertificadosInstalados();

        /// <summary>
        /// Importa um certificado digital a partir de um arquivo .pfx e o instala na máquina local.
        /// </summary>
        /// <param name="caminhoPfx">O caminho completo para o arquivo .pfx a ser importado.</param>
        /// <param name="senhaPfx">A senha usada para proteger a chave privada do arquivo .pfx.</param>
        void ImportarCertificadoPfx(string caminhoPfx, string senhaPfx);
    }
}
