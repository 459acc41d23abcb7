/*
 * Asks for the reason of an update with two radio buttons and closes with OK only once one of them
 * is checked, exposing the choice through the nullable MotivoAtualizacao.
 */
using Bunifu.Framework.UI;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.UtilMivilin;
using System;
using System.Windows.Forms;

namespace Mivilin
{
    public partial class frmMotivoAtualizacao : Form
    {
        public MotivoAtualizacao? MotivoAtualizacao { get; private set; }
        public frmMotivoAtualizacao()
        {
            InitializeComponent();
            // Both start unchecked so no reason is preselected.
            rblAtualizacaoDemanda.Checked = false;
            rblAtualizacaoErro.Checked = false;
        }

        private void fblOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (rblAtualizacaoDemanda.Checked)
                    this.MotivoAtualizacao = Mivilin.UtilMivilin.MotivoAtualizacao.AtualizacaoPorDemanda;
                else if (rblAtualizacaoErro.Checked)
                    this.MotivoAtualizacao = Mivilin.UtilMivilin.MotivoAtualizacao.VersaoAnteriorComErro;

                // With neither button checked the property is still null, so the error is shown
                // and the dialog stays open.
                if (!MotivoAtualizacao.HasValue)
                    throw new RegraDeNegocioException("Selecione o motivo da atualização do aplicativo.").asError();

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (RegraDeNegocioException rne)
            {
                new Notificator()
                .asButtonOK()
                .notification(rne);
            }
        }

    }
}
