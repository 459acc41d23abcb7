using System.Windows.Forms;

namespace Mivilin
{
    partial class ucLogs : UserControl
    {
        /// <summary> 
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">verdade se for necessário descartar os recursos gerenciados; caso contrário, falso.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Designer de Componentes

        /// <summary> 
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtLog = new System.Windows.Forms.TextBox();
            this.fblLimparLog = new Bunifu.Framework.UI.BunifuFlatButton();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            this.txtLog.AcceptsReturn = true;
            this.txtLog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.txtLog.Font = new System.Drawing.Font("Corbel", 10F);
            this.txtLog.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.txtLog.HideSelection = false;
            this.txtLog.Location = new System.Drawing.Point(18, 17);
            this.txtLog.Margin = new System.Windows.Forms.Padding(4);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(789, 467);
            this.txtLog.TabIndex = 141;
            // 
            // fblLimparLog
            // 
            this.fblLimparLog.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblLimparLog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblLimparLog.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblLimparLog.BorderRadius = 0;
            this.fblLimparLog.ButtonText = "Limpar Log";
            this.fblLimparLog.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblLimparLog.DisabledColor = System.Drawing.Color.Gray;
            this.fblLimparLog.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblLimparLog.Iconcolor = System.Drawing.Color.Transparent;
            this.fblLimparLog.Iconimage = null;
            this.fblLimparLog.Iconimage_right = null;
            this.fblLimparLog.Iconimage_right_Selected = null;
            this.fblLimparLog.Iconimage_Selected = null;
            this.fblLimparLog.IconMarginLeft = 0;
            this.fblLimparLog.IconMarginRight = 0;
            this.fblLimparLog.IconRightVisible = true;
            this.fblLimparLog.IconRightZoom = 0D;
            this.fblLimparLog.IconVisible = true;
            this.fblLimparLog.IconZoom = 90D;
            this.fblLimparLog.IsTab = true;
            this.fblLimparLog.Location = new System.Drawing.Point(290, 496);
            this.fblLimparLog.Margin = new System.Windows.Forms.Padding(9, 10, 9, 10);
            this.fblLimparLog.Name = "fblLimparLog";
            this.fblLimparLog.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblLimparLog.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblLimparLog.OnHoverTextColor = System.Drawing.Color.White;
            this.fblLimparLog.selected = false;
            this.fblLimparLog.Size = new System.Drawing.Size(245, 37);
            this.fblLimparLog.TabIndex = 142;
            this.fblLimparLog.Text = "Limpar Log";
            this.fblLimparLog.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblLimparLog.Textcolor = System.Drawing.Color.White;
            this.fblLimparLog.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblLimparLog.Click += new System.EventHandler(this.fblLimparLog_Click);
            // 
            // ucLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fblLimparLog);
            this.Controls.Add(this.txtLog);
            this.Font = new System.Drawing.Font("Century Gothic", 8.25F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ucLogs";
            this.Size = new System.Drawing.Size(824, 540);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.TextBox txtLog;
        private Bunifu.Framework.UI.BunifuFlatButton fblLimparLog;
    }
}
