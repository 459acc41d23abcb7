/*
 * Customer contact record with company identity, tax registration and address fields, posted in
 * lists to the portal by ContatoService.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Model
{
    public class ContatoCliente
    {
        public int CodCliente { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string CNPJ { get; set; }
        public string CPF { get; set; }
        public string RG { get; set; }
        public string InscricaoEstadual { get; set; }
        /// <summary>
        /// IBGE city code stored as an integer; Cidade and UF hold the readable city name and state
        /// alongside it.
        /// </summary>
        public int CodCidadeIBGE { get; set; }
        public string UF { get; set; }
        public string Cidade { get; set; }
        public string Endereco { get; set; }
        public string EnderecoNumero { get; set; }
        public string EnderecoComplemento { get; set; }
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public string Telefone { get; set; }
        public string Email { get; set; }
        public string CNAE { get; set; }
        /// <summary>
        /// Whether the customer opts into Simples Nacional; false unless set.
        /// </summary>
        public bool OptanteSimplesNacional { get; set; }
    }
}
