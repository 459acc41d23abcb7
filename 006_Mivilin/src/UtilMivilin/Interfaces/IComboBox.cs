/*
 * Declares asynchronous filling of WinForms ComboBox controls with applications or SQL servers.
 */
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin.UtilMivilin.Interfaces
{
    public interface IComboBox
    {
        /// <summary>
        /// primeiraLinhaEmBranco defaults to true.
        /// </summary>
        Task MontaComboAplicativos(System.Windows.Forms.ComboBox Combo, bool primeiraLinhaEmBranco = true);

        Task MontaComboServidorSQL(System.Windows.Forms.ComboBox Combo, bool primeiraLinhaEmBranco = true);
    }
}
