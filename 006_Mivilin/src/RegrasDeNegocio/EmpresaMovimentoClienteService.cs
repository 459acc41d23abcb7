/*
 * For each registered ERP application with a database, this code reads monthly sales totals per
 * company from that application's own database and sends them through the company-movement
 * service. It skips applications whose last send is less than 15 days old. After a successful send
 * it stamps the application and saves it, so the 15-day window restarts. Any failure is logged to
 * file and rethrown as RegraDeNegocioException. That stops the loop for the remaining
 * applications.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Model;
using Mivilin.RegrasDeNegocio.Interfaces;

namespace Mivilin.RegrasDeNegocio
{
    public class EmpresaMovimentoClienteService : IEmpresaMovimentoClienteService
    {
        private readonly ILogService _logService;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IEmpresaMovimentoService _empresaMovimentoService;

        public EmpresaMovimentoClienteService(ILogService logService, IAplicativoManager aplicativoManager, IEmpresaMovimentoService empresaMovimentoService)
        {
            _logService = logService;
            _aplicativoManager = aplicativoManager;
            _empresaMovimentoService = empresaMovimentoService;
        } //Construtor

        public async Task MonitorarMovimentoAsync()
        {
            try
            {
                var aplicativos = await _aplicativoManager.BuscarTodosAsync();
                // With no applications nothing is logged and the method returns at once.
                if (aplicativos.Count > 0)
                {
                    _logService.MostrarLog("Verificando Valores Empresas...");
                    List<EmpresaClienteVendaMensal> listCliente;
                    EmpresaClienteVendaMensal obj;
                    String select;
                    DateTime dtEnviar;
                    foreach (Entidades.Aplicativo aplic in aplicativos)
                    {
                        // Client code 1000 is always skipped.
                        if (aplic.CodCliente == 1000) continue;
                        if (aplic.AplicativoPortal != UtilMivilin.Aplicativo._ERP) continue;
                        if (String.IsNullOrEmpty(aplic.BancoDados)) continue;
                        // A never-sent application holds DateTime.MinValue, which is always older
                        // than 15 days, so it passes this check.
                        if (aplic.DataEnvioMovimento > DateTime.Now.AddDays(-15)) continue;
                        // Each application gets its own connection, built from its service
                        // configuration and database name.
                        MOD_DB ora = new MOD_DB(aplic.ConfiguracaoServicoBanco, aplic.BancoDados);
                        if (aplic.DataEnvioMovimento == DateTime.MinValue)
                        {
                            // On a first send, the start date reaches back far enough to take
                            // every note.
                            dtEnviar = new DateTime(1900, 1, 1);
                        }
                        else
                        {
                            // Later sends reopen the last two whole months before the previous
                            // send, so late or changed notes in them are sent again. A send in
                            // March gives the 1st of January; a send in February gives the 1st of
                            // December of the year before.
                            dtEnviar = aplic.DataEnvioMovimento.AddMonths(-2);
                            dtEnviar = new DateTime(dtEnviar.Year, dtEnviar.Month, 1);
                        }
                        // The query sums Valor minus ValorDevolucao for notes in situation 'N'
                        // that match any sale, service, complement or return flag. It groups them
                        // by company, month and year from dtEnviar onward, earliest month first.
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
                        // Style 103 expects dd/mm/yyyy, so the date is written in that form
                        // whatever the machine culture.
                        select += " And nt.DataEmissao >= CONVERT(datetime, '" + dtEnviar.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "', 103) ";
                        select += " Group By nt.CodEmpresas, ";
                        select += "  		 Month(nt.DataEmissao), ";
                        select += " 		 Year(nt.DataEmissao) ";
                        select += " Order by Year(nt.DataEmissao), Month(nt.DataEmissao) ";
                        DataTable data = await ora.GeraTabelaAsync(select);
                        // With no rows nothing is sent and the send date is not advanced.
                        if (data.Rows.Count == 0) continue;
                        listCliente = new List<EmpresaClienteVendaMensal>();
                        foreach (DataRow row in data.Rows)
                        {
                            obj = new EmpresaClienteVendaMensal();
                            listCliente.Add(obj);
                            obj.Serial = aplic.Serial;
                            obj.CodCliente = aplic.CodCliente;
                            obj.CodigoEmpresaCliente = ConversorHelper.Int(row["CodEmpresas"]);
                            // Each month is dated on its last day: month 2 of a leap year gives
                            // the 29th, month 4 gives the 30th.
                            obj.Data = new DateTime(ConversorHelper.Int(row["Ano"]), ConversorHelper.Int(row["Mes"]), DateTime.DaysInMonth(ConversorHelper.Int(row["Ano"]), ConversorHelper.Int(row["Mes"])) );
                            obj.ValorVenda = ConversorHelper.Decimal(row["ValorTotal"]);
                        }
                        // Sending comes before the stamp. If Enviar throws, the date stays
                        // unchanged and the months are read again on a later run.
                        await _empresaMovimentoService.Enviar(aplic.CodCliente, listCliente);
                        aplic.AtualizaDataEnvioMovimento();
                        await _aplicativoManager.AtualizarAsync(aplic);
                    }
                    _logService.MostrarLog("");
                } //Tem cliente
            }
            catch (RegraDeNegocioException ex)
            {
                await _logService.SalvarArquivo("Erro ao enviar empresas", ex).ConfigureAwait(false);
                // The new exception carries the caught message and the caught exception's inner
                // exception, not the caught exception itself.
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                // Other exceptions are turned into RegraDeNegocioException the same way, so
                // callers only ever see that type.
                await _logService.SalvarArquivo("Erro ao enviar empresas", ex).ConfigureAwait(false);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        } //MonitorarMovimentoAsync
    }
}
