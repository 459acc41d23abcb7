/*
 * Backs up each configured application's audit database once its schedule shows one is overdue,
 * then compresses it and records the time. Monitorar decides per application from the schedule and
 * the last backup date, and calls GeraBackup. GeraBackup gets the dump from BancoDados, zips it
 * through Arquivo, deletes the raw file and saves the new date with Aplicativo.Save. Progress goes
 * to the shared msn label, and DoEvents lets it repaint while the work blocks.
 */
using Ren9ve.Util;
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.IO;
using System.Windows.Forms;

namespace Mivilin.RegrasDeNegocio
{
    public class BancoDadosAuditoria
    {
        Label msn;

        public BancoDadosAuditoria(ref Label msn)
        {
            // A null label becomes a detached Label, so later text updates need no null check.
            if (msn == null) this.msn = new Label();
            else this.msn = msn;
        }

        public void Monitorar()
        {
            try
            {
                if (Aplicativo.listAplicativo.Count > 0)
                {
                    bool backup;
                    DateTime dataBackup;
                    string[] horas;
                    foreach (var aplicativo in Aplicativo.listAplicativo)
                    {

                        if (string.IsNullOrEmpty(aplicativo.HorasBackupBancoDados) || string.IsNullOrEmpty(aplicativo.BancoDadosAuditoria))
                            continue;

                        backup = false;

                        // Times are separated by '|' and read as hours and minutes, with ':00'
                        // supplying the seconds, e.g. '08:00|20:00'.
                        horas = aplicativo.HorasBackupBancoDados.Split('|');
                        foreach (var hora in horas)
                        {
                            dataBackup = Ren9ve.Util.ConversorHelper.Data(FormatHelper.Data() + " " + hora + ":00");

                            // A slot counts once it has passed today and lies more than 30 days
                            // after the last backup.
                            if (DateTime.Now >= dataBackup)
                            {
                                if (dataBackup > aplicativo.DataBackupDBAuditoria.AddDays(30))
                                {
                                    backup = true;
                                    break;
                                }
                            }
                        }
                        
                        //Flag para verificar se é necessario fazer o backup retroativo
                        if (!backup)
                        {
                            // Catches a slot missed yesterday. A last backup at 10:00 on day 1
                            // puts the threshold at 10:00 on day 31; at 07:00 on day 32 no slot
                            // today has passed, but day 31's 20:00 is beyond the threshold, so the
                            // backup runs.
                            bool backupRetroativo = false;

                            foreach (var hora in horas)
                            {
                                dataBackup = Ren9ve.Util.ConversorHelper.Data(FormatHelper.Data(DateTime.Now.AddDays(-1)) + " " + hora + ":00");
                                if (dataBackup > aplicativo.DataBackupDBAuditoria.AddDays(30))
                                {
                                    backupRetroativo = true;
                                    break;
                                }
                            }

                            if (backupRetroativo)
                                backup = true;
                        }

                        if (backup)
                        {
                            // Appends, so messages for several applications accumulate until
                            // GeraBackup overwrites them.
                            msn.Text += "Efetuando Backup do Banco de Dados " + aplicativo.BancoDadosAuditoria + " Aguarde...";
                            Application.DoEvents();
                            // A failure here leaves the loop, so later applications in the list
                            // are not checked on this call.
                            GeraBackup(aplicativo);
                        }
                    }
                }
            }
            catch (RegraDeNegocioException re)
            {
                LogHelper.Salvar("Backup do banco de dados da auditoria", re);
                throw new RegraDeNegocioException(re.Message, re.InnerException);
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Backup do banco de dados da auditoria", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Gera o backup do banco de dados e salva na pasta configurada anteriormente
        /// </summary>
        public void GeraBackup(Entidades.Aplic aplic)
        {
            try
            {
                if (string.IsNullOrEmpty(aplic.BancoDadosAuditoria))
                    throw new RegraDeNegocioException("Banco de dados auditoria não informado para gerar o backup.");

                if (string.IsNullOrEmpty(Configuracao.LocalBackup))
                    throw new RegraDeNegocioException("Local do backup não foi configurado.");

                if (!Directory.Exists(Configuracao.LocalBackup))
                    throw new RegraDeNegocioException("Local especificado para backup não existe.");

                string arquivo = string.Empty;
                // The out name is joined to LocalBackup: C:\Backup and aud.bak give
                // C:\Backup\aud.bak and the archive C:\Backup\aud.bak.zip.
                new BancoDados(ref msn).GerarBackupBancoDados(aplic.CodCliente, aplic.BancoDadosAuditoria, out arquivo);
                arquivo = string.Format("{0}\\{1}", Configuracao.LocalBackup, arquivo);

                string ArquivoCompacto = string.Format("{0}.zip", arquivo);

                msn.Text = string.Format("Compactando backup... [{0}]", aplic.BancoDadosAuditoria);

                Application.DoEvents();

                //compacta o arquivo do banco de dados
                Arquivo arqHelper = new Arquivo(ref msn);
                arqHelper.CompactaArquivo(arquivo, ArquivoCompacto);
                // Runs only after compression returns; if compression throws, the raw dump stays
                // on disk.
                File.Delete(arquivo);

                ArquivosHelper.GravaPermissao(ArquivoCompacto);

                // The date is set only after the archive exists, so a failed backup stays due on
                // the next check.
                aplic.DataBackupDBAuditoria = DateTime.Now;
                Aplicativo.Save();
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Erro backup do banco de dados " + aplic.BancoDados, ex);

                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }
    }
}
