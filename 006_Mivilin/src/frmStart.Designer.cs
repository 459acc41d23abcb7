namespace Mivilin
{
    partial class frmStart
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.lblIniciando = new System.Windows.Forms.Label();
            this.tmrStart = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // picLogo
            // 
            this.picLogo.Image = global::Mivilin.Properties.Resources.Logo;
            this.picLogo.Location = new System.Drawing.Point(100, 30);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(200, 60);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabIndex = 0;
            this.picLogo.TabStop = false;
            // 
            // lblIniciando
            // 
            this.lblIniciando.Font = new System.Drawing.Font("Century Gothic", 12F);
            this.lblIniciando.ForeColor = System.Drawing.Color.White;
            this.lblIniciando.Location = new System.Drawing.Point(0, 110);
            this.lblIniciando.Name = "lblIniciando";
            this.lblIniciando.Size = new System.Drawing.Size(400, 30);
            this.lblIniciando.TabIndex = 1;
            this.lblIniciando.Text = "Mivilin - Iniciando...";
            this.lblIniciando.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tmrStart
            // 
            this.tmrStart.Enabled = true;
            this.tmrStart.Interval = 1500;
            this.tmrStart.Tick += new System.EventHandler(this.tmrStart_Tick);
            // 
            // frmStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.ClientSize = new System.Drawing.Size(400, 170);
            this.Controls.Add(this.lblIniciando);
            this.Controls.Add(this.picLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::Mivilin.Properties.Resources.icone;
            this.Name = "frmStart";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mivilin";
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Label lblIniciando;
        private System.Windows.Forms.Timer tmrStart;
    }
}
