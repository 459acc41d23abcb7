/*
 * Fetches pending tasks from the portal service and carries out each one against the locally
 * registered application whose Serial matches. A task that succeeds is reported with Concluir. One
 * that fails with RegraDeNegocioException gets the error in its Mensagem and is sent back with
 * Alterar, and then the loop moves on. Other exception types are not caught per task, so they end
 * the run through the outer handlers, which log them and rethrow them as RegraDeNegocioException.
 * Aplicativo.Load must have run first, because lookups read Aplicativo.listAplicativo.
 */
using Jalritor.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio.Entidades;
using Mivilin.RegrasDeNegocio.Servicos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Mivilin.RegrasDeNegocio
{
    public class TarefasPortal
    {
        public void Monitorar(ref Label msn)
        {
            try
            {
                Servicos.Tarefas tarefaService = new Servicos.Tarefas();

                List<AplicativoTarefa> listaTarefa = tarefaService.Buscar();

                if (listaTarefa.Count > 0)
                {
                    foreach (var tarefa in listaTarefa)
                    {
                        // Tasks are matched to applications by Serial; with no match the task is
                        // left untouched on the portal and the run goes on with the next.
                        var aplic = Aplicativo.listAplicativo.Where(x => x.Serial == tarefa.Serial).FirstOrDefault();
                        if (aplic == null) continue;

                        switch (tarefa.Tarefa)
                        {
                            case "FazerBackup":
                                try
                                {
                                    var bancoDados = new BancoDados(ref msn);

                                    bancoDados.GeraBackup(aplic, true);

                                    tarefaService.Concluir(tarefa.Cod, aplic.CodCliente);
                                }
                                catch (RegraDeNegocioException ex)
                                {
                                    try
                                    {
                                        // The failure text replaces the task's Mensagem, so
                                        // Alterar sends the error text along with the task.
                                        tarefa.Mensagem = ex.Message;

                                        tarefaService.Alterar(tarefa, aplic.CodCliente);

                                        LogHelper.Salvar("Backup do banco de dados por tarefa do portal", ex);

                                        // This rethrow is caught by the empty handler just below,
                                        // so it only ends the error path. A
                                        // RegraDeNegocioException thrown by Alterar is swallowed
                                        // the same way, and the loop continues.
                                        throw new RegraDeNegocioException(ex.Message, ex.InnerException);
                                    }
                                    catch (RegraDeNegocioException) { }
                                }

                                break;
                            case "FazerManutencaoBanco":
                                try
                                {
                                    var bancoDados = new BancoDados(ref msn);

                                    // The three maintenance steps run in order on the
                                    // application's database; the first one that throws skips the
                                    // remaining steps and Concluir.
                                    bancoDados.AtualizaOpcaoFechamentoAutomaticoBancoDados(aplic.BancoDados, null);

                                    bancoDados.VerificarIndicesFragmentados(aplic.BancoDados, null);

                                    bancoDados.RedimencionarArquivoLog(aplic.BancoDados, null);

                                    tarefaService.Concluir(tarefa.Cod, aplic.CodCliente);
                                }
                                catch (RegraDeNegocioException ex)
                                {
                                    try
                                    {
                                        tarefa.Mensagem = ex.Message;

                                        tarefaService.Alterar(tarefa, aplic.CodCliente);

                                        LogHelper.Salvar("Manutenção do banco de dados por tarefa do portal", ex);

                                        throw new RegraDeNegocioException(ex.Message, ex.InnerException);
                                    }
                                    catch (RegraDeNegocioException) { }
                                }

                                break;
                            case "Atualizar":
                                try
                                {
                                    var atualizacao = new Atualizacao(ref msn);
                                    string urlArquivoAtualizacao = new Jalritor.Util.AppPortal.VerificaVersao().UrlVersao(aplic.CodCliente, aplic.CodAplicativo, aplic.VersaoSistema);
                                    // With an empty URL no update is run, but the task is still
                                    // concluded.
                                    if (!string.IsNullOrEmpty(urlArquivoAtualizacao))
                                        atualizacao.AtualizarAplicativo(aplic.Cod, urlArquivoAtualizacao, false, "");

                                    tarefaService.Concluir(tarefa.Cod, aplic.CodCliente);
                                }
                                catch (RegraDeNegocioException ex)
                                {
                                    try
                                    {
                                        tarefa.Mensagem = ex.Message;

                                        tarefaService.Alterar(tarefa, aplic.CodCliente);

                                        LogHelper.Salvar("Atualizando aplicativo por tarefa do portal", ex);

                                        throw new RegraDeNegocioException(ex.Message, ex.InnerException);
                                    }
                                    catch (RegraDeNegocioException) { }
                                }

                                break;
                            case "AtualizarSmuf":
                                try
                                {
                                    // This case never calls Concluir or Alterar, and its business
                                    // errors are discarded without logging.
                                    new Atualizacao(ref msn).VerificarAtualizacaoMivilin();
                                }
                                catch (RegraDeNegocioException) { }

                                break;
                            case "PeriodicidadeBackup":
                                try
                                {
                                    // Here Mensagem carries the new backup hours. Because aplic is
                                    // the instance held in Aplicativo.listAplicativo, Save writes
                                    // the change to the file.
                                    aplic.HorasBackupBancoDados = tarefa.Mensagem;

                                    Aplicativo.Save();

                                    tarefaService.Concluir(tarefa.Cod, aplic.CodCliente);
                                }
                                catch (RegraDeNegocioException ex)
                                {
                                    try
                                    {
                                        tarefa.Mensagem = ex.Message;

                                        tarefaService.Alterar(tarefa, aplic.CodCliente);

                                        LogHelper.Salvar("Alteração das horas de backup por tarefa do portal", ex);

                                        throw new RegraDeNegocioException(ex.Message, ex.InnerException);
                                    }
                                    catch (RegraDeNegocioException) { }
                                }

                                break;
                        }
                    }
                }
            }
            catch (RegraDeNegocioException ex)
            {
                // Reached when Buscar fails and when any task throws an exception other than
                // RegraDeNegocioException; tasks after the failing one are not processed in this
                // run.
                LogHelper.Salvar("Monitorando Tarefas do Portal", ex);

                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Monitorando Tarefas do Portal", ex);

                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }
    }
}
