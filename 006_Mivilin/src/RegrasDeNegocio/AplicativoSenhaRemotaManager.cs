/*
 * Manages the remote-password server records kept in an XML-backed repository, each tied to a
 * parent application. SalvarAplicativoAsync validates raw form input and checks that the parent
 * application is of the ERP kind. It then either updates the record found by code or builds a new
 * one, writing through AtualizarAsync or AdicionarAsync. Both of those run the duplicate check
 * against every stored record before writing, and AdicionarAsync assigns the next code before that
 * check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Ren9ve.Util.Forms.Menssagens;
using Evvavex.Util;

namespace Mivilin.RegrasDeNegocio
{
    public class AplicativoSenhaRemotaManager : IAplicativoSenhaRemotaManager
    {
        private readonly IGenericXmlRepository<AplicativoSenhaRemota> _repository;
        private readonly IAplicativoManager _aplicativoManager;

        public AplicativoSenhaRemotaManager(IGenericXmlRepository<AplicativoSenhaRemota> repository, IAplicativoManager aplicativoManager)
        {
            _repository = repository;
            _aplicativoManager = aplicativoManager;
        }

        public async Task<List<AplicativoSenhaRemota>> BuscarTodosAsync()
        {
            return await _repository.BuscarTodosAsync();
        }

        public async Task<AplicativoSenhaRemota> BuscarPorCodAsync(int cod)
        {
            // FirstOrDefault yields null when no stored record has this code.
            var resultado = await _repository.BuscarAsync(a => a.Cod == cod);
            return resultado.FirstOrDefault();
        }

        public async Task<AplicativoSenhaRemota> BuscarPorCodAplicativoAsync(int codAplicativo)
        {
            // Only the first record for the parent application is returned, or null if there is
            // none.
            var resultado = await _repository.BuscarAsync(a => a.CodAplicativos == codAplicativo);
            return resultado.FirstOrDefault();
        }

        public async Task<List<AplicativoSenhaRemota>> BuscarAsync(Expression<System.Func<AplicativoSenhaRemota, bool>> filtro)
        {
            return await _repository.BuscarAsync(filtro);
        }

        public async Task AdicionarAsync(AplicativoSenhaRemota aplicativo)
        {
            var todos = await _repository.BuscarTodosAsync();
            // The next code is the highest stored code plus one. For example, stored codes 1 and 4
            // give 5, and an empty store gives 1, so gaps left by deletions are not reused.
            var proximoCod = todos.Any() ? todos.Max(a => a.Cod) + 1 : 1;
            aplicativo.SetCodigo(proximoCod);

            // The code is set before validating, so the new record's code matches no stored record
            // and the Cod exclusion in the duplicate check removes nothing. Any clash throws
            // before anything is written.
            await ValidaRegistrosDuplicados(aplicativo);
            await _repository.AdicionarAsync(aplicativo);
        }

        public async Task AtualizarAsync(AplicativoSenhaRemota aplicativo)
        {
            // Here the record's own code excludes its stored copy from the clash check, so saving
            // unchanged values is not treated as a duplicate.
            await ValidaRegistrosDuplicados(aplicativo);
            await _repository.AtualizarAsync(aplicativo);
        }

        public async Task ExcluirPorCodAsync(int cod)
        {
            await _repository.ExcluirAsync(cod);
        }

        private async Task ValidaRegistrosDuplicados(AplicativoSenhaRemota aplicativo)
        {
            List<AplicativoSenhaRemota> aplicativos = await _repository.BuscarTodosAsync();

            // A clash is any other record that shares the parent application, description or local
            // path, or shares either port when that port is filled in on the incoming record.
            // Blank incoming ports are skipped, so two records without HTTPS do not collide on
            // that field.
            if (aplicativos.FirstOrDefault(x => (
                        x.CodAplicativos == aplicativo.CodAplicativos ||
                        x.Descricao.Equals(aplicativo.Descricao) ||
                        (!string.IsNullOrWhiteSpace(aplicativo.Porta) && x.Porta.Equals(aplicativo.Porta)) ||
                        (!string.IsNullOrWhiteSpace(aplicativo.PortaHttps) && x.PortaHttps.Equals(aplicativo.PortaHttps)) ||
                        x.Local.Equals(aplicativo.Local)) &&
                        x.Cod != aplicativo.Cod) != null)
                throw new RegraDeNegocioException("Sevidor de liberação remota já cadastrado para as configurações informadas.");

        }

        public async Task<AplicativoSenhaRemota> SalvarAplicativoAsync(int cod, int codAplicativoPai, string versao, string local, string descricao, string portaHttp, string portaHttps, string arquivoCertificado, string senhaCertificado)
        {
            // Trimming first makes a description of only spaces fail the empty check below.
            descricao = descricao?.Trim();

            if (codAplicativoPai == 0)
                throw new RegraDeNegocioException("Aplicativo não informado.");
            if (string.IsNullOrEmpty(versao))
                throw new RegraDeNegocioException("Versão não informada.");
            if (string.IsNullOrEmpty(descricao))
                throw new RegraDeNegocioException("Descrição não informada.");

            int pHttp = Evvavex.Util.ConversorHelper.Int(portaHttp);
            int pHttps = Evvavex.Util.ConversorHelper.Int(portaHttps);

            // At least one port must convert to a non-zero number. Using HTTPS additionally
            // requires both the certificate file and its password.
            if (pHttp == 0 && pHttps == 0)
                throw new RegraDeNegocioException("Porta não informada, é obrigatório utilizar HTTP e/ou HTTPS.");

            if (pHttps > 0)
            {
                if (string.IsNullOrEmpty(arquivoCertificado))
                    throw new RegraDeNegocioException("É obrigatório informar o certificado caso utilizado HTTPS.");
                if (string.IsNullOrEmpty(senhaCertificado))
                    throw new RegraDeNegocioException("Senha do certificado não informada.");
            }

            if (string.IsNullOrEmpty(local))
                throw new RegraDeNegocioException("Local do aplicativo não informado.");

            // Makes the path end with a backslash, e.g. C:\Servidor becomes C:\Servidor\ before it
            // is stored.
            if (!local.EndsWith("\\"))
                local += "\\";

            Aplicativo appPai = await _aplicativoManager.BuscarPorCodAsync(codAplicativoPai);

            if (appPai == null)
                throw new RegraDeNegocioException("Aplicativo selecionado não foi encontrado.");

            // Only parent applications of the ERP kind may own a server record.
            if (appPai.AplicativoPortal != UtilMivilin.Aplicativo._ERP)
                throw new RegraDeNegocioException("Não é possível gravar o servidor pois o aplicativo selecionado não é do tipo ERP360.");

            AplicativoSenhaRemota? appSenhaRemota = null;
            if (cod > 0)
            {
                appSenhaRemota = await BuscarPorCodAsync(cod);
            }

            // A code of zero, or a code that is not found, leads to creation, and the new record
            // gets a freshly computed code rather than the one passed in.
            if (appSenhaRemota != null)
            {
                // The port strings are stored as given, not the converted numbers used in the
                // checks above.
                appSenhaRemota.Atualiza(codAplicativoPai, versao, local, descricao, portaHttp, portaHttps, arquivoCertificado, senhaCertificado);
                await AtualizarAsync(appSenhaRemota);
            }
            else
            {
                appSenhaRemota = new AplicativoSenhaRemota(codAplicativoPai, versao, local, descricao, portaHttp, portaHttps, arquivoCertificado, senhaCertificado);
                await AdicionarAsync(appSenhaRemota);
            }

            return appSenhaRemota;
        }
    }
}
