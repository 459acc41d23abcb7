using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Jalritor.Util;
using Jalritor.Util.Forms.Menssagens;
using Mivilin.Repositorio;
using Mivilin.RegrasDeNegocio.Servicos;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Sends up to 30 unsent customer contacts per cycle for application 1 and flags them as sent.
    /// </summary>
    public class ContatoCliente
    {
        private Label msn = null;

        public ContatoCliente(ref Label msn)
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
                    msn.Text = "Verificando contatos...";
                    Application.DoEvents();
                    Servicos.Contato objRen9velocity= new Servicos.Contato();
                    MOD_DB ora = new MOD_DB();
                    List< Servicos.Contato.ContatoCliente> listCliente;
                    Servicos.Contato.ContatoCliente obj;
                    String select = String.Empty;
                    String updt = String.Empty;
                    foreach (Entidades.Aplic aplic in Aplicativo.listAplicativo)
                    {
                        if (aplic.CodCliente == 1000 || aplic.CodCliente == 604) continue;
                        if (aplic.CodAplicativo != 1) continue;
                        if (String.IsNullOrEmpty(aplic.BancoDados)) continue;
                        // Runs every cycle with no date gap; the JalritorEnvioContato flag alone
                        // limits what is resent.
                        ora.CriaStrConexao(aplic.BancoDados);

                        // Replaces the column EvraLixEnvioContatos by JalritorEnvioContato when
                        // the first still exists. The flag query below needs the new column, so
                        // this must run first.
                        select = "  IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS ";
                        select += "   		    WHERE TABLE_NAME = 'TAB_Clientes' ";
                        select += "  		    AND COLUMN_NAME = 'EvraLixEnvioContatos' ";
                        select += "  	        AND TABLE_SCHEMA ='dbo') ";
                        select += " BEGIN ";
                        select += "    ALTER TABLE TAB_Clientes DROP COLUMN EvraLixEnvioContatos; ";
                        select += "    ALTER TABLE TAB_Clientes ADD JalritorEnvioContato bit; ";
                        select += " END ";
                        ora.ExecutaSQL(select);

                        // TOP 30 caps each send; a larger backlog drains over many cycles.
                        select = " Select TOP 30 cli.Cod as CodCliente, ";
                        select += " cli.Descricao as RazaoSocial, ";
                        select += " isnull(cli.NomeFantasia,'') as NomeFantasia, ";
                        select += " isnull(cli.CNPJ,'') as CNPJ, ";
                        select += " isnull(cli.CPF,'') as CPF, ";
                        select += " isnull(cli.RG,'') as RG, ";
                        // An empty state registration falls back to the first row in
                        // TAB_ClientesInscricoes.
                        select += " Case isnull(cli.InscricaoEstadual,'') ";
                        select += "      When '' Then isnull((Select Top 1 ins.Inscricao From TAB_ClientesInscricoes ins Where ins.CodClientes = cli.Cod),'') ";
                        select += "      Else isnull(cli.InscricaoEstadual,'') End as InscricaoEstadual, ";
                        select += " isnull(cid.CodCidadeIBGE,0) as CodCidadeIBGE, ";
                        select += " isnull(cid.Estado,'') as Estado, ";
                        select += " isnull(cid.Descricao,'') as Cidade, ";
                        select += " isnull(cli.Endereco,'') as Endereco, ";
                        select += " isnull(cli.EnderecoNumero,'') as EnderecoNumero, ";
                        select += " isnull(cli.EnderecoComplemento,'') as EnderecoComplemento, ";
                        select += " isnull(cli.Bairro,'') as Bairro, ";
                        select += " isnull(cli.CEP,'') as CEP, ";
                        select += " isnull((Select top 1 t.Descricao From TAB_Telefones t where t.Tabela = 'TAB_Clientes' and t.codCadastro = cli.cod),'') as Telefone, ";
                        select += " isnull(cli.Email,'') as Email, ";
                        select += " '' as CNAE, ";
                        select += " isnull(cli.OptantePeloSimples,0) as OptanteSimplesNacional ";
                        select += " From TAB_Clientes cli ";
                        // Customers without a matching city row are never selected, so they are
                        // never flagged either.
                        select += " Inner Join TAB_Cidades cid on cli.CodCidades = cid.Cod ";
                        // A null flag counts as unsent.
                        select += " Where isnull(cli.JalritorEnvioContato,0) = 0 ";
                        DataTable data = ora.GeraTabela(select, "tab");
                        if (data.Rows.Count == 0) continue;
                        listCliente = new List<Servicos.Contato.ContatoCliente>();
                        foreach (DataRow row in data.Rows)
                        {
                            obj = new Servicos.Contato.ContatoCliente();
                            listCliente.Add(obj);
                            // CodCliente in the outgoing object is the vendor's customer code; the
                            // local customer code is used only for the update below.
                            obj.CodCliente = aplic.CodCliente;
                            obj.RazaoSocial = row["RazaoSocial"].ToString();
                            obj.NomeFantasia = row["NomeFantasia"].ToString();
                            obj.CNPJ = row["CNPJ"].ToString();
                            obj.CPF = row["CPF"].ToString();
                            obj.RG = row["RG"].ToString();
                            obj.InscricaoEstadual = row["InscricaoEstadual"].ToString();
                            obj.CodCidadeIBGE = ConversorHelper.Int(row["CodCidadeIBGE"]);
                            obj.UF = row["Estado"].ToString();
                            obj.Cidade = row["Cidade"].ToString();
                            obj.Endereco = row["Endereco"].ToString();
                            obj.EnderecoNumero = row["EnderecoNumero"].ToString();
                            obj.EnderecoComplemento = row["EnderecoComplemento"].ToString();
                            obj.Bairro = row["Bairro"].ToString();
                            obj.CEP = row["CEP"].ToString();
                            obj.Telefone = row["Telefone"].ToString();
                            obj.Email = row["Email"].ToString();
                            obj.CNAE = row["CNAE"].ToString();
                            obj.OptanteSimplesNacional = ConversorHelper.Bool(row["OptanteSimplesNacional"]);
                        }
                        objRen9velocity.Enviar(aplic.CodCliente, listCliente);

                        // Marca como já enviado
                        String codclientes = String.Join(",", data.AsEnumerable().Select(s => s.Field<int>("CodCliente")).ToArray());
                        // Flags run only after Enviar returns, so a failed send keeps the rows
                        // unsent for the next cycle.
                        ora.ExecutaSQL("Update TAB_Clientes Set JalritorEnvioContato = 1 Where Cod in (" + codclientes + ")");
                    }
                    msn.Text = "";
                    Application.DoEvents();
                } //Tem cliente
            }
            catch (RegraDeNegocioException ex)
            {
                LogHelper.Salvar("Erro ao enviar contatos", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Erro ao enviar contatos", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        } //Monitorar
    }
}
