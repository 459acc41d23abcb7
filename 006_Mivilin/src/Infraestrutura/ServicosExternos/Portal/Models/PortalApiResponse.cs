/*
 * Common portal envelope, where Erro signals a portal-side failure and Objeto carries the payload
 * that services deserialize further.
 */
using System.Collections.Generic;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Models
{
    public class PortalApiResponse
    {
        public PortalApiResponse()
        {
            // Resultado, and the Status of each new result, start non-null, so a fresh instance
            // needs no null checks.
            Resultado = new List<PortalApiResponseResult>();
        }

        public int Codigo { get; set; }
        public string Erro { get; set; }
        public object Objeto { get; set; }
        public List<PortalApiResponseResult> Resultado { get; set; }
    }

    public class PortalApiResponseResult
    {
        public PortalApiResponseResult()
        {
            Status = new PortalApiResponseStatus();
        }

        public PortalApiResponseStatus Status { get; set; }
    }

    public class PortalApiResponseStatus
    {
        public int Codigo { get; set; }
    }


}
