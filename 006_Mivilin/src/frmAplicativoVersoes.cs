/*
 * Shows the build versions in a grid and, when Atualizar is clicked, takes the selected row's
 * version and then asks for an update reason in a second modal dialog. The caller shows this form
 * as a dialog and, on an OK result, reads VersaoAtualizar and MotivoAtualizacao. The grid and the
 * field hold the same list, so a row index is also a list position.
 */
using Bunifu.Framework.UI;
using Ren9ve.Util.Forms;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model;
using Mivilin.UtilMivilin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Mivilin
{
    public partial class frmAplicativoVersoes : Form
    {
        private List<AplicativoBuildVersao> AplicativoBuildsVersao;

        public string VersaoAtualizar { get; private set; }
        public MotivoAtualizacao? MotivoAtualizacao { get; private set; }
        public frmAplicativoVersoes(List<AplicativoBuildVersao> aplicativoBuildVersao)
        {
            InitializeComponent();
            // With generation off, only the designer's seven columns appear, each filled through
            // its DataPropertyName.
            dgdVersoes.AutoGenerateColumns = false;
            dgdVersoes.DataSource = aplicativoBuildVersao;
            AplicativoBuildsVersao = aplicativoBuildVersao;
            
            // Columns 1 to 5 (Data through Confiavel) are centred by position, so reordering the
            // designer columns changes which ones get centred; Versao stays left-aligned and
            // UrlVersao is hidden.
            dgdVersoes.Columns[1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[2].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[3].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[4].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[5].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgdVersoes.Columns[5].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        private void fblAtualizar_Click(object sender, EventArgs e)
        {
            try
            {
                var index = dgdVersoes.SelectedRows.Count > 0 ? dgdVersoes.SelectedRows[0].Index : -1;
                AplicativoBuildVersao buildVersao = null;
                // The check index + 1 <= Count means index < Count: with 3 versions, row 2 passes,
                // while no selection (-1) leaves buildVersao null.
                if (index >= 0 && index + 1 <= AplicativoBuildsVersao.Count())
                    buildVersao = AplicativoBuildsVersao[dgdVersoes.SelectedRows[0].Index];
                
                if (buildVersao == null)
                    throw new RegraDeNegocioException("Versão selecionada não foi encontrada;");

                // Set before the reason dialog opens, and left set even if that dialog is not
                // confirmed.
                VersaoAtualizar = buildVersao.Versao;

                using (var frmMotivoAtualizacao = new frmMotivoAtualizacao())
                {
                    var formBackground = new BackgroundFade(this, frmMotivoAtualizacao);
                    var resultDialog = frmMotivoAtualizacao.ShowDialog(this);
                    formBackground.Dispose();

                    if (resultDialog == DialogResult.OK)
                    {
                        MotivoAtualizacao = frmMotivoAtualizacao.MotivoAtualizacao;
                        DialogResult = DialogResult.OK;
                        this.Close();
                    }
                    else
                    {
                        // When the reason dialog closes without OK, this form stays open and takes
                        // focus back so another row can be chosen.
                        this.Activate();
                        this.BringToFront();
                    }
                }
            }
            catch (RegraDeNegocioException rne)
            {
                // The missing selection is reported with an OK button and the form stays open.
                new Notificator()
                .asButtonOK()
                .notification(rne);
            }
        }
    }
}
