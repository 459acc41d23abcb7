using System.Windows.Forms;

namespace Mivilin
{
    public partial class frmPrincipal : Form
    {
        public enum TipoProcesso { Backup, Tarefas, FireAndForget }

        public void AtualizarStatusSemaforo(TipoProcesso tipo, bool ativo, string texto, bool erro = false) { }
    }
}
