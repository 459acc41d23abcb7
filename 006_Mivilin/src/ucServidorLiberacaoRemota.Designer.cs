namespace Mivilin
{
    partial class ucServidorLiberacaoRemota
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

        #region Código gerado pelo Designer de Componentes

        /// <summary> 
        /// Método necessário para suporte ao Designer - não modifique 
        /// o conteúdo deste método com o editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblServidores = new System.Windows.Forms.Label();
            this.lstServidores = new System.Windows.Forms.ListBox();
            this.lblAplicativo = new System.Windows.Forms.Label();
            this.cmbAplicativo = new System.Windows.Forms.ComboBox();
            this.lblVersao = new System.Windows.Forms.Label();
            this.txtVersao = new System.Windows.Forms.TextBox();
            this.lblDescricao = new System.Windows.Forms.Label();
            this.txtDescricao = new System.Windows.Forms.TextBox();
            this.lblLocal = new System.Windows.Forms.Label();
            this.txtLocal = new System.Windows.Forms.TextBox();
            this.lblPortaHttp = new System.Windows.Forms.Label();
            this.txtPortaHttp = new System.Windows.Forms.TextBox();
            this.lblPortaHttps = new System.Windows.Forms.Label();
            this.txtPortaHttps = new System.Windows.Forms.TextBox();
            this.lblArquivoCertificado = new System.Windows.Forms.Label();
            this.txtArquivoCertificado = new System.Windows.Forms.TextBox();
            this.lblSenhaCertificado = new System.Windows.Forms.Label();
            this.txtSenhaCertificado = new System.Windows.Forms.TextBox();
            this.fblNovo = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblSalvar = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblExcluir = new Bunifu.Framework.UI.BunifuFlatButton();
            this.SuspendLayout();
            // 
            // lblServidores
            // 
            this.lblServidores.AutoSize = true;
            this.lblServidores.Text = "Servidores de liberação remota";
            this.lblServidores.Location = new System.Drawing.Point(20, 15);
            this.lblServidores.Name = "lblServidores";
            this.lblServidores.TabIndex = 0;
            // 
            // lstServidores
            // 
            this.lstServidores.SelectedIndexChanged += new System.EventHandler(this.lstServidores_SelectedIndexChanged);
            this.lstServidores.Location = new System.Drawing.Point(20, 40);
            this.lstServidores.Name = "lstServidores";
            this.lstServidores.Size = new System.Drawing.Size(300, 380);
            this.lstServidores.TabIndex = 1;
            // 
            // lblAplicativo
            // 
            this.lblAplicativo.AutoSize = true;
            this.lblAplicativo.Text = "Instalação ERP";
            this.lblAplicativo.Location = new System.Drawing.Point(350, 40);
            this.lblAplicativo.Name = "lblAplicativo";
            this.lblAplicativo.TabIndex = 2;
            // 
            // cmbAplicativo
            // 
            this.cmbAplicativo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbAplicativo.Location = new System.Drawing.Point(350, 58);
            this.cmbAplicativo.Name = "cmbAplicativo";
            this.cmbAplicativo.Size = new System.Drawing.Size(420, 22);
            this.cmbAplicativo.TabIndex = 3;
            // 
            // lblVersao
            // 
            this.lblVersao.AutoSize = true;
            this.lblVersao.Text = "Versão";
            this.lblVersao.Location = new System.Drawing.Point(350, 88);
            this.lblVersao.Name = "lblVersao";
            this.lblVersao.TabIndex = 4;
            // 
            // txtVersao
            // 
            this.txtVersao.Location = new System.Drawing.Point(350, 106);
            this.txtVersao.Name = "txtVersao";
            this.txtVersao.Size = new System.Drawing.Size(420, 22);
            this.txtVersao.TabIndex = 5;
            // 
            // lblDescricao
            // 
            this.lblDescricao.AutoSize = true;
            this.lblDescricao.Text = "Descrição";
            this.lblDescricao.Location = new System.Drawing.Point(350, 136);
            this.lblDescricao.Name = "lblDescricao";
            this.lblDescricao.TabIndex = 6;
            // 
            // txtDescricao
            // 
            this.txtDescricao.Location = new System.Drawing.Point(350, 154);
            this.txtDescricao.Name = "txtDescricao";
            this.txtDescricao.Size = new System.Drawing.Size(420, 22);
            this.txtDescricao.TabIndex = 7;
            // 
            // lblLocal
            // 
            this.lblLocal.AutoSize = true;
            this.lblLocal.Text = "Pasta do servidor";
            this.lblLocal.Location = new System.Drawing.Point(350, 184);
            this.lblLocal.Name = "lblLocal";
            this.lblLocal.TabIndex = 8;
            // 
            // txtLocal
            // 
            this.txtLocal.Location = new System.Drawing.Point(350, 202);
            this.txtLocal.Name = "txtLocal";
            this.txtLocal.Size = new System.Drawing.Size(420, 22);
            this.txtLocal.TabIndex = 9;
            // 
            // lblPortaHttp
            // 
            this.lblPortaHttp.AutoSize = true;
            this.lblPortaHttp.Text = "Porta HTTP";
            this.lblPortaHttp.Location = new System.Drawing.Point(350, 232);
            this.lblPortaHttp.Name = "lblPortaHttp";
            this.lblPortaHttp.TabIndex = 10;
            // 
            // txtPortaHttp
            // 
            this.txtPortaHttp.Location = new System.Drawing.Point(350, 250);
            this.txtPortaHttp.Name = "txtPortaHttp";
            this.txtPortaHttp.Size = new System.Drawing.Size(420, 22);
            this.txtPortaHttp.TabIndex = 11;
            // 
            // lblPortaHttps
            // 
            this.lblPortaHttps.AutoSize = true;
            this.lblPortaHttps.Text = "Porta HTTPS";
            this.lblPortaHttps.Location = new System.Drawing.Point(350, 280);
            this.lblPortaHttps.Name = "lblPortaHttps";
            this.lblPortaHttps.TabIndex = 12;
            // 
            // txtPortaHttps
            // 
            this.txtPortaHttps.Location = new System.Drawing.Point(350, 298);
            this.txtPortaHttps.Name = "txtPortaHttps";
            this.txtPortaHttps.Size = new System.Drawing.Size(420, 22);
            this.txtPortaHttps.TabIndex = 13;
            // 
            // lblArquivoCertificado
            // 
            this.lblArquivoCertificado.AutoSize = true;
            this.lblArquivoCertificado.Text = "Certificado (.pfx)";
            this.lblArquivoCertificado.Location = new System.Drawing.Point(350, 328);
            this.lblArquivoCertificado.Name = "lblArquivoCertificado";
            this.lblArquivoCertificado.TabIndex = 14;
            // 
            // txtArquivoCertificado
            // 
            this.txtArquivoCertificado.Location = new System.Drawing.Point(350, 346);
            this.txtArquivoCertificado.Name = "txtArquivoCertificado";
            this.txtArquivoCertificado.Size = new System.Drawing.Size(420, 22);
            this.txtArquivoCertificado.TabIndex = 15;
            // 
            // lblSenhaCertificado
            // 
            this.lblSenhaCertificado.AutoSize = true;
            this.lblSenhaCertificado.Text = "Senha do certificado";
            this.lblSenhaCertificado.Location = new System.Drawing.Point(350, 376);
            this.lblSenhaCertificado.Name = "lblSenhaCertificado";
            this.lblSenhaCertificado.TabIndex = 16;
            // 
            // txtSenhaCertificado
            // 
            this.txtSenhaCertificado.PasswordChar = '*';
            this.txtSenhaCertificado.Location = new System.Drawing.Point(350, 394);
            this.txtSenhaCertificado.Name = "txtSenhaCertificado";
            this.txtSenhaCertificado.Size = new System.Drawing.Size(420, 22);
            this.txtSenhaCertificado.TabIndex = 17;
            // 
            // fblNovo
            // 
            this.fblNovo.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblNovo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblNovo.ButtonText = "Novo";
            this.fblNovo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblNovo.DisabledColor = System.Drawing.Color.Gray;
            this.fblNovo.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblNovo.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblNovo.OnHoverTextColor = System.Drawing.Color.White;
            this.fblNovo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblNovo.Textcolor = System.Drawing.Color.White;
            this.fblNovo.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblNovo.Click += new System.EventHandler(this.fblNovo_Click);
            this.fblNovo.Location = new System.Drawing.Point(350, 434);
            this.fblNovo.Name = "fblNovo";
            this.fblNovo.Size = new System.Drawing.Size(130, 35);
            this.fblNovo.TabIndex = 18;
            // 
            // fblSalvar
            // 
            this.fblSalvar.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblSalvar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblSalvar.ButtonText = "Salvar";
            this.fblSalvar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblSalvar.DisabledColor = System.Drawing.Color.Gray;
            this.fblSalvar.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblSalvar.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblSalvar.OnHoverTextColor = System.Drawing.Color.White;
            this.fblSalvar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblSalvar.Textcolor = System.Drawing.Color.White;
            this.fblSalvar.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblSalvar.Click += new System.EventHandler(this.fblSalvar_Click);
            this.fblSalvar.Location = new System.Drawing.Point(495, 434);
            this.fblSalvar.Name = "fblSalvar";
            this.fblSalvar.Size = new System.Drawing.Size(130, 35);
            this.fblSalvar.TabIndex = 19;
            // 
            // fblExcluir
            // 
            this.fblExcluir.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblExcluir.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblExcluir.ButtonText = "Excluir";
            this.fblExcluir.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblExcluir.DisabledColor = System.Drawing.Color.Gray;
            this.fblExcluir.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblExcluir.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblExcluir.OnHoverTextColor = System.Drawing.Color.White;
            this.fblExcluir.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblExcluir.Textcolor = System.Drawing.Color.White;
            this.fblExcluir.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblExcluir.Click += new System.EventHandler(this.fblExcluir_Click);
            this.fblExcluir.Location = new System.Drawing.Point(640, 434);
            this.fblExcluir.Name = "fblExcluir";
            this.fblExcluir.Size = new System.Drawing.Size(130, 35);
            this.fblExcluir.TabIndex = 20;
            // 
            // ucServidorLiberacaoRemota
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fblExcluir);
            this.Controls.Add(this.fblSalvar);
            this.Controls.Add(this.fblNovo);
            this.Controls.Add(this.txtSenhaCertificado);
            this.Controls.Add(this.lblSenhaCertificado);
            this.Controls.Add(this.txtArquivoCertificado);
            this.Controls.Add(this.lblArquivoCertificado);
            this.Controls.Add(this.txtPortaHttps);
            this.Controls.Add(this.lblPortaHttps);
            this.Controls.Add(this.txtPortaHttp);
            this.Controls.Add(this.lblPortaHttp);
            this.Controls.Add(this.txtLocal);
            this.Controls.Add(this.lblLocal);
            this.Controls.Add(this.txtDescricao);
            this.Controls.Add(this.lblDescricao);
            this.Controls.Add(this.txtVersao);
            this.Controls.Add(this.lblVersao);
            this.Controls.Add(this.cmbAplicativo);
            this.Controls.Add(this.lblAplicativo);
            this.Controls.Add(this.lstServidores);
            this.Controls.Add(this.lblServidores);
            this.Font = new System.Drawing.Font("Century Gothic", 8.25F);
            this.Name = "ucServidorLiberacaoRemota";
            this.Size = new System.Drawing.Size(800, 542);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblServidores;
        private System.Windows.Forms.ListBox lstServidores;
        private System.Windows.Forms.Label lblAplicativo;
        private System.Windows.Forms.ComboBox cmbAplicativo;
        private System.Windows.Forms.Label lblVersao;
        private System.Windows.Forms.TextBox txtVersao;
        private System.Windows.Forms.Label lblDescricao;
        private System.Windows.Forms.TextBox txtDescricao;
        private System.Windows.Forms.Label lblLocal;
        private System.Windows.Forms.TextBox txtLocal;
        private System.Windows.Forms.Label lblPortaHttp;
        private System.Windows.Forms.TextBox txtPortaHttp;
        private System.Windows.Forms.Label lblPortaHttps;
        private System.Windows.Forms.TextBox txtPortaHttps;
        private System.Windows.Forms.Label lblArquivoCertificado;
        private System.Windows.Forms.TextBox txtArquivoCertificado;
        private System.Windows.Forms.Label lblSenhaCertificado;
        private System.Windows.Forms.TextBox txtSenhaCertificado;
        private Bunifu.Framework.UI.BunifuFlatButton fblNovo;
        private Bunifu.Framework.UI.BunifuFlatButton fblSalvar;
        private Bunifu.Framework.UI.BunifuFlatButton fblExcluir;
    }
}
