/*
 * Monthly sales figures for one client company, posted in lists to the portal by
 * EmpresaMovimentoService.
 */
using System;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Model
{
    public class EmpresaClienteVendaMensal
    {
        public string Serial { get; set; }
        public int CodCliente { get; set; }
        public int CodigoEmpresaCliente { get; set; }
        public DateTime Data { get; set; }
        public decimal ValorVenda { get; set; }
        /// <summary>
        /// The invoice and bank-cash totals are nullable, so they can be left unset, while
        /// ValorVenda has no null state.
        /// </summary>
        public int? QuantidadeNotas { get; set; } 
        public decimal? ValorTotalNotas { get; set; }
        public decimal? QuantidateTotalItensNota { get; set; }
        public int? QuantidadeLancamentosBancosCaixa { get; set; }
        public decimal? ValorTotalBancosCaixa { get; set; } 
    }
}
