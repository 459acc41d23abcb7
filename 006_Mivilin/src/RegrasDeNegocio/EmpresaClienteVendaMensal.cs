using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Jalritor.Util;
using Jalritor.Util.Forms.Menssagens;
using Mivilin.Repositorio;
using Mivilin.RegrasDeNegocio.Servicos;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Sends monthly sales totals per company for application 1, at most once every fifteen days.
    /// </summary>
    public class EmpresaClienteVendaMensal
    {
        private Label msn = null;

        public EmpresaClienteVendaMensal(ref Label msn)
        {
            if (msn != null) this.msn = msn;
            else this.msn = new Label();
        } //Construtor

        public void Monitorar()
        {
            try
            {
                if (Aplicativo.listAplicativo.Count > 0)
                {
                    msn.Text = "Verificando Valores Empresas...";
                    Application.DoEvents();
                    Servicos.EmpresaVendaMensal objRen9velocity= new Servicos.EmpresaVendaMensal();
                    MOD_DB ora = new MOD_DB();
                    List< Servicos.EmpresaVendaMensal.EmpresaClienteVendaMensal> listCliente;
                    Servicos.EmpresaVendaMensal.EmpresaClienteVendaMensal obj;
                    String select;
                    DateTime dtEnviar;
                    foreach (Entidades.Aplic aplic in Aplicativo.listAplicativo)
                    {
                        if (aplic.CodCliente == 1000) continue;
                        if (aplic.CodAplicativo != 1) continue;
                        if (String.IsNullOrEmpty(aplic.BancoDados)) continue;
                        // Fifteen-day gap between sends; DateTime.MinValue means never sent and
                        // always passes.
                        if (aplic.DataEnvioValoresVendaJalritor > DateTime.Now.AddDays(-15)) continue;
                        ora.CriaStrConexao(aplic.BancoDados);
                        if (aplic.DataEnvioValoresVendaJalritor == DateTime.MinValue)
                        {
                            // First send covers everything from 01/01/1900.
                            aplic.DataEnvioValoresVendaJalritor = ConversorHelper.Data("01/01/1900");
                            dtEnviar = aplic.DataEnvioValoresVendaJalritor;
                        }
                        else
                        {
                            // Later sends go back two months to the first day of that month,
                            // resending months that may have changed. Example: last sent 20/05
                            // gives 01/03.
                            dtEnviar = aplic.DataEnvioValoresVendaJalritor.AddMonths(-2);
                            dtEnviar = new DateTime(dtEnviar.Year, dtEnviar.Month, 1);
                        }
                        select = " Select nt.CodEmpresas, ";
                        select += " Month(nt.DataEmissao) as Mes, ";
                        select += " Year(nt.DataEmissao) as Ano, ";
                        select += " Sum(nt.Valor - nt.ValorDevolucao) as ValorTotal ";
                        select += " From est.TAB_Notas nt ";
                        select += " Left Outer Join TAB_NaturezaOperacaoGraos natG on nt.CodNaturezaOperacao = natG.CodNaturezaOperacao ";
                        select += " Where (nt.VendaMercadorias = 1  ";
                        select += "        or nt.PrestacaoServicos = 1  ";
                        select += "        or (nt.DevolucaoNotaOrigem = 1 and nt.Tipo = 0) ";
                        select += "        or (natG.Venda = 1 and nt.Tipo = 1) ";
                        select += "        or (natG.ComplementoDePreco = 1 and nt.Tipo = 1)  ";
                        select += "        or (natg.DevolucaoVenda = 1 and nt.Tipo = 0)) ";
                        select += " And nt.Situacao = 'N' ";
                        // dtEnviar.ToString() follows the machine culture while style 103 expects
                        // dd/mm/yyyy, so this depends on the locale the process runs under.
                        select += " And nt.DataEmissao >= CONVERT(datetime, '" + dtEnviar.ToString() + "', 103) ";
                        select += " Group By nt.CodEmpresas, ";
                        select += "  		 Month(nt.DataEmissao), ";
                        select += " 		 Year(nt.DataEmissao) ";
                        select += " Order by Year(nt.DataEmissao), Month(nt.DataEmissao) ";
                        DataTable data = ora.GeraTabela(select, "tab");
                        if (data.Rows.Count == 0) continue;
                        listCliente = new List<Servicos.EmpresaVendaMensal.EmpresaClienteVendaMensal>();
                        foreach (DataRow row in data.Rows)
                        {
                            obj = new Servicos.EmpresaVendaMensal.EmpresaClienteVendaMensal();
                            listCliente.Add(obj);
                            obj.CodCliente = aplic.CodCliente;
                            obj.CodigoEmpresaCliente = ConversorHelper.Int(row["CodEmpresas"]);
                            // Each month is reported as its last day. Example: Ano 2024, Mes 2
                            // gives 29/02/2024.
                            obj.Data = new DateTime(ConversorHelper.Int(row["Ano"]), ConversorHelper.Int(row["Mes"]), DateTime.DaysInMonth(ConversorHelper.Int(row["Ano"]), ConversorHelper.Int(row["Mes"])) );
                            obj.ValorTotal = ConversorHelper.Decimal(row["ValorTotal"]);
                        }
                        objRen9velocity.Enviar(aplic.CodCliente, listCliente);
                        // The full current time is stored, unlike the date-only value in the
                        // bank-slip monitor.
                        aplic.DataEnvioValoresVendaJalritor = DateTime.Now;
                        Aplicativo.Save();
                    }
                    msn.Text = "";
                    Application.DoEvents();
                } //Tem cliente
            }
            catch (RegraDeNegocioException ex)
            {
                LogHelper.Salvar("Erro ao enviar empresas", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Erro ao enviar empresas", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        } //Monitorar
    }
}
