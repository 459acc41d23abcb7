/*
 * Sends the list of companies registered for a customer to the portal's companies endpoint as one
 * JSON array. Each company carries registration, tax, address, contact and certificate data. A
 * basic authentication header carries the portal token generated for the customer code. Customer
 * code 1000 returns at once with no request, and a non-empty Erro in the reply or any other
 * exception is rethrown as a RegraDeNegocioException with only its message.
 */
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class Empresa : ServicosApi
    {
        public void Enviar(int CodCliente, List<EmpresaCliente> empresasCliente)
        {
            try
            {
                if (CodCliente == 1000)
                    return;

                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                    UrlEmpresasCliente,
                    UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                String json = Jalritor.Util.SerializacaoHelper.JsonSerialize(empresasCliente);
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
        /// CodigoEmpresaCliente is also a field of EmpresaClienteVendaMensal.
        /// ValidadeCertificadoDigital is a string rather than a DateTime, so its format is whatever
        /// the caller puts in, and CRT is an Int16.
        /// </summary>
        internal class EmpresaCliente
        {
            public Int32 CodCliente { get; set; }
            public Int32 CodigoEmpresaCliente { get; set; }
            public String RazaoSocial { get; set; }
            public String NomeFantasia { get; set; }
            public String CNPJ { get; set; }
            public String InscricaoEstadual { get; set; }
            public String InscricaoMunicipal { get; set; }
            public Int32 CodCidadeIBGE { get; set; }
            public String Endereco { get; set; }
            public String EnderecoNumero { get; set; }
            public String Bairro { get; set; }
            public String CEP { get; set; }
            public String Telefone { get; set; }
            public String Email { get; set; }
            public String CNAE { get; set; }
            public Int16 CRT { get; set; }
            public String ValidadeCertificadoDigital { get; set; }
        }
    }
}
