/*
 * Tells the portal that database maintenance was done for a serial, authenticating with a basic
 * header built from the customer's portal token. Customer code 1000 returns without a request, and
 * errors come back as a RegraDeNegocioException with only the message.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class ManutencaoBanco : ServicosApi
    {
        public void ManutencaoRealizada(int CodCliente, String Serial)
        {
            try
            {
                if (CodCliente == 1000)
                    return;

                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                    UrlManutencaoBancoBackup,
                    UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                // The serial is sent as the body exactly as given, without passing through
                // JsonSerialize, unlike the object bodies used elsewhere.
                String retorno = con.PostJsonAsync(Serial);
                RetornoApi objRetorno = Jalritor.Util.SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }
}
