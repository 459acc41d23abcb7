/*
 * Keeps a queue of pending backup jobs in a static list persisted as Tarefas.xml in the program's
 * base directory, and runs the jobs that are due. The Adicionar methods drop any matching pending
 * job, append a new one with the next free code, and save at once. Monitorar walks the queue from
 * the end and saves after each removal, so the file keeps pace with the list. Load must run before
 * the other methods, and Aplicativo.Load before Monitorar, because jobs are resolved against
 * Aplicativo.listAplicativo by Cod.
 */
using Jalritor.Util;
using Jalritor.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio.Entidades;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Mivilin.RegrasDeNegocio
{
    public static class Tarefas
    {
        public static string _fileTarefa = "Tarefas.xml";
        public static string _diretorioPDV = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Null until Load runs; every other method uses it without a null check.
        /// </summary>
        public static List<Tarefa> listTarefa { get; set; }

        public static void Load()
        {
            var xml = XMLHelper.ReaderXML(_diretorioPDV, _fileTarefa);

            if (xml == null)
            {
                listTarefa = new List<Tarefa>();
                return;
            }

            List<Tarefa> tarefas = SerializacaoHelper.Deserialize<List<Tarefa>>(xml);

            // A file that deserializes to null is treated like a missing one and yields an empty
            // list.
            if (tarefas != null)
            {
                listTarefa = new List<Tarefa>();

                foreach (var item in tarefas)
                {
                    // Only these properties are copied into the in-memory jobs, and Save writes
                    // back the same set.
                    listTarefa.Add(new Tarefa()
                    {
                        CodTarefa = item.CodTarefa,
                        Cod = item.Cod,
                        Funcao = item.Funcao,
                        DataExecutar = item.DataExecutar,
                        CodAplicativo = item.CodAplicativo,
                        CodCliente = item.CodCliente,
                        Arquivo = item.Arquivo,
                        DataCriacaoArquivo = item.DataCriacaoArquivo
                    });
                }
            }
            else
            {
                listTarefa = new List<Tarefa>();
            }
        }

        public static void Save()
        {
            var listaSalvar = new List<Tarefa>();

            foreach (var item in listTarefa)
            {
                listaSalvar.Add(new Tarefa()
                {
                    CodTarefa = item.CodTarefa,
                    Cod = item.Cod,
                    Funcao = item.Funcao,
                    DataExecutar = item.DataExecutar,
                    CodAplicativo = item.CodAplicativo,
                    CodCliente = item.CodCliente,
                    Arquivo = item.Arquivo,
                    DataCriacaoArquivo = item.DataCriacaoArquivo
                });
            }

            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            var xml = SerializacaoHelper.Serialize<List<Tarefa>>(listaSalvar, namespaces);

            XMLHelper.SaveXML(xml, _diretorioPDV, _fileTarefa);
        }

        public static void AdicionarTarefaZiparBackup(Aplic aplic, string Arquivo, DateTime Data)
        {
            //Verificar se nao tem uma tarefa igual
            if (listTarefa.Count > 0)
            {
                // Walks backwards so that removing an item does not shift the items still to be
                // checked.
                for (int i = listTarefa.Count - 1; i >= 0; i--)
                {
                    var item = listTarefa[i];

                    // A zip job counts as a duplicate only when it has the same application keys
                    // and the same file, so different backup files of one application can be
                    // queued side by side.
                    if (item.Funcao.Equals("ZiparBackupBancoDados") && item.Cod == aplic.Cod && item.CodAplicativo == aplic.CodAplicativo && item.CodCliente == aplic.CodCliente && item.Arquivo == Arquivo)
                    {
                        listTarefa.Remove(item);
                    }
                }
            }

            // The new code is the current maximum plus one, computed after duplicates are removed.
            // With jobs 3 and 7 the new job gets 8; if the only job, 5, was just removed, the new
            // one gets 1.
            int codTarefa = 1;
            if (listTarefa.Count > 0)
                codTarefa = listTarefa.Max(x => x.CodTarefa) + 1;

            Tarefa tarefa = new Tarefa();
            tarefa.CodTarefa = codTarefa;
            tarefa.Cod = aplic.Cod;
            tarefa.CodAplicativo = aplic.CodAplicativo;
            tarefa.CodCliente = aplic.CodCliente;
            tarefa.Funcao = "ZiparBackupBancoDados";
            tarefa.DataExecutar = Data;
            tarefa.Arquivo = Arquivo;
            // Records the backup file's last write time at the moment the job is queued.
            tarefa.DataCriacaoArquivo = new FileInfo(Arquivo).LastWriteTime;
            listTarefa.Add(tarefa);

            // Saved immediately so the queue survives a restart that happens before Monitorar
            // runs.
            Save();
        }

        public static void AdicionarTarefaEnviarBackupSuporte(Aplic aplic, string Arquivo, DateTime Data, bool ForcarEnvio)
        {
            //Verificar se nao tem uma tarefa igual
            if (listTarefa.Count > 0)
            {
                for (int i = listTarefa.Count - 1; i >= 0; i--)
                {
                    var item = listTarefa[i];

                    // Unlike the zip job, the file is not compared, so this method leaves at most
                    // one pending send job per application and a newer file replaces the older
                    // one.
                    if (item.Funcao.Equals("EnviarBackupBancoDadosSuporte") && item.Cod == aplic.Cod && item.CodAplicativo == aplic.CodAplicativo && item.CodCliente == aplic.CodCliente)
                    {
                        listTarefa.Remove(item);
                    }
                }
            }

            int codTarefa = 1;
            if (listTarefa.Count > 0)
                codTarefa = listTarefa.Max(x => x.CodTarefa) + 1;

            Tarefa tarefa = new Tarefa();
            tarefa.CodTarefa = codTarefa;
            tarefa.Cod = aplic.Cod;
            tarefa.CodAplicativo = aplic.CodAplicativo;
            tarefa.CodCliente = aplic.CodCliente;
            tarefa.Funcao = "EnviarBackupBancoDadosSuporte";
            tarefa.DataCriacaoArquivo = new FileInfo(Arquivo).LastWriteTime;
            tarefa.DataExecutar = Data;
            tarefa.Arquivo = Arquivo;
            tarefa.ForcarEnvio = ForcarEnvio;

            listTarefa.Add(tarefa);

            Save();
        }

        public static void Monitorar(ref Label msn)
        {
            try
            {
                int count = listTarefa.Count();

                // Iterates from the end because jobs are removed inside the loop; removing index i
                // leaves the indices below it unchanged.
                for (int i = count - 1; i >= 0; i--)
                {
                    var tarefa = listTarefa[i];

                    // Jobs are matched to applications by Cod alone, and a job whose application
                    // is no longer listed is dropped.
                    var aplic = Aplicativo.listAplicativo.Where(x => x.Cod == tarefa.Cod).FirstOrDefault();

                    if (aplic == null)
                    {
                        listTarefa.Remove(tarefa);
                        Save();
                        continue;
                    }

                    switch (tarefa.Funcao)
                    {
                        case "EnviarBackupBancoDadosSuporte":

                            // A job whose file has disappeared is discarded instead of being kept
                            // waiting.
                            if (!File.Exists(tarefa.Arquivo))
                            {
                                listTarefa.Remove(tarefa);
                                Save();
                                continue;
                            }

                            // A send job waits until its scheduled time has passed. It is removed
                            // and saved before the send, so a send that throws is not attempted
                            // again from this job.
                            if (DateTime.Now > tarefa.DataExecutar)
                            {
                                listTarefa.Remove(tarefa);
                                Save();

                                var bancoDados = new BancoDados(ref msn);
                                bancoDados.EnviarBackupSuporte(aplic, tarefa.Arquivo, tarefa.ForcarEnvio);
                            }

                            break;
                        case "ZiparBackupBancoDados":

                            if (!File.Exists(tarefa.Arquivo))
                            {
                                listTarefa.Remove(tarefa);
                                Save();
                                continue;
                            }

                            msn.Text = string.Format("Compactando Bakcup... [{0}]", aplic.BancoDados);
                            Application.DoEvents();

                            //Compactar o backup
                            Arquivo arquivo = new Arquivo(ref msn);

                            // The zip job ignores DataExecutar and runs on the first pass. The
                            // archive is written next to the backup with .zip appended to its full
                            // name, so dados.bak becomes dados.bak.zip.
                            arquivo.CompactaArquivo(tarefa.Arquivo, string.Format("{0}.zip", tarefa.Arquivo));

                            //apagar o arquivo backup original
                            File.Delete(tarefa.Arquivo);

                            listTarefa.Remove(tarefa);
                            Save();

                            // The zipped backup is sent on only when CodAplicativo is not 0 and
                            // CodCliente is not 1000. The call passes false where queued send jobs
                            // pass their ForcarEnvio value.
                            if (aplic.CodAplicativo != 0 && aplic.CodCliente != 1000)
                            {
                                var bancoDados = new BancoDados(ref msn);
                                bancoDados.EnviarBackupSuporte(aplic, string.Format("{0}.zip", tarefa.Arquivo), false);
                            }
                            break;
                    }
                }
            }
            catch (RegraDeNegocioException ex)
            {
                // Both handlers log the error and rethrow it as RegraDeNegocioException, so a
                // failure stops the pass and leaves the jobs at lower indices for the next call.
                LogHelper.Salvar("Monitorando Tarefas", ex);

                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Monitorando Tarefas", ex);

                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }
    }
}
