/*
 * Loads the text returned by the log service into a multiline box and lets the user wipe it. The
 * box stays empty until the owner awaits Load after construction. The clear button asks for
 * confirmation, then asks the service to remove the logs and empties the box.
 */
using Bunifu.Framework.UI;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin
{
    public partial class ucLogs : UserControl
    {
        private readonly ILogService _logService;
        public ucLogs(
            ILogService logService
            )
        {    
            InitializeComponent();
            _logService = logService;
        }

        public async Task Load()
        {
            await CarregarLogs();
        }

        private async Task CarregarLogs()
        {
            txtLog.Text = await _logService.ObterLogsArquivo();
        }

        #region | Eventos

        private void fblLimparLog_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Deseja remover os logs do Mivilin?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The box is emptied directly rather than reloaded, so the service is not read
                // again after removal.
                _logService.RemoverLogsArquivo();
                txtLog.Clear();
            }
        }
        #endregion
    }
}
