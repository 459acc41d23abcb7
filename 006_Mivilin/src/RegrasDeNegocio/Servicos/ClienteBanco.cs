/*
 * Sends a customer's per-bank, per-month boleto counts and fees to the portal service as a JSON
 * array, authenticated with a basic header built from the customer's portal token. For customer
 * code 1000 the method returns before generating a token or sending anything. A non-empty Erro in
 * the RetornoApi reply, or any other exception, reaches the caller as a RegraDeNegocioException
 * with only the message.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class ClienteBanco : ServicosApi
    {
        public void Enviar(int CodCliente, List<ClienteBancos> bancos)
        {
            try
            {
                if (CodCliente == 1000)
                    return;

                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                    UrlClienteBanco,
                    UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                String json = Jalritor.Util.SerializacaoHelper.JsonSerialize(bancos);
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
        /// Each element becomes one object of the posted array. Ano is an Int16 and Mes a Byte.
        /// </summary>
        internal class ClienteBancos
        {
            public Int32 CodCliente { get; set; }
            public Int16 Ano { get; set; }
            public Byte Mes { get; set; }
            public String Banco { get; set; }
            public Int32 QuantidadeBoletos { get; set; }
            public Decimal TarifaBoletos { get; set; }
        }
    }
}
