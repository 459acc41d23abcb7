namespace Mivilin
{
    partial class ucManutencao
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
            this.Label14 = new System.Windows.Forms.Label();
            this.cmbAplicativo = new System.Windows.Forms.ComboBox();
            this.chkFragmentedIndices = new System.Windows.Forms.CheckBox();
            this.chkResizeTheLogFile = new System.Windows.Forms.CheckBox();
            this.fblIniciar = new Bunifu.Framework.UI.BunifuFlatButton();
            this.txtLogManutencaoBanco = new System.Windows.Forms.TextBox();
            this.fblLimpar = new Bunifu.Framework.UI.BunifuFlatButton();
            this.SuspendLayout();
            // 
            // Label14
            // 
            this.Label14.AutoSize = true;
            this.Label14.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.Label14.Location = new System.Drawing.Point(16, 17);
            this.Label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label14.Name = "Label14";
            this.Label14.Size = new System.Drawing.Size(168, 36);
            this.Label14.TabIndex = 84;
            this.Label14.Text = "Aplicativo:";
            // 
            // cmbAplicativo
            // 
            this.cmbAplicativo.BackColor = System.Drawing.Color.White;
            this.cmbAplicativo.Font = new System.Drawing.Font("Century Gothic", 16.75F);
            this.cmbAplicativo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.cmbAplicativo.FormattingEnabled = true;
            this.cmbAplicativo.IntegralHeight = false;
            this.cmbAplicativo.Location = new System.Drawing.Point(133, 14);
            this.cmbAplicativo.Margin = new System.Windows.Forms.Padding(4);
            this.cmbAplicativo.Name = "cmbAplicativo";
            this.cmbAplicativo.Size = new System.Drawing.Size(673, 48);
            this.cmbAplicativo.TabIndex = 85;
            // 
            // chkFragmentedIndices
            // 
            this.chkFragmentedIndices.AutoSize = true;
            this.chkFragmentedIndices.Checked = true;
            this.chkFragmentedIndices.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkFragmentedIndices.Font = new System.Drawing.Font("Corbel", 12F);
            this.chkFragmentedIndices.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.chkFragmentedIndices.Location = new System.Drawing.Point(133, 55);
            this.chkFragmentedIndices.Margin = new System.Windows.Forms.Padding(4);
            this.chkFragmentedIndices.Name = "chkFragmentedIndices";
            this.chkFragmentedIndices.Size = new System.Drawing.Size(371, 33);
            this.chkFragmentedIndices.TabIndex = 137;
            this.chkFragmentedIndices.Text = "Reorganizar ou Recriar os Índices";
            this.chkFragmentedIndices.UseVisualStyleBackColor = true;
            // 
            // chkResizeTheLogFile
            // 
            this.chkResizeTheLogFile.AutoSize = true;
            this.chkResizeTheLogFile.Checked = true;
            this.chkResizeTheLogFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkResizeTheLogFile.Font = new System.Drawing.Font("Corbel", 12F);
            this.chkResizeTheLogFile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.chkResizeTheLogFile.Location = new System.Drawing.Point(133, 91);
            this.chkResizeTheLogFile.Margin = new System.Windows.Forms.Padding(4);
            this.chkResizeTheLogFile.Name = "chkResizeTheLogFile";
            this.chkResizeTheLogFile.Size = new System.Drawing.Size(356, 33);
            this.chkResizeTheLogFile.TabIndex = 138;
            this.chkResizeTheLogFile.Text = "Redimensionar o arquivo de log";
            this.chkResizeTheLogFile.UseVisualStyleBackColor = true;
            // 
            // fblIniciar
            // 
            this.fblIniciar.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblIniciar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblIniciar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblIniciar.BorderRadius = 0;
            this.fblIniciar.ButtonText = "Iniciar";
            this.fblIniciar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblIniciar.DisabledColor = System.Drawing.Color.Gray;
            this.fblIniciar.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblIniciar.Iconcolor = System.Drawing.Color.Transparent;
            this.fblIniciar.Iconimage = null;
            this.fblIniciar.Iconimage_right = null;
            this.fblIniciar.Iconimage_right_Selected = null;
            this.fblIniciar.Iconimage_Selected = null;
            this.fblIniciar.IconMarginLeft = 0;
            this.fblIniciar.IconMarginRight = 0;
            this.fblIniciar.IconRightVisible = true;
            this.fblIniciar.IconRightZoom = 0D;
            this.fblIniciar.IconVisible = true;
            this.fblIniciar.IconZoom = 90D;
            this.fblIniciar.IsTab = true;
            this.fblIniciar.Location = new System.Drawing.Point(133, 164);
            this.fblIniciar.Margin = new System.Windows.Forms.Padding(9, 10, 9, 10);
            this.fblIniciar.Name = "fblIniciar";
            this.fblIniciar.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblIniciar.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblIniciar.OnHoverTextColor = System.Drawing.Color.White;
            this.fblIniciar.selected = false;
            this.fblIniciar.Size = new System.Drawing.Size(245, 37);
            this.fblIniciar.TabIndex = 139;
            this.fblIniciar.Text = "Iniciar";
            this.fblIniciar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblIniciar.Textcolor = System.Drawing.Color.White;
            this.fblIniciar.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblIniciar.Click += new System.EventHandler(this.fblIniciar_Click);
            // 
            // txtLogManutencaoBanco
            // 
            this.txtLogManutencaoBanco.AcceptsReturn = true;
            this.txtLogManutencaoBanco.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.txtLogManutencaoBanco.Font = new System.Drawing.Font("Corbel", 10F);
            this.txtLogManutencaoBanco.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.txtLogManutencaoBanco.HideSelection = false;
            this.txtLogManutencaoBanco.Location = new System.Drawing.Point(17, 215);
            this.txtLogManutencaoBanco.Margin = new System.Windows.Forms.Padding(4);
            this.txtLogManutencaoBanco.Multiline = true;
            this.txtLogManutencaoBanco.Name = "txtLogManutencaoBanco";
            this.txtLogManutencaoBanco.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLogManutencaoBanco.Size = new System.Drawing.Size(789, 310);
            this.txtLogManutencaoBanco.TabIndex = 140;
            this.txtLogManutencaoBanco.TextChanged += new System.EventHandler(this.txtLogManutencaoBanco_TextChanged);
            // 
            // fblLimpar
            // 
            this.fblLimpar.Activecolor = System.Drawing.Color.Silver;
            this.fblLimpar.BackColor = System.Drawing.Color.Silver;
            this.fblLimpar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblLimpar.BorderRadius = 0;
            this.fblLimpar.ButtonText = "Limpar";
            this.fblLimpar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblLimpar.DisabledColor = System.Drawing.Color.Gray;
            this.fblLimpar.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblLimpar.Iconcolor = System.Drawing.Color.Transparent;
            this.fblLimpar.Iconimage = null;
            this.fblLimpar.Iconimage_right = null;
            this.fblLimpar.Iconimage_right_Selected = null;
            this.fblLimpar.Iconimage_Selected = null;
            this.fblLimpar.IconMarginLeft = 0;
            this.fblLimpar.IconMarginRight = 0;
            this.fblLimpar.IconRightVisible = true;
            this.fblLimpar.IconRightZoom = 0D;
            this.fblLimpar.IconVisible = true;
            this.fblLimpar.IconZoom = 90D;
            this.fblLimpar.IsTab = true;
            this.fblLimpar.Location = new System.Drawing.Point(380, 164);
            this.fblLimpar.Margin = new System.Windows.Forms.Padding(9, 10, 9, 10);
            this.fblLimpar.Name = "fblLimpar";
            this.fblLimpar.Normalcolor = System.Drawing.Color.Silver;
            this.fblLimpar.OnHovercolor = System.Drawing.Color.DarkGray;
            this.fblLimpar.OnHoverTextColor = System.Drawing.Color.White;
            this.fblLimpar.selected = false;
            this.fblLimpar.Size = new System.Drawing.Size(245, 37);
            this.fblLimpar.TabIndex = 141;
            this.fblLimpar.Text = "Limpar";
            this.fblLimpar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblLimpar.Textcolor = System.Drawing.Color.White;
            this.fblLimpar.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblLimpar.Click += new System.EventHandler(this.fblLimpar_Click);
            // 
            // ucManutencao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fblLimpar);
            this.Controls.Add(this.txtLogManutencaoBanco);
            this.Controls.Add(this.fblIniciar);
            this.Controls.Add(this.chkResizeTheLogFile);
            this.Controls.Add(this.chkFragmentedIndices);
            this.Controls.Add(this.Label14);
            this.Controls.Add(this.cmbAplicativo);
            this.Font = new System.Drawing.Font("Century Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ucManutencao";
            this.Size = new System.Drawing.Size(549, 360);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        internal System.Windows.Forms.Label Label14;
        internal System.Windows.Forms.ComboBox cmbAplicativo;
        internal System.Windows.Forms.CheckBox chkFragmentedIndices;
        internal System.Windows.Forms.CheckBox chkResizeTheLogFile;
        private Bunifu.Framework.UI.BunifuFlatButton fblIniciar;
        internal System.Windows.Forms.TextBox txtLogManutencaoBanco;
        private Bunifu.Framework.UI.BunifuFlatButton fblLimpar;
    }
}
