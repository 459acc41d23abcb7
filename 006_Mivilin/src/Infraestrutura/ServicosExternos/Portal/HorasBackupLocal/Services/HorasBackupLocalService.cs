/*
 * Reports a customer's local backup hours to the portal. The serial and the hours string are
 * packed into a HorasBackup body and posted with a Basic token generated from the customer code;
 * code 1000 is skipped. The returned envelope is checked for Erro, and every failure is rethrown
 * as RegraDeNegocioException with only the message.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal;
using Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Services
{
    public class HorasBackupLocalService : IHorasBackupLocalService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public HorasBackupLocalService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }
        public async Task Enviar(int CodCliente, string Serial, string HorasBackupLocal)
        {
            try
            {
                // Returns before the body or token is built, so code 1000 sends nothing.
                if (CodCliente == 1000)
                    return;

                // HorasBackup is internal, so callers pass plain strings and the body is assembled
                // here.
                HorasBackup horas = new HorasBackup();
                horas.Serial = Serial;
                horas.HorasBakcupLocal = HorasBackupLocal;

                string token = _portalEndpoints.GerarTokenPortal(CodCliente);

                ApiResponse<PortalApiResponse> response = await _httpClient.Request()
                                                                .WithBasic(token)
                                                                .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_HorasBakcupLocal ?? "", horas)
                                                                .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                // Transport success is not enough; a non-empty Erro is a portal-side rejection.
                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro); 
            }
            catch (Exception e)
            {
                // Flattens every failure into one exception type and keeps only the message.
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }
}
