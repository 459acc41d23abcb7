/*
 * Posts a customer's contact and registration records (names, tax ids, address, phone, e-mail) to
 * the portal's contact endpoint as a JSON array. The request is authenticated with a basic header
 * carrying the portal token generated for the customer code. A non-empty Erro in the RetornoApi
 * reply, or any failure along the way, is rethrown as a RegraDeNegocioException holding only the
 * message.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class Contato : ServicosApi
    {
        public void Enviar(int CodCliente, List<ContatoCliente> contatoClientes)
        {
            try
            {
                // Two customer codes, 1000 and 604, are skipped, and the method returns without
                // generating a token or sending data. The other senders in this namespace skip
                // only 1000.
                if (CodCliente == 1000 || CodCliente == 604)
                    return;

                TokenInterno tokenInterno = new TokenInterno ();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                    UrlContato,
                    UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                String json = Jalritor.Util.SerializacaoHelper.JsonSerialize(contatoClientes);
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
        /// Both CNPJ and CPF are carried, and nothing here checks which one is filled, so that is
        /// left to the caller.
        /// </summary>
        internal class ContatoCliente
        {
            public Int32 CodCliente { get; set; }
            public String RazaoSocial { get; set; }
            public String NomeFantasia { get; set; }
            public String CNPJ { get; set; }
            public String CPF { get; set; }
            public String RG { get; set; }
            public String InscricaoEstadual { get; set; }
            public Int32 CodCidadeIBGE { get; set; }
            public String UF { get; set; }
            public String Cidade { get; set; }
            public String Endereco { get; set; }
            public String EnderecoNumero { get; set; }
            public String EnderecoComplemento { get; set; }
            public String Bairro { get; set; }
            public String CEP { get; set; }
            public String Telefone { get; set; }
            public String Email { get; set; }
            public String CNAE { get; set; }
            public bool OptanteSimplesNacional { get; set; }
        }
    }
}
