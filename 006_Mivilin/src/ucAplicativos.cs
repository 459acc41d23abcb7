using System.Windows.Forms;

namespace Mivilin
{
    public partial class ucAplicativos : UserControl
    {
    }
}
