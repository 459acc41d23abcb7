/*
 * Declares four synchronous members. Two of them take an AplicativoSenhaRemota, and two return
 * directory paths as strings.
 */
using Mivilin.Entidades;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IInstalacaoService
    {
        void InstalarFerramentasEServicoWindowsServidorLiberacaoRemota(AplicativoSenhaRemota aplicSenhaRemota, string diretorioCertificado = "");

        /// <summary>
        /// nomeSite defaults to "Default Web Site", which is the IIS default site name.
        /// </summary>
        string ObterCaminhoFisicoDoSite(string nomeSite = "Default Web Site");

        string ObterDiretorioRaizIIS();

        void RemoverServicoWindowsServidorLiberacaoRemota(AplicativoSenhaRemota aplicSenhaRemota);
    }
}
