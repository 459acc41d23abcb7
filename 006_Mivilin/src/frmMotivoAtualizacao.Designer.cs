using Bunifu.Framework.UI;

namespace Mivilin
{
    partial class frmMotivoAtualizacao
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private BunifuFlatButton fblOK;
        private System.Windows.Forms.RadioButton rblAtualizacaoErro;
        private System.Windows.Forms.RadioButton rblAtualizacaoDemanda;

        /// <summary>
        /// Limpar os recursos que estão sendo usados.
        /// </summary>
        /// <param name="disposing">true se for necessário descartar os recursos gerenciados; caso contrário, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código gerado pelo Windows Form Designer

        /// <summary>
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.fblOK = new Bunifu.Framework.UI.BunifuFlatButton();
            this.rblAtualizacaoErro = new System.Windows.Forms.RadioButton();
            this.rblAtualizacaoDemanda = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // fblOK
            // 
            this.fblOK.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblOK.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblOK.BorderRadius = 0;
            this.fblOK.ButtonText = "OK";
            this.fblOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblOK.DisabledColor = System.Drawing.Color.Gray;
            this.fblOK.Font = new System.Drawing.Font("Century Gothic", 15.75F);
            this.fblOK.Iconcolor = System.Drawing.Color.Transparent;
            this.fblOK.Iconimage = null;
            this.fblOK.Iconimage_right = null;
            this.fblOK.Iconimage_right_Selected = null;
            this.fblOK.Iconimage_Selected = null;
            this.fblOK.IconMarginLeft = 0;
            this.fblOK.IconMarginRight = 0;
            this.fblOK.IconRightVisible = true;
            this.fblOK.IconRightZoom = 0D;
            this.fblOK.IconVisible = true;
            this.fblOK.IconZoom = 90D;
            this.fblOK.IsTab = true;
            this.fblOK.Location = new System.Drawing.Point(215, 265);
            this.fblOK.Margin = new System.Windows.Forms.Padding(10, 12, 10, 12);
            this.fblOK.Name = "fblOK";
            this.fblOK.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblOK.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblOK.OnHoverTextColor = System.Drawing.Color.White;
            this.fblOK.selected = false;
            this.fblOK.Size = new System.Drawing.Size(276, 46);
            this.fblOK.TabIndex = 167;
            this.fblOK.Text = "OK";
            this.fblOK.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblOK.Textcolor = System.Drawing.Color.White;
            this.fblOK.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblOK.Click += new System.EventHandler(this.fblOK_Click);
            // 
            // rblAtualizacaoErro
            // 
            this.rblAtualizacaoErro.AutoSize = true;
            this.rblAtualizacaoErro.Font = new System.Drawing.Font("Century Gothic", 14F);
            this.rblAtualizacaoErro.Location = new System.Drawing.Point(53, 131);
            this.rblAtualizacaoErro.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rblAtualizacaoErro.Name = "rblAtualizacaoErro";
            this.rblAtualizacaoErro.Size = new System.Drawing.Size(385, 38);
            this.rblAtualizacaoErro.TabIndex = 169;
            this.rblAtualizacaoErro.TabStop = true;
            this.rblAtualizacaoErro.Text = "Versão anterior com erro.";
            this.rblAtualizacaoErro.UseVisualStyleBackColor = true;
            // 
            // rblAtualizacaoDemanda
            // 
            this.rblAtualizacaoDemanda.AutoSize = true;
            this.rblAtualizacaoDemanda.Font = new System.Drawing.Font("Century Gothic", 14F);
            this.rblAtualizacaoDemanda.Location = new System.Drawing.Point(53, 72);
            this.rblAtualizacaoDemanda.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.rblAtualizacaoDemanda.Name = "rblAtualizacaoDemanda";
            this.rblAtualizacaoDemanda.Size = new System.Drawing.Size(411, 38);
            this.rblAtualizacaoDemanda.TabIndex = 168;
            this.rblAtualizacaoDemanda.TabStop = true;
            this.rblAtualizacaoDemanda.Text = "Atualização por demanda.";
            this.rblAtualizacaoDemanda.UseVisualStyleBackColor = true;
            // 
            // frmMotivoAtualizacao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(705, 335);
            this.Controls.Add(this.rblAtualizacaoErro);
            this.Controls.Add(this.rblAtualizacaoDemanda);
            this.Controls.Add(this.fblOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMotivoAtualizacao";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Selecione o motivo da atualização.";
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
