// Stand-in for Bunifu.Framework.UI.BunifuFlatButton, which no registry serves: a plain flat
// button that takes the properties the program's Designer files set.
using System.Drawing;
using System.Windows.Forms;

namespace Bunifu.Framework.UI
{
    public class BunifuFlatButton : Button
    {
        private Color _normalcolor;
        private Color _onHovercolor;
        private Color _textcolor;
        private Color _onHoverTextColor;

        public BunifuFlatButton()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        public string ButtonText
        {
            get => Text;
            set => Text = value;
        }

        public Color Normalcolor
        {
            get => _normalcolor;
            set { _normalcolor = value; BackColor = value; }
        }

        public Color OnHovercolor
        {
            get => _onHovercolor;
            set { _onHovercolor = value; FlatAppearance.MouseOverBackColor = value; }
        }

        public Color Textcolor
        {
            get => _textcolor;
            set { _textcolor = value; ForeColor = value; }
        }

        public Color OnHoverTextColor
        {
            get => _onHoverTextColor;
            set => _onHoverTextColor = value;
        }

        public Font TextFont
        {
            get => Font;
            set => Font = value;
        }

        /// <summary>
        /// Every property from here down is only stored in this stub and changes nothing on screen,
        /// whereas the Bunifu button draws Iconimage beside its text.
        /// </summary>
        public Color Activecolor { get; set; }
        public Color DisabledColor { get; set; }
        public Color Iconcolor { get; set; }
        public int BorderRadius { get; set; }
        public int IconMarginLeft { get; set; }
        public int IconMarginRight { get; set; }
        public double IconZoom { get; set; }
        public double IconRightZoom { get; set; }
        public bool IconVisible { get; set; }
        public bool IconRightVisible { get; set; }
        public bool IsTab { get; set; }
        public bool selected { get; set; }
        public Image Iconimage { get; set; }
        public Image Iconimage_right { get; set; }
        public Image Iconimage_Selected { get; set; }
        public Image Iconimage_right_Selected { get; set; }
    }
}
