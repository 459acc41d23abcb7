/*
 * Drives the backup exchange between this program and the portal service. Each method generates a
 * portal token with TokenInterno and attaches it as a basic authentication header on a Comunicacao
 * built from ServicosApi's URLs. It then calls one endpoint and reads the RetornoApi envelope,
 * raising when Erro is set. Iniciar, Finalizar and CredencialFTP pass the customer code to the
 * token generator, while BackupFila, ArquivoCopiado, BackupExcluir and ArquivoExcluido pass 0. All
 * failures reach callers as RegraDeNegocioException carrying only the message text.
 */
using Jalritor.Util;
using Jalritor.Util.API;
using Jalritor.Util.API.Entidades;
using Jalritor.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Servicos
{
    class Backup : ServicosApi
    {
        /// <summary>
        /// Serial, file name and the force flag are handed to GetAsync as a name-to-value
        /// dictionary rather than as a serialized body.
        /// </summary>
        public RetornoApi Iniciar(int CodCliente, String Serial, String Arquivo, Boolean ForcarEnvio)
        {
            try
            {
                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlIniciarBackup,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                Dictionary<string, object> dados = new Dictionary<string, object>();
                dados.Add("serial", Serial);
                dados.Add("arquivo", Arquivo);
                dados.Add("forcarEnvio", ForcarEnvio);

                String retorno = con.GetAsync(dados);
                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                // A reply whose Codigo is 101 is not treated as a failure even when Erro is set,
                // and the envelope is returned as is, so the caller must inspect Erro and Codigo
                // itself. For example, Codigo 101 with Erro "x" returns, while Codigo 100 with
                // Erro "x" throws.
                if (!String.IsNullOrEmpty(objRetorno.Erro)
                    && objRetorno.Codigo != 101)
                    throw new RegraDeNegocioException(objRetorno.Erro);

                return objRetorno;
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public RetornoApi Finalizar(int CodCliente, String Serial)
        {
            try
            {
                // For customer code 1000 nothing is sent and null is returned, so callers must
                // handle a null result.
                if (CodCliente == 1000)
                    return null;

                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlFinalizarBackup,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                // The serial is wrapped in a FinalizarBackup object, so the body is a JSON object
                // with a Serial property rather than a bare string.
                FinalizarBackup datasend = new FinalizarBackup();
                datasend.Serial = Serial;

                String json = SerializacaoHelper.JsonSerialize(datasend);

                String retorno = con.PostJsonAsync(json);
                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);

                return objRetorno;
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public EnderecoFTP CredencialFTP(int CodCliente)
        {
            try
            {
                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(CodCliente);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlCredencialBackup,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                String retorno = con.GetAsync();
                // The raw response is AES-decrypted before parsing, because the envelope can only
                // be read after this step. A failed decryption surfaces as a
                // RegraDeNegocioException from the catch.
                retorno = CriptografiaHelper.DecryptText_AES(retorno);

                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);

                // Objeto is parsed as a single EnderecoFTP holding the address, user and password.
                return SerializacaoHelper.JsonDeserialize<EnderecoFTP>(objRetorno.Objeto);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public List<BackupFila> BackupFila()
        {
            try
            {
                TokenInterno tokenInterno = new TokenInterno();
                // The queue calls generate the token with customer code 0 instead of a specific
                // customer.
                string tokenPortal = tokenInterno.GerarTokenPortal(0);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlBackupFila,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                String retorno = con.GetAsync();
                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);

                return SerializacaoHelper.JsonDeserializeList<BackupFila>(objRetorno.Objeto);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public void ArquivoCopiado(int Cod)
        {
            try
            {
                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(0);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlBackupArquivoCopiado,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                // The code is sent as the whole body in its decimal text form. For example, Cod 42
                // gives the body 42, which is itself a valid JSON number.
                String retorno = con.PostJsonAsync(Cod.ToString());
                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public List<BackupExcluir> BackupExcluir()
        {
            try
            {
                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(0);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlBackupExcluir,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                String retorno = con.GetAsync();
                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);

                // Unlike BackupFila, a null Objeto here yields null instead of a list, so callers
                // must check for null before iterating.
                if (objRetorno.Objeto == null)
                    return null;

                return SerializacaoHelper.JsonDeserializeList<BackupExcluir>(objRetorno.Objeto);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        public void ArquivoExcluido(long Cod)
        {
            try
            {
                TokenInterno tokenInterno = new TokenInterno();
                string tokenPortal = tokenInterno.GerarTokenPortal(0);

                Comunicacao con = new Comunicacao(UrlAppPortal,
                UrlBackupArquivoExcluido,
                UrlAppPortal_Alternativa).asAuthenticationHeaderBasic(tokenPortal);

                // The body is the same bare number as in ArquivoCopiado, but the code here is a
                // long.
                String retorno = con.PostJsonAsync(Cod.ToString());
                RetornoApi objRetorno = SerializacaoHelper.JsonDeserialize<RetornoApi>(retorno);

                if (!String.IsNullOrEmpty(objRetorno.Erro))
                    throw new RegraDeNegocioException(objRetorno.Erro);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

    }

    /// <summary>
    /// Serialized as the body of the Finalizar request.
    /// </summary>
    class FinalizarBackup
    {
        public String Serial { get; set; }
    }

    /// <summary>
    /// Target type for the decrypted credential payload read by CredencialFTP.
    /// </summary>
    class EnderecoFTP
    {
        public String Endereco { get; set; }
        public String Usuario { get; set; }
        public String Senha { get; set; }
    }

    /// <summary>
    /// One item of the list returned by BackupFila. Its int Cod has the same type as
    /// ArquivoCopiado's parameter.
    /// </summary>
    class BackupFila
    {
        public int Cod { get; set; }
        public string NomeArquivo { get; set; }
        public string DiretorioBackupRecebido { get; set; }
        public string DiretorioBackup { get; set; }
        public string DiretorioBackupCopia { get; set; }
    }

    /// <summary>
    /// One item returned by BackupExcluir. CodClienteAplicativoBackup is an Int64, the same type
    /// ArquivoExcluido takes.
    /// </summary>
    class BackupExcluir
    {
        public Int32 CodCliente { get; set; }
        public Int32 CodAplicativo { get; set; }
        public Int64 CodClienteAplicativoBackup { get; set; }
        public String NomeArquivo { get; set; }
        public DateTime Data { get; set; }
        public Boolean Excluido { get; set; }
        public String DiretorioBackup { get; set; }
        public String DiretorioBackupCopia { get; set; }
    }
}
