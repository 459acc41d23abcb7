/*
 * Sends each client's companies that changed since the last send, with the expiry of each
 * company's digital certificate, to a remote service. Only application records that pass the
 * client, application, database and ten-day filters are read. The query, row mapping, send and
 * date update run in that order for each record. The certificate step loads a per-company file,
 * falls back to a shared one, and never stops a row. Progress shows on a label. Errors are logged
 * and rethrown as RegraDeNegocioException.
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
    public class EmpresaCliente
    {
        private Label msn = null;

        /// <summary>
        /// The ref parameter is only read. A null label becomes an unattached Label, so status
        /// writes never need null checks.
        /// </summary>
        public EmpresaCliente(ref Label msn)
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
                    msn.Text = "Verificando Empresas...";
                    Application.DoEvents();
                    Servicos.Empresa objRen9velocity= new Servicos.Empresa();
                    MOD_DB ora = new MOD_DB();
                    List< Servicos.Empresa.EmpresaCliente> listCliente;
                    Servicos.Empresa.EmpresaCliente obj;
                    // Declared once for all rows. It is reset at the start of each row's
                    // certificate step so no value carries over.
                    String certificado = String.Empty;
                    String select = String.Empty;
                    foreach (Entidades.Aplic aplic in Aplicativo.listAplicativo)
                    {
                        if (aplic.CodCliente == 1000) continue;
                        if (aplic.CodAplicativo != 1) continue;
                        if (String.IsNullOrEmpty(aplic.BancoDados)) continue;
                        // The same ten-day gate as the send date check elsewhere. For example, a
                        // send three days ago is skipped, while a MinValue date (never sent)
                        // always passes.
                        if (aplic.DataEnvioEmpresasJalritor > DateTime.Now.AddDays(-10)) continue;
                        ora.CriaStrConexao(aplic.BancoDados);
                        // A never-sent record gets a very early start date, so its first run
                        // includes every company.
                        if (aplic.DataEnvioEmpresasJalritor == DateTime.MinValue) aplic.DataEnvioEmpresasJalritor = ConversorHelper.Data("01/01/1900");
                        // isnull supplies defaults, so each column arrives as text, 0, or 1 for
                        // CRT, and never DBNull. The inner join drops any company without a
                        // matching city.
                        select = " Select emp.Cod as CodigoEmpresaCliente, ";
                        select += " isnull(emp.RazaoSocial,'') as RazaoSocial, ";
                        select += " isnull(emp.Descricao,'') as NomeFantasia, ";
                        select += " isnull(emp.CNPJ,'') as CNPJ, ";
                        select += " isnull(emp.InscricaoEstadual,'') as InscricaoEstadual, ";
                        select += " isnull(emp.InscricaoMunicipal,'') as InscricaoMunicipal, ";
                        select += " isnull(cid.CodCidadeIBGE,0) as CodCidadeIBGE, ";
                        select += " isnull(emp.Endereco,'') as Endereco, ";
                        select += " isnull(emp.EnderecoNr,'') as EnderecoNumero, ";
                        select += " isnull(emp.Bairro,'') as Bairro, ";
                        select += " isnull(emp.CEP,'') as CEP, ";
                        select += " isnull(emp.Telefone,'') as Telefone, ";
                        select += " isnull(emp.Email,'') as Email, ";
                        select += " isnull(emp.CNAE,'') as CNAE, ";
                        select += " isnull(emp.CRT,1) as CRT, ";
                        select += " isnull(SenhaCertificadoDigital,'') as SenhaCertificadoDigital ";
                        select += " From TAB_Empresas emp ";
                        select += " Inner Join TAB_Cidades cid on emp.CodCidades = cid.Cod ";
                        // DataHora keeps the time of day, so only companies changed at or after
                        // the stored moment are read. That moment is the dataConsulta saved after
                        // the last successful send.
                        select += " Where emp.DataUltimaAlteracao >= Convert(datetime, '" + FormatHelper.DataHora(aplic.DataEnvioEmpresasJalritor) + "', 103) ";
                        // Taken before the query, so a change made while the send runs is read again.
                        DateTime dataConsulta = DateTime.Now;
                        DataTable data = ora.GeraTabela(select, "tab");
                        // An empty result leaves the send date unchanged, so the next run queries
                        // from the same point.
                        if (data.Rows.Count == 0) continue;
                        listCliente = new List<Servicos.Empresa.EmpresaCliente>();
                        foreach (DataRow row in data.Rows)
                        {
                            obj = new Servicos.Empresa.EmpresaCliente();
                            listCliente.Add(obj);
                            obj.CodCliente = aplic.CodCliente;
                            obj.CodigoEmpresaCliente = ConversorHelper.Int(row["CodigoEmpresaCliente"]);
                            obj.RazaoSocial = row["RazaoSocial"].ToString();
                            obj.NomeFantasia = row["NomeFantasia"].ToString();
                            obj.CNPJ = row["CNPJ"].ToString();
                            obj.InscricaoEstadual = row["InscricaoEstadual"].ToString();
                            obj.InscricaoMunicipal = row["InscricaoMunicipal"].ToString();
                            obj.CodCidadeIBGE = ConversorHelper.Int(row["CodCidadeIBGE"]);
                            obj.Endereco = row["Endereco"].ToString();
                            obj.EnderecoNumero = row["EnderecoNumero"].ToString(); ;
                            obj.Bairro = row["Bairro"].ToString();
                            obj.CEP = row["CEP"].ToString();
                            obj.Telefone = row["Telefone"].ToString();
                            obj.Email = row["Email"].ToString();
                            obj.CNAE = row["CNAE"].ToString();
                            obj.CRT = ConversorHelper.Short(row["CRT"]);

                            certificado = string.Empty;
                            // The certificate is looked up only when the row has a password.
                            // Companies without one are sent with an empty validity.
                            if (!string.IsNullOrEmpty(row["SenhaCertificadoDigital"].ToString()))
                            {
                                try
                                {
                                    // First tries a per-company file under the record's
                                    // LocalSistema. For example, company 7 maps to
                                    // Bin\Certi_7.pfx. When Retorna gives null, it falls back to
                                    // the shared Bin\Certi.pfx with the same password.
                                    var cert = new CertificadoDigital(row["SenhaCertificadoDigital"].ToString(), aplic.LocalSistema + "\\Bin\\Certi_" + obj.CodigoEmpresaCliente.ToString() + ".pfx").Retorna();
                                    if (cert == null) cert = new CertificadoDigital(row["SenhaCertificadoDigital"].ToString(), aplic.LocalSistema + "\\Bin\\Certi.pfx").Retorna();
                                    if (cert != null) certificado = cert.GetExpirationDateString();

                                    // The expiry string is parsed and written back in the
                                    // FormatHelper.Data layout, so every company reports the date
                                    // the same way.
                                    if (!string.IsNullOrEmpty(certificado)) certificado = FormatHelper.Data(ConversorHelper.Data(certificado));
                                }
                                catch (Exception)
                                { }
                            }

                            obj.ValidadeCertificadoDigital = certificado;
                        }
                        objRen9velocity.Enviar(aplic.CodCliente, listCliente);
                        // Stores the moment taken before the query, not the moment the send
                        // finished. This only happens after Enviar returns.
                        aplic.DataEnvioEmpresasJalritor = dataConsulta;
                        // Saving after each record keeps already-sent records from being resent if
                        // a later record throws.
                        Aplicativo.Save();
                    }
                    msn.Text = "";
                    Application.DoEvents();
                } //Tem cliente
            }
            catch (RegraDeNegocioException ex)
            {
                LogHelper.Salvar("Erro ao enviar empresas", ex);
                // Both handlers rethrow a new RegraDeNegocioException made from the caught one's
                // message and inner exception.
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
