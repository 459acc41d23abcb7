/*
 * Checks whether the portal answers. It calls the test route on the given or default base address,
 * also passing the alternate address, converts the reply with ConversorHelper.Bool and returns
 * false on any exception.
 */
using Ren9ve.Util;
using Ren9ve.Util.API;
using System;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    internal class TesteComunicacao : ServicosApi
    {
        public bool Testar(string url = "")
        {
            try
            {
                if (string.IsNullOrEmpty(url)) url = UrlAppPortal;
                var comunicacao = new Comunicacao(url, UrlTeste, UrlAppPortal_Alternativa);
                var retorno = ConversorHelper.Bool(comunicacao.GetAsync());
                return retorno;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
