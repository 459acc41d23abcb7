/*
 * Reports a client's current application version to the portal. It authenticates with a Basic
 * token generated for the client code and posts a one-element list of AplicativoVersao to
 * UrlPortal_VersaoV5. Transport failures and a non-empty portal Erro both surface as
 * RegraDeNegocioException.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Evvavex.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using Mivilin.UtilMivilin;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Services
{
    public class AtualizaVersaoService : IAtualizacaoVersaoService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;

        public AtualizaVersaoService(HttpClientService httpClient,
                                     PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }

        public async Task Atualizar(int codCliente, string serial, string versao, MotivoAtualizacao motivoAtualizacao)
        {
            try
            {
                // Client code 1000 returns at once: no token is generated and no request is sent.
                if (codCliente == 1000) return;

                var token = _portalEndpoints.GerarTokenPortal(codCliente);
                // The endpoint receives a list, although each call reports only one version.
                var aplicativosVersao = new List<AplicativoVersao>
                {
                    new AplicativoVersao
                    {
                        // The enum's id, not its name, is sent. RetornaIdDoEnumerado fetches the
                        // id and ConversorHelper.Short narrows it to fit the short property.
                        Serial = serial,
                        Versao = versao,
                        MotivoAtualizacao = ConversorHelper.Short(EnumHelper.RetornaIdDoEnumerado(motivoAtualizacao))
                    }
                };

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_VersaoV5 ?? "", aplicativosVersao)
                    .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);
            }
            catch (Exception ex)
            {
                // Every exception, including those thrown just above, is rewrapped keeping only
                // its message.
                throw new RegraDeNegocioException(ex.Message);
            }
        }
    }
}
