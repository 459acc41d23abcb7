using System;
using System.Windows.Forms;

namespace Mivilin
{
    /// <summary>
    /// Start screen shown as a dialog before the main window; it closes itself with OK, which
    /// lets Program open frmPrincipal.
    /// </summary>
    public partial class frmStart : Form
    {
        public frmStart()
        {
            InitializeComponent();
        }

        private void tmrStart_Tick(object sender, EventArgs e)
        {
            tmrStart.Stop();
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
