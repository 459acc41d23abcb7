/*
 * Reports an application's installed version to the portal API. It builds a portal token for the
 * client, opens a Comunicacao on the version route with the primary and alternate addresses, and
 * posts Serial and Versao as JSON. It then reads the reply as RetornoApi and checks its Erro
 * field.
 */
namespace Mivilin.RegrasDeNegocio.Servicos
{
    using System;
    using System.Windows.Forms;
    using Ren9ve.Util;
    using Ren9ve.Util.API;
    using Ren9ve.Util.API.Entidades;
    using Ren9ve.Util.Forms.Menssagens;

    internal class AtualizaVersao : ServicosApi
    {
        public void Atualizar(int CodCliente, string Serial,string Versao)
        {
            try
            {
                // Client code 1000 returns at once, so no token is made and nothing is sent.
                if (CodCliente == 1000) return;
                var token = new TokenInterno().GerarTokenPortal(CodCliente);
                var com = new Comunicacao(UrlAppPortal, UrlVersao, UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(token);
                AplicativoVersao d = new AplicativoVersao()
                {
                    Serial = Serial,
                    Versao = Versao,
                };
                var json = SerializacaoHelper.JsonSerialize(d);
                var reterno = com.PostJsonAsync(json, null);
                var retornoDesserializado = SerializacaoHelper.JsonDeserialize<RetornoApi>(reterno);
                // A reply that arrives but carries a non-empty Erro still counts as a failure.
                if (!string.IsNullOrEmpty(retornoDesserializado.Erro))
                    throw new RegraDeNegocioException(retornoDesserializado.Erro);

            }
            catch (Exception e)
            {
                // Every failure reaches the caller as a RegraDeNegocioException that keeps only
                // the message text.
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }

    internal class AplicativoVersao
    {
        public string Serial { get; set; }
        public string Versao { get; set; }
    }
}
