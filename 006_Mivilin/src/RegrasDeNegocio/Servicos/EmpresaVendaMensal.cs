/*
 * Posts monthly sales totals for each of a customer's companies to the portal as a JSON array,
 * authenticated with a basic header holding the customer's portal token. Customer code 1000
 * returns before any token or request. Errors reported in the reply's Erro field, and any
 * exception raised while sending or parsing, reach the caller as a RegraDeNegocioException with
 * only the message.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class EmpresaVendaMensal : ServicosApi
    {
        public void Enviar(int CodCliente, List<EmpresaClienteVendaMensal> empresasClienteVendaMensal)
        {
            try
            {
                if (CodCliente == 1000)
                    return;

                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                    UrlEmpresasClienteVendaMensal,
                    UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                String json = Jalritor.Util.SerializacaoHelper.JsonSerialize(empresasClienteVendaMensal);
                String retorno = con.PostJsonAsync(json);

                RetornoApi objRetorno = Jalritor.Util.SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        /// <summary>
        /// Data is a full DateTime rather than a year and month pair, and ValorTotal is a Decimal.
        /// </summary>
        internal class EmpresaClienteVendaMensal
        {
            public Int32 CodCliente { get; set; }
            public Int32 CodigoEmpresaCliente { get; set; }
            public DateTime Data { get; set; }
            public Decimal ValorTotal { get; set; }
        }
    }
}
