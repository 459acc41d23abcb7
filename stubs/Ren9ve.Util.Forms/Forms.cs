// Stand-in for the maker's utility library Ren9ve.Util: the Windows Forms helpers the program
// calls (single-instance check, tooltips, combo binding, the fade behind a dialog).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Ren9ve.Util.Forms
{
    public static class ProcessHelper
    {
        /// <summary>
        /// True when another process runs the same executable. Under Mono every program is a
        /// "mono" process, so there the command line tells which assembly it runs.
        /// </summary>
        public static bool ProcessoAtivo()
        {
            var atual = Process.GetCurrentProcess();
            var exe = Path.GetFileName((Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly()).Location);

            foreach (var processo in Process.GetProcesses())
            {
                try
                {
                    if (processo.Id != atual.Id && Executa(processo, exe))
                        return true;
                }
                catch (Exception)
                {
                    // The process ended or cannot be read.
                }
            }
            return false;
        }

        private static bool Executa(Process processo, string exe)
        {
            var cmdline = $"/proc/{processo.Id}/cmdline";
            if (!File.Exists(cmdline))
                return string.Equals(processo.ProcessName, Path.GetFileNameWithoutExtension(exe), StringComparison.OrdinalIgnoreCase);

            var argumentos = File.ReadAllText(cmdline).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            if (argumentos.Length == 0)
                return false;

            var programa = Path.GetFileName(argumentos[0]);
            if (string.Equals(programa, exe, StringComparison.OrdinalIgnoreCase))
                return true;

            return programa.StartsWith("mono", StringComparison.OrdinalIgnoreCase)
                && argumentos.Skip(1).FirstOrDefault(a => !a.StartsWith("-")) is string assembly
                && string.Equals(Path.GetFileName(assembly), exe, StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class ToolTipHelper
    {
        private static readonly ToolTip _toolTip = new ToolTip();

        public static void SetToolTip(Control controle, string texto) => _toolTip.SetToolTip(controle, texto);
    }

    public static class ComboBoxHelper
    {
        /// <summary>
        /// Binds the list to the combo, with an empty first row when asked.
        /// </summary>
        public static void MontaCombo<T>(ComboBox combo, List<T> lista, bool primeiraLinhaEmBranco, string valueMember, string displayMember)
        {
            var itens = new List<KeyValuePair<string, string>>();
            if (primeiraLinhaEmBranco)
                itens.Add(new KeyValuePair<string, string>("", ""));

            var valor = typeof(T).GetProperty(valueMember);
            var texto = typeof(T).GetProperty(displayMember);
            foreach (var item in lista ?? new List<T>())
                itens.Add(new KeyValuePair<string, string>(Convert.ToString(valor.GetValue(item)), Convert.ToString(texto.GetValue(item))));

            combo.DataSource = null;
            combo.DisplayMember = "Value";
            combo.ValueMember = "Key";
            combo.DataSource = itens;
        }

        /// <summary>Selects the item whose value is the given one.</summary>
        public static void MostraCombo(ComboBox combo, string valor) => combo.SelectedValue = valor ?? "";
    }

    /// <summary>
    /// Dims the owner form while a dialog is shown over it; Dispose removes the shade.
    /// </summary>
    public class BackgroundFade : IDisposable
    {
        private readonly Form _sombra;

        public BackgroundFade(Form owner, Form dialog) : this(owner, dialog, 0) { }

        public BackgroundFade(Form owner, Form dialog, int bordaArredondada)
        {
            if (owner == null || !owner.Visible)
                return;

            _sombra = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                ShowInTaskbar = false,
                BackColor = Color.Black,
                Opacity = 0.5,
                Bounds = owner.Bounds
            };
            _sombra.Show(owner);
        }

        public void Dispose() => _sombra?.Dispose();
    }
}

namespace Ren9ve.Util.Forms
{
    public static class BorderHelper
    {
        /// <summary>Gives the form rounded corners of the given radius.</summary>
        public static void BorderRadius(Form form, int raio, int largura, int altura)
        {
            var caminho = new System.Drawing.Drawing2D.GraphicsPath();
            caminho.AddArc(0, 0, raio * 2, raio * 2, 180, 90);
            caminho.AddArc(largura - raio * 2, 0, raio * 2, raio * 2, 270, 90);
            caminho.AddArc(largura - raio * 2, altura - raio * 2, raio * 2, raio * 2, 0, 90);
            caminho.AddArc(0, altura - raio * 2, raio * 2, raio * 2, 90, 90);
            caminho.CloseFigure();
            form.Region = new Region(caminho);
        }
    }

    /// <summary>
    /// A shadow behind a borderless form: a translucent form of the shadow's color, larger by
    /// the blur and spread, kept under the form while it is shown.
    /// </summary>
    public class Dropshadow
    {
        private readonly Form _form;
        private Form _sombra;

        public Dropshadow(Form form)
        {
            _form = form;
            _form.FormClosed += (s, e) => _sombra?.Dispose();
        }

        public int ShadowBlur { get; set; }
        public int ShadowSpread { get; set; }
        public Color ShadowColor { get; set; } = Color.Black;

        public void RefreshShadow(bool visivel)
        {
            _sombra?.Dispose();
            _sombra = null;
            if (!visivel)
                return;

            var margem = Math.Max(0, ShadowBlur + ShadowSpread);
            _sombra = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                ShowInTaskbar = false,
                BackColor = ShadowColor,
                Opacity = 0.3,
                Bounds = Rectangle.Inflate(_form.Bounds, margem, margem)
            };
            _sombra.Show();
            _form.BringToFront();
        }
    }
}
