/*
 * Declares asynchronous update operations for applications, remote-release servers and databases.
 * The first method takes a VersaoAtualizar and a MotivoAtualizacao, and it accepts an optional
 * WinForms owner window.
 */
using Mivilin.Entidades;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model;
using Mivilin.UtilMivilin;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IAtualizacaoAplicativoService
    {
        /// <summary>
        /// ArquivoLocal and owner are optional; owner defaults to null.
        /// </summary>
        Task AtualizarAplicativo(int cod, VersaoAtualizar versaoAtualizar, bool solicitarBackupBancoUsuario, MotivoAtualizacao motivoAtualizacao, string ArquivoLocal = "", IWin32Window owner = null);

        /// <summary>
        /// gerarExcecoes defaults to false.
        /// </summary>
        Task AtualizarAplicativoServidorLiberacaoRemota(AplicativoSenhaRemota aplicSenhaRemota, VersaoAtualizar versaoAtualizar, bool gerarExcecoes = false);

        /// <summary>
        /// Mivilin.Entidades.Aplicativo is written out in full because this file also imports
        /// Mivilin.UtilMivilin, which declares an enum with the same name Aplicativo.
        /// </summary>
        Task AtualizarBancoDados(Mivilin.Entidades.Aplicativo aplicativo, string versao, bool criarBancoDados);

        Task AtualizarServidorSenhaRemotaOnline(Mivilin.Entidades.Aplicativo aplicativo, bool gerarExcecoes = false);
    }
}
