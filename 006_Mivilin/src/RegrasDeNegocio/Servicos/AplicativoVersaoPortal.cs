/*
 * Reads and updates application version records held by the portal service. Both methods build a
 * Comunicacao from the base, version-endpoint and alternative URLs inherited from ServicosApi,
 * exchange JSON with it, and parse the reply into a RetornoApi envelope whose Erro field signals
 * failure. Buscar reads the envelope's Objeto as a list of AplicativoVersaoBuild, and Atualizar
 * sends one such record carrying only Cod and VersaoAtual. Neither call attaches an authentication
 * header.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class AplicativoVersaoPortal : ServicosApi
    {
        public List<AplicativoVersaoBuild> Buscar()
        {
            // Any exception raised inside, including the RegraDeNegocioException thrown for a
            // non-empty Erro, is caught below and replaced by a new RegraDeNegocioException that
            // carries just the message text.
            try
            {
                Comunicacao con = new Comunicacao(this.UrlAppPortal,
                    this.UrlAplicativoVersao,
                    this.UrlAppPortal_Alternativa);

                String retorno = con.GetAsync();
                RetornoApi objRetorno = Jalritor.Util.SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);

                return Jalritor.Util.SerializacaoHelper.
                    JsonDeserializeList<AplicativoVersaoBuild>(objRetorno.Objeto);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public void Atualizar(int Cod, String Versao)
        {
            try
            {
                Comunicacao con = new Comunicacao(this.UrlAppPortal,
                    this.UrlAplicativoVersao,
                    this.UrlAppPortal_Alternativa);

                // Only Cod and VersaoAtual are set, so the other string properties keep their
                // default null values when serialized.
                AplicativoVersaoBuild dados = new AplicativoVersaoBuild();
                dados.Cod = Cod;
                dados.VersaoAtual = Versao;

                String json = Jalritor.Util.SerializacaoHelper.JsonSerialize(dados);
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

        public class AplicativoVersaoBuild
        {
            public int Cod { get; set; }
            public String Descricao { get; set; }
            public String VersaoAtual { get; set; }
            public string BuildName { get; set; }
            public string FolderPublished { get; set; }
            public String ExcecaoCompactarVersao { get; set; }
        }
    }
}
