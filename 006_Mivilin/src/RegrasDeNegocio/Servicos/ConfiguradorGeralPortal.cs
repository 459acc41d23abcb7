/*
 * Fetches the general portal settings, namely a shared version directory and the cloud FTP address
 * and login, from the configuration endpoint. The response arrives encrypted, so it is
 * AES-decrypted before the RetornoApi envelope is parsed, and its Objeto is then read as a single
 * ConfGeralPortal.
 */
using Jalritor.Util;
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class ConfiguradorGeralPortal : ServicosApi
    {
        public ConfGeralPortal Buscar()
        {
            try
            {
                // No token header is attached here, unlike in the customer-specific services.
                Comunicacao con = new Comunicacao(this.UrlAppPortal,
                    this.UrlConfiguradorGeral,
                    this.UrlAppPortal_Alternativa);

                String retorno = con.GetAsync();
                retorno = CriptografiaHelper.DecryptText_AES(retorno);

                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);

                return SerializacaoHelper.
                    JsonDeserialize<ConfGeralPortal>(objRetorno.Objeto);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public class ConfGeralPortal
        {
            public String DiretorioVersaoCompartilhada { get; set; }
            public String EnderecoVersaoNuvemFTP { get; set; }
            public String UsuarioFTPNuvem { get; set; }
            public String SenhaFTPNuvem { get; set; }
        }
    }
}
