/*
 * Fills a ComboBox with the loaded application list through the generic Ren9ve helper, naming Cod
 * and Descricao as the fields and passing on the primeiraLinhaEmBranco flag.
 */
using Ren9ve.Util.Forms;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Entidades;
using System.Windows.Forms;

namespace Mivilin.UtilMivilin
{
    public static class ComboBoxHelper
    {

        public static void MontaComboAplicativos(System.Windows.Forms.ComboBox Combo, bool primeiraLinhaEmBranco = true)
        {
            Ren9ve.Util.Forms.ComboBoxHelper.MontaCombo<Aplic>(Combo, RegrasDeNegocio.Aplicativo.listAplicativo, primeiraLinhaEmBranco, "Cod", "Descricao");
        }

    }
}
