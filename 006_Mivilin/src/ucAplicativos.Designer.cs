namespace Mivilin
{
    partial class ucAplicativos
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
            this.lblAplicativos = new System.Windows.Forms.Label();
            this.lstAplicativos = new System.Windows.Forms.ListBox();
            this.lblSerial = new System.Windows.Forms.Label();
            this.txtSerial = new System.Windows.Forms.TextBox();
            this.lblDescricao = new System.Windows.Forms.Label();
            this.txtDescricao = new System.Windows.Forms.TextBox();
            this.lblVersao = new System.Windows.Forms.Label();
            this.txtVersao = new System.Windows.Forms.TextBox();
            this.lblLocalSistema = new System.Windows.Forms.Label();
            this.txtLocalSistema = new System.Windows.Forms.TextBox();
            this.lblServidorSQL = new System.Windows.Forms.Label();
            this.cmbServidorSQL = new System.Windows.Forms.ComboBox();
            this.lblBancoDados = new System.Windows.Forms.Label();
            this.txtBancoDados = new System.Windows.Forms.TextBox();
            this.lblBancoAuditoria = new System.Windows.Forms.Label();
            this.txtBancoAuditoria = new System.Windows.Forms.TextBox();
            this.lblHorasBackup = new System.Windows.Forms.Label();
            this.txtHorasBackup = new System.Windows.Forms.TextBox();
            this.lblUrlWebService = new System.Windows.Forms.Label();
            this.txtUrlWebService = new System.Windows.Forms.TextBox();
            this.fblNovo = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblSalvar = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblExcluir = new Bunifu.Framework.UI.BunifuFlatButton();
            this.SuspendLayout();
            // 
            // lblAplicativos
            // 
            this.lblAplicativos.AutoSize = true;
            this.lblAplicativos.Text = "Aplicativos";
            this.lblAplicativos.Location = new System.Drawing.Point(20, 15);
            this.lblAplicativos.Name = "lblAplicativos";
            this.lblAplicativos.TabIndex = 0;
            // 
            // lstAplicativos
            // 
            this.lstAplicativos.SelectedIndexChanged += new System.EventHandler(this.lstAplicativos_SelectedIndexChanged);
            this.lstAplicativos.Location = new System.Drawing.Point(20, 40);
            this.lstAplicativos.Name = "lstAplicativos";
            this.lstAplicativos.Size = new System.Drawing.Size(300, 380);
            this.lstAplicativos.TabIndex = 1;
            // 
            // lblSerial
            // 
            this.lblSerial.AutoSize = true;
            this.lblSerial.Text = "Serial";
            this.lblSerial.Location = new System.Drawing.Point(350, 40);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.TabIndex = 2;
            // 
            // txtSerial
            // 
            this.txtSerial.Location = new System.Drawing.Point(350, 58);
            this.txtSerial.Name = "txtSerial";
            this.txtSerial.Size = new System.Drawing.Size(420, 22);
            this.txtSerial.TabIndex = 3;
            // 
            // lblDescricao
            // 
            this.lblDescricao.AutoSize = true;
            this.lblDescricao.Text = "Descrição";
            this.lblDescricao.Location = new System.Drawing.Point(350, 88);
            this.lblDescricao.Name = "lblDescricao";
            this.lblDescricao.TabIndex = 4;
            // 
            // txtDescricao
            // 
            this.txtDescricao.Location = new System.Drawing.Point(350, 106);
            this.txtDescricao.Name = "txtDescricao";
            this.txtDescricao.Size = new System.Drawing.Size(420, 22);
            this.txtDescricao.TabIndex = 5;
            // 
            // lblVersao
            // 
            this.lblVersao.AutoSize = true;
            this.lblVersao.Text = "Versão";
            this.lblVersao.Location = new System.Drawing.Point(350, 136);
            this.lblVersao.Name = "lblVersao";
            this.lblVersao.TabIndex = 6;
            // 
            // txtVersao
            // 
            this.txtVersao.Location = new System.Drawing.Point(350, 154);
            this.txtVersao.Name = "txtVersao";
            this.txtVersao.Size = new System.Drawing.Size(420, 22);
            this.txtVersao.TabIndex = 7;
            // 
            // lblLocalSistema
            // 
            this.lblLocalSistema.AutoSize = true;
            this.lblLocalSistema.Text = "Local do sistema";
            this.lblLocalSistema.Location = new System.Drawing.Point(350, 184);
            this.lblLocalSistema.Name = "lblLocalSistema";
            this.lblLocalSistema.TabIndex = 8;
            // 
            // txtLocalSistema
            // 
            this.txtLocalSistema.Location = new System.Drawing.Point(350, 202);
            this.txtLocalSistema.Name = "txtLocalSistema";
            this.txtLocalSistema.Size = new System.Drawing.Size(420, 22);
            this.txtLocalSistema.TabIndex = 9;
            // 
            // lblServidorSQL
            // 
            this.lblServidorSQL.AutoSize = true;
            this.lblServidorSQL.Text = "Servidor SQL";
            this.lblServidorSQL.Location = new System.Drawing.Point(350, 232);
            this.lblServidorSQL.Name = "lblServidorSQL";
            this.lblServidorSQL.TabIndex = 10;
            // 
            // cmbServidorSQL
            // 
            this.cmbServidorSQL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbServidorSQL.Location = new System.Drawing.Point(350, 250);
            this.cmbServidorSQL.Name = "cmbServidorSQL";
            this.cmbServidorSQL.Size = new System.Drawing.Size(420, 22);
            this.cmbServidorSQL.TabIndex = 11;
            // 
            // lblBancoDados
            // 
            this.lblBancoDados.AutoSize = true;
            this.lblBancoDados.Text = "Banco de dados";
            this.lblBancoDados.Location = new System.Drawing.Point(350, 280);
            this.lblBancoDados.Name = "lblBancoDados";
            this.lblBancoDados.TabIndex = 12;
            // 
            // txtBancoDados
            // 
            this.txtBancoDados.Location = new System.Drawing.Point(350, 298);
            this.txtBancoDados.Name = "txtBancoDados";
            this.txtBancoDados.Size = new System.Drawing.Size(420, 22);
            this.txtBancoDados.TabIndex = 13;
            // 
            // lblBancoAuditoria
            // 
            this.lblBancoAuditoria.AutoSize = true;
            this.lblBancoAuditoria.Text = "Banco de auditoria (ERP)";
            this.lblBancoAuditoria.Location = new System.Drawing.Point(350, 328);
            this.lblBancoAuditoria.Name = "lblBancoAuditoria";
            this.lblBancoAuditoria.TabIndex = 14;
            // 
            // txtBancoAuditoria
            // 
            this.txtBancoAuditoria.Location = new System.Drawing.Point(350, 346);
            this.txtBancoAuditoria.Name = "txtBancoAuditoria";
            this.txtBancoAuditoria.Size = new System.Drawing.Size(420, 22);
            this.txtBancoAuditoria.TabIndex = 15;
            // 
            // lblHorasBackup
            // 
            this.lblHorasBackup.AutoSize = true;
            this.lblHorasBackup.Text = "Horas de backup (HH:mm|HH:mm)";
            this.lblHorasBackup.Location = new System.Drawing.Point(350, 376);
            this.lblHorasBackup.Name = "lblHorasBackup";
            this.lblHorasBackup.TabIndex = 16;
            // 
            // txtHorasBackup
            // 
            this.txtHorasBackup.Location = new System.Drawing.Point(350, 394);
            this.txtHorasBackup.Name = "txtHorasBackup";
            this.txtHorasBackup.Size = new System.Drawing.Size(420, 22);
            this.txtHorasBackup.TabIndex = 17;
            // 
            // lblUrlWebService
            // 
            this.lblUrlWebService.AutoSize = true;
            this.lblUrlWebService.Text = "URL do WebService de atualização";
            this.lblUrlWebService.Location = new System.Drawing.Point(350, 424);
            this.lblUrlWebService.Name = "lblUrlWebService";
            this.lblUrlWebService.TabIndex = 18;
            // 
            // txtUrlWebService
            // 
            this.txtUrlWebService.Location = new System.Drawing.Point(350, 442);
            this.txtUrlWebService.Name = "txtUrlWebService";
            this.txtUrlWebService.Size = new System.Drawing.Size(420, 22);
            this.txtUrlWebService.TabIndex = 19;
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
            this.fblNovo.Location = new System.Drawing.Point(350, 482);
            this.fblNovo.Name = "fblNovo";
            this.fblNovo.Size = new System.Drawing.Size(130, 35);
            this.fblNovo.TabIndex = 20;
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
            this.fblSalvar.Location = new System.Drawing.Point(495, 482);
            this.fblSalvar.Name = "fblSalvar";
            this.fblSalvar.Size = new System.Drawing.Size(130, 35);
            this.fblSalvar.TabIndex = 21;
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
            this.fblExcluir.Location = new System.Drawing.Point(640, 482);
            this.fblExcluir.Name = "fblExcluir";
            this.fblExcluir.Size = new System.Drawing.Size(130, 35);
            this.fblExcluir.TabIndex = 22;
            // 
            // ucAplicativos
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fblExcluir);
            this.Controls.Add(this.fblSalvar);
            this.Controls.Add(this.fblNovo);
            this.Controls.Add(this.txtUrlWebService);
            this.Controls.Add(this.lblUrlWebService);
            this.Controls.Add(this.txtHorasBackup);
            this.Controls.Add(this.lblHorasBackup);
            this.Controls.Add(this.txtBancoAuditoria);
            this.Controls.Add(this.lblBancoAuditoria);
            this.Controls.Add(this.txtBancoDados);
            this.Controls.Add(this.lblBancoDados);
            this.Controls.Add(this.cmbServidorSQL);
            this.Controls.Add(this.lblServidorSQL);
            this.Controls.Add(this.txtLocalSistema);
            this.Controls.Add(this.lblLocalSistema);
            this.Controls.Add(this.txtVersao);
            this.Controls.Add(this.lblVersao);
            this.Controls.Add(this.txtDescricao);
            this.Controls.Add(this.lblDescricao);
            this.Controls.Add(this.txtSerial);
            this.Controls.Add(this.lblSerial);
            this.Controls.Add(this.lstAplicativos);
            this.Controls.Add(this.lblAplicativos);
            this.Font = new System.Drawing.Font("Century Gothic", 8.25F);
            this.Name = "ucAplicativos";
            this.Size = new System.Drawing.Size(800, 542);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblAplicativos;
        private System.Windows.Forms.ListBox lstAplicativos;
        private System.Windows.Forms.Label lblSerial;
        private System.Windows.Forms.TextBox txtSerial;
        private System.Windows.Forms.Label lblDescricao;
        private System.Windows.Forms.TextBox txtDescricao;
        private System.Windows.Forms.Label lblVersao;
        private System.Windows.Forms.TextBox txtVersao;
        private System.Windows.Forms.Label lblLocalSistema;
        private System.Windows.Forms.TextBox txtLocalSistema;
        private System.Windows.Forms.Label lblServidorSQL;
        private System.Windows.Forms.ComboBox cmbServidorSQL;
        private System.Windows.Forms.Label lblBancoDados;
        private System.Windows.Forms.TextBox txtBancoDados;
        private System.Windows.Forms.Label lblBancoAuditoria;
        private System.Windows.Forms.TextBox txtBancoAuditoria;
        private System.Windows.Forms.Label lblHorasBackup;
        private System.Windows.Forms.TextBox txtHorasBackup;
        private System.Windows.Forms.Label lblUrlWebService;
        private System.Windows.Forms.TextBox txtUrlWebService;
        private Bunifu.Framework.UI.BunifuFlatButton fblNovo;
        private Bunifu.Framework.UI.BunifuFlatButton fblSalvar;
        private Bunifu.Framework.UI.BunifuFlatButton fblExcluir;
    }
}
