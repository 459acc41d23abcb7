/*
 * Asks the portal for the serial of one application of one customer and returns the envelope's
 * Objeto as text. It passes codCliente and codAplicativo to GetAsync in a dictionary, under a
 * basic header built from the customer's portal token.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class Serial : ServicosApi
    {
        public String Buscar(int codCliente, int codAplicativo)
        {
            try
            {
                // Customer code 1000 gets an empty string without any request being made.
                if (codCliente == 1000)
                    return String.Empty;

                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(codCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlSerial,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                Dictionary<String, object> parametros = new Dictionary<string, object>();
                parametros.Add("codCliente", codCliente);
                parametros.Add("codAplicativo", codAplicativo);

                String retorno = con.GetAsync(parametros);
                RetornoApi objRetorno = Jalritor.Util.SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);

                return objRetorno.Objeto.ToString();
            }
            catch (Exception)
            {
                // Every failure is swallowed and yields an empty string, including a non-empty
                // Erro or a null Objeto that makes ToString throw. Callers therefore cannot tell
                // an error from the code-1000 case.
                return String.Empty;
            }
        }
    }
}
