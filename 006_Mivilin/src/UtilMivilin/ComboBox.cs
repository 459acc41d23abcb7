/*
 * Fills WinForms combo boxes from two data managers through a shared helper, binding each item by
 * its Cod value and a display field.
 */
using System.Linq;
using System.Threading.Tasks;
using Ren9ve.Util.Forms;
using Mivilin.Entidades;
using Mivilin.RegrasDeNegocio;
using Mivilin.UtilMivilin.Interfaces;

namespace Mivilin.UtilMivilin;

public class ComboBox : IComboBox
{
    private readonly IAplicativoManager _aplicativoManager;
    private readonly IConfiguracaoServicoBancoManager _configuracaoServicoBancoManager;

    public ComboBox(IAplicativoManager aplicativoManager, IConfiguracaoServicoBancoManager configuracaoServicoBancoManager)
    {
        _aplicativoManager = aplicativoManager;
        _configuracaoServicoBancoManager = configuracaoServicoBancoManager;
    }

    public async Task MontaComboAplicativos(System.Windows.Forms.ComboBox Combo, bool primeiraLinhaEmBranco = true)
    {
        var aplicativos = await _aplicativoManager.BuscarTodosAsync();

        // Applications are sorted by Descricao before binding, and primeiraLinhaEmBranco is passed
        // through unchanged to decide whether a blank first row is added.
        Ren9ve.Util.Forms.ComboBoxHelper.MontaCombo(
            Combo,
            aplicativos.OrderBy(x => x.Descricao).ToList(),
            primeiraLinhaEmBranco,
            "Cod",
            "Descricao"
        );
    }

    public async Task MontaComboServidorSQL(System.Windows.Forms.ComboBox Combo, bool primeiraLinhaEmBranco = true)
    {
        var configuracaoServicoBanco = await _configuracaoServicoBancoManager.BuscarTodosAsync();

        // Server configurations are bound in the order the manager returns them, with ServidorSQL
        // as the visible text.
        Ren9ve.Util.Forms.ComboBoxHelper.MontaCombo(
            Combo,
            configuracaoServicoBanco,
            primeiraLinhaEmBranco,
            "Cod",
            "ServidorSQL"
        );
    }
}
