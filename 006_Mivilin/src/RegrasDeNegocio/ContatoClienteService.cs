/*
 * Sends customer records from each client's ERP database to the portal's contact service and then
 * flags them as sent. For each installation that passes the filters, it first makes sure the flag
 * column exists. It then reads up to 30 unflagged customers with their city, first phone and state
 * registration, and posts them as ContatoCliente objects through IContatoService. Finally it sets
 * JalritorEnvioContato = 1 on exactly the rows it read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Model;
using Mivilin.RegrasDeNegocio.Interfaces;

namespace Mivilin.RegrasDeNegocio
{
    public class ContatoClienteService : IContatoClienteService
    {
        private readonly ILogService _logService;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IContatoService _contatoService;

        public ContatoClienteService(ILogService logService, IAplicativoManager aplicativoManager, IContatoService contatoService)
        {
            _logService = logService;
            _aplicativoManager = aplicativoManager;
            _contatoService = contatoService;
        } //Construtor

        public async Task MonitorarContatosAsync()
        {
            // One failing database aborts the whole loop, so the installations after it wait for
            // the next pass.
            try
            {
                // An empty list skips the whole pass, log lines included.
                var aplicativos = await _aplicativoManager.BuscarTodosAsync();
                if (aplicativos.Count > 0)
                {
                    _logService.MostrarLog("Verificando contatos...");
                    List<ContatoCliente> listCliente;
                    ContatoCliente obj;
                    String select = String.Empty;
                    String updt = String.Empty;
                    foreach (Entidades.Aplicativo aplic in aplicativos)
                    {
                        // These two client codes are skipped outright, before any database is
                        // touched.
                        if (aplic.CodCliente == 1000 || aplic.CodCliente == 604) continue;
                        // Only installations whose portal application is the ERP and that name a
                        // database go on.
                        if (aplic.AplicativoPortal != UtilMivilin.Aplicativo._ERP) continue;
                        if (String.IsNullOrEmpty(aplic.BancoDados)) continue;
                        // Runs every cycle with no date gap; the JalritorEnvioContato flag alone
                        // limits what is resent.
                        MOD_DB ora = new MOD_DB(aplic.ConfiguracaoServicoBanco, aplic.BancoDados);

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
                        // When the old column is dropped, its values go with it and the new column
                        // starts as null. The flag filter reads null as 0, so every customer of
                        // that database is sent again. A database with neither column makes the
                        // query below fail.
                        await ora.ExecutaSQLAsync(select);

                        // TOP 30 caps one pass per database at 30 customers. The rest stay
                        // unflagged and are picked up 30 at a time in later passes.
                        select = " Select TOP 30 cli.Cod as CodCliente, ";
                        select += " cli.Descricao as RazaoSocial, ";
                        select += " isnull(cli.NomeFantasia,'') as NomeFantasia, ";
                        select += " isnull(cli.CNPJ,'') as CNPJ, ";
                        select += " isnull(cli.CPF,'') as CPF, ";
                        select += " isnull(cli.RG,'') as RG, ";
                        select += " Case isnull(cli.InscricaoEstadual,'') ";
                        // The state registration falls back to the first row of
                        // TAB_ClientesInscricoes when the customer's own field is null or empty.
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
                        // This is an inner join, so customers without a matching city are never
                        // read and so never flagged.
                        select += " Inner Join TAB_Cidades cid on cli.CodCidades = cid.Cod ";
                        select += " Where isnull(cli.JalritorEnvioContato,0) = 0 ";
                        DataTable data = await ora.GeraTabelaAsync(select);
                        if (data.Rows.Count == 0) continue;
                        listCliente = new List<ContatoCliente>();
                        foreach (DataRow row in data.Rows)
                        {
                            obj = new ContatoCliente();
                            listCliente.Add(obj);
                            // CodCliente on each record is the installation's client code, not the
                            // customer's own Cod. The customer codes are used only for the update
                            // below.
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
                        // The send comes before the flag update. If the send throws, nothing is
                        // flagged and the same customers are tried again next pass. If the update
                        // fails after a send, those customers are sent twice.
                        await _contatoService.Enviar(aplic.CodCliente, listCliente);

                        // Marca como já enviado
                        String codclientes = String.Join(",", data.AsEnumerable().Select(s => s.Field<int>("CodCliente")).ToArray());
                        // The codes come from the rows just read: 5, 9 and 12 give "Where Cod in
                        // (5,9,12)". The list is never empty, because empty results were skipped
                        // above. Field<int> needs the column to be an int.
                        await ora.ExecutaSQLAsync("Update TAB_Clientes Set JalritorEnvioContato = 1 Where Cod in (" + codclientes + ")");
                    }
                    _logService.MostrarLog("");
                } //Tem cliente
            }
            catch (RegraDeNegocioException ex)
            {
                await _logService.SalvarArquivo("Erro ao enviar contatos", ex).ConfigureAwait(false);
                // Both catches write the error to a file and rethrow a RegraDeNegocioException
                // built from the caught exception's message and inner exception, so callers see
                // only that type.
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro ao enviar contatos", ex).ConfigureAwait(false);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        } //MonitorarContatosAsync
    }
}
