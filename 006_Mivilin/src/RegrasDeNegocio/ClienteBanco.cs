/*
 * Sends each client's monthly boleto counts per bank to a remote service. For each registered
 * application record that passes the client, application, database and ten-day filters, it points
 * one shared MOD_DB at that record's database and runs one of two grouped queries from the last
 * send date. It maps the rows to ClienteBancos objects, sends them, then stores a new send date
 * and saves the list. A label shows progress, and DoEvents keeps it painted. Any error is logged
 * and rethrown as a RegraDeNegocioException.
 */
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
    public class ClienteBanco
    {
        /// <summary>
        /// Used only to show status text. It is never null after construction.
        /// </summary>
        private Label msn = null;

        /// <summary>
        /// The ref parameter is only read. A null label is replaced by an unattached Label, so
        /// later writes to Text need no null checks and show nowhere.
        /// </summary>
        public ClienteBanco(ref Label msn)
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
                    msn.Text = "Verificando Bancos...";
                    Application.DoEvents();
                    // One sender and one MOD_DB serve every record. CriaStrConexao repoints the
                    // connection before each query.
                    Servicos.ClienteBanco objRen9velocity= new Servicos.ClienteBanco();
                    MOD_DB ora = new MOD_DB();
                    List< Servicos.ClienteBanco.ClienteBancos> listCliente;
                    Servicos.ClienteBanco.ClienteBancos obj;
                    String select = String.Empty;
                    foreach (Entidades.Aplic aplic in Aplicativo.listAplicativo)
                    {
                        if (aplic.CodCliente == 1000 || aplic.CodCliente == 604) continue;
                        if (aplic.CodAplicativo != 1 && aplic.CodAplicativo != 15) continue;
                        if (String.IsNullOrEmpty(aplic.BancoDados)) continue;
                        // The record is skipped when its last send is under ten days old. For
                        // example, a send four days ago is later than Now minus 10, so it is
                        // skipped; a send twelve days ago is processed. A MinValue date always
                        // passes.
                        if (aplic.DataEnvioBancosJalritor > DateTime.Now.AddDays(-10)) continue;
                        ora.CriaStrConexao(aplic.BancoDados);
                        // A record that was never sent starts from a fixed start date rather than
                        // MinValue, so the query's lower bound is a real date.
                        if (aplic.DataEnvioBancosJalritor == DateTime.MinValue) aplic.DataEnvioBancosJalritor = ConversorHelper.Data("01/01/2019");

                        if (aplic.CodAplicativo == 1)
                        {
                            select = " Select Year(tit.DataEmissao) as Ano, ";
                            select += " Month(tit.dataemissao) as Mes, ";
                            select += " b.Descricao as Banco, ";
                            select += " Count(tit.Boleto) as QuantidadeBoletos, ";
                            select += " Max(pag.Tarifa) as TarifaBoletos ";
                            select += " From tab_financeirotitulos tit ";
                            select += " Inner Join TAB_FinanceiroTitulosPagamentos pag on pag.codFinanceiroTitulos = tit.cod ";
                            select += " Inner Join TAB_Bancos b on b.cod = pag.codBancos ";
                            // Style 103 makes SQL Server read the string as dd/mm/yyyy, so
                            // FormatHelper.Data must produce that layout. The grouping yields one
                            // row per bank, year and month.
                            select += " Where tit.DataEmissao >= Convert(datetime, '" + FormatHelper.Data(aplic.DataEnvioBancosJalritor) + "', 103) ";
                            select += " Group By b.Descricao, Year(tit.Dataemissao), Month(tit.DataEmissao) ";
                        }
                        else if (aplic.CodAplicativo == 15)
                        {
                            // This schema uses singular table names and has no tariff column, so
                            // TarifaBoletos is always 0. The filter at the loop top guarantees
                            // that one of these two branches sets select.
                            select = " Select Year(tit.DataEmissao) as Ano, ";
                            select += " Month(tit.DataEmissao) as Mes, ";
                            select += " b.Descricao as Banco, ";
                            select += " Count(tit.Boleto) as QuantidadeBoletos, ";
                            select += " 0 as TarifaBoletos ";
                            select += " From TAB_FinanceiroTitulo tit ";
                            select += " Inner Join TAB_FinanceiroTituloPagamento pag on tit.Cod = pag.CodFinanceiroTitulo ";
                            select += " Inner Join TAB_Banco b on pag.CodBanco = b.Cod ";
                            select += " Where tit.DataEmissao >= Convert(datetime, '" + FormatHelper.Data(aplic.DataEnvioBancosJalritor) + "', 103) ";
                            select += " Group By b.Descricao, Year(tit.DataEmissao), Month(tit.DataEmissao) ";
                        }

                        DataTable dataT = ora.GeraTabela(select, "tab");
                        DataTable data = dataT;
                        // With no rows, the send date is left unchanged, so the same window is
                        // queried again on the next run.
                        if (data.Rows.Count == 0) continue;
                        listCliente = new List<Servicos.ClienteBanco.ClienteBancos>();
                        foreach (DataRow row in data.Rows)
                        {
                            obj = new Servicos.ClienteBanco.ClienteBancos();
                            // The object is added before its fields are filled. This works because
                            // the list holds the reference.
                            listCliente.Add(obj);
                            obj.CodCliente = aplic.CodCliente;
                            obj.Ano = ConversorHelper.Short(row["Ano"]);
                            obj.Mes = ConversorHelper.Byte(row["Mes"]);
                            obj.Banco = row["Banco"].ToString();
                            obj.QuantidadeBoletos = ConversorHelper.Int(row["QuantidadeBoletos"]);
                            obj.TarifaBoletos = ConversorHelper.Decimal(row["TarifaBoletos"]);
                        }
                        objRen9velocity.Enviar(aplic.CodCliente, listCliente);
                        // The date moves only after Enviar returns. If Enviar throws, this record
                        // keeps its old date and is retried. Saving after each record keeps
                        // earlier records from being resent when a later one fails.
                        aplic.DataEnvioBancosJalritor = ConversorHelper.Data(FormatHelper.Data());
                        Aplicativo.Save();
                    }
                    msn.Text = "";
                    Application.DoEvents();
                } //Tem cliente
            }
            catch (RegraDeNegocioException ex)
            {
                LogHelper.Salvar("Erro ao enviar empresas", ex);
                // Both handlers do the same thing. They rethrow a new exception built from the
                // caught one's message and inner exception, not the caught exception itself.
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
