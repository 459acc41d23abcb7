using Mivilin.Entidades;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;

namespace Mivilin.RegrasDeNegocio
{
    public class InstalacaoService : IInstalacaoService
    {
        public void InstalarFerramentasEServicoWindowsServidorLiberacaoRemota(AplicativoSenhaRemota aplicSenhaRemota, string diretorioCertificado = "") => throw new NotImplementedException();
        public string ObterCaminhoFisicoDoSite(string nomeSite = "Default Web Site") => throw new NotImplementedException();
        public string ObterDiretorioRaizIIS() => throw new NotImplementedException();
        public void RemoverServicoWindowsServidorLiberacaoRemota(AplicativoSenhaRemota aplicSenhaRemota) => throw new NotImplementedException();
    }
}
