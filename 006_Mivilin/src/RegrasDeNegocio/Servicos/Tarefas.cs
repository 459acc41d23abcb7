/*
 * Talks to the portal's task route for the registered applications. Buscar gathers serials from
 * Aplicativo.listAplicativo and fetches their pending AplicativoTarefa items, Alterar sends a
 * changed task with PUT and Concluir deletes a task by code. Each call builds a portal token for a
 * client code, opens Comunicacao with the primary and alternate addresses and reads a RetornoApi.
 * A non-empty Erro or any exception becomes a RegraDeNegocioException. Concluir and Alterar skip
 * client code 1000 without any request.
 */
namespace Mivilin.RegrasDeNegocio.Servicos
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using Ren9ve.Util;
    using Ren9ve.Util.API;
    using Ren9ve.Util.API.Entidades;
    using Ren9ve.Util.Forms.Menssagens;

    internal class Tarefas : ServicosApi
    {
        public List<AplicativoTarefa> Buscar()
        {

            try
            {
                var lista = new List<AplicativoTarefa>();
                foreach (var i in Aplicativo.listAplicativo)
                {
                    // Entries with CodAplicativo zero or below, or equal to 1000, are left out;
                    // with codes 5, 0 and 1000, only the serial of the app with code 5 is sent.
                    if (i.CodAplicativo <= 0 || i.CodAplicativo == 1000) continue;
                    lista.Add(new AplicativoTarefa()
                    {
                        Serial = i.Serial,
                    });
                }
                // When no serial was collected, no request is made and an empty list comes back.
                if (lista.Count > 0)
                {
                    // One token serves the whole batch, built from the CodCliente of the first
                    // entry in listAplicativo, whether or not that entry was kept by the filter
                    // above.
                    var token = new TokenInterno().GerarTokenPortal(Aplicativo.listAplicativo.Select(x => x.CodCliente).FirstOrDefault());
                    var com = new Comunicacao(UrlAppPortal, UrlTarefa, UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(token);
                    Dictionary<string, object> dc = new Dictionary<string, object>();
                    // The whole serial list travels as JSON in one parameter named dados.
                    dc.Add("dados", SerializacaoHelper.JsonSerialize(lista));
                    var reterno = com.GetAsync(dc);
                    var retornoDesserializado = SerializacaoHelper.JsonDeserialize<RetornoApi>(reterno);
                    if (!string.IsNullOrEmpty(retornoDesserializado.Erro))
                        throw new RegraDeNegocioException(retornoDesserializado.Erro);
                    // The task list is read from RetornoApi.Objeto, not from the raw reply.
                    return SerializacaoHelper.JsonDeserializeList<AplicativoTarefa>(retornoDesserializado.Objeto);
                }
                else return new List<AplicativoTarefa>();
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }


        public void Concluir(long Cod, int CodCliente)
        {
            try
            {
                if (CodCliente == 1000) return;
                var token = new TokenInterno().GerarTokenPortal(CodCliente);
                var com = new Comunicacao(UrlAppPortal, UrlTarefa, UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(token);
                // Cod is cast to decimal and converted by ConversorHelper.Int, so an int task code
                // is what gets sent for deletion.
                var reterno = com.DeleteAsync(ConversorHelper.Int((decimal)Cod));
                var retornoDesserializado = SerializacaoHelper.JsonDeserialize<RetornoApi>(reterno);
                if (!string.IsNullOrEmpty(retornoDesserializado.Erro))
                    throw new RegraDeNegocioException(retornoDesserializado.Erro);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public void Alterar(AplicativoTarefa aplicativoTarefa, int CodCliente)
        {
            try
            {

                if (CodCliente == 1000) return;
                var token = new TokenInterno().GerarTokenPortal(CodCliente);
                var com = new Comunicacao(UrlAppPortal, UrlTarefa, UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(token);
                // The whole AplicativoTarefa, including Cod, is sent as the PUT body so the server
                // can tell which task changes.
                var json = SerializacaoHelper.JsonSerialize(aplicativoTarefa);
                var reterno = com.PutJsonAsync(json, null);
                var retornoDesserializado = SerializacaoHelper.JsonDeserialize<RetornoApi>(reterno);
                if (!string.IsNullOrEmpty(retornoDesserializado.Erro))
                    throw new RegraDeNegocioException(retornoDesserializado.Erro);

            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

    }

    internal class AplicativoTarefa
    {
        public long Cod { get; set; }
        public string Serial { get; set; }
        public string Tarefa { get; set; }
        public DateTime Data { get; set; }
        public string Mensagem { get; set; }
    }
}
