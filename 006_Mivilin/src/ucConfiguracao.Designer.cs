namespace Mivilin
{
    partial class ucConfiguracao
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
            this.lblNumeroBackup = new System.Windows.Forms.Label();
            this.nudNumeroBackup = new System.Windows.Forms.NumericUpDown();
            this.lblHorasManutencao = new System.Windows.Forms.Label();
            this.txtHorasManutencao = new System.Windows.Forms.TextBox();
            this.chkGeraVersaoTFS = new System.Windows.Forms.CheckBox();
            this.chkMonitoraBackupServidorFTP = new System.Windows.Forms.CheckBox();
            this.fblSalvarConfiguracao = new Bunifu.Framework.UI.BunifuFlatButton();
            this.lblServidores = new System.Windows.Forms.Label();
            this.lstServidores = new System.Windows.Forms.ListBox();
            this.lblLocalBackup = new System.Windows.Forms.Label();
            this.txtLocalBackup = new System.Windows.Forms.TextBox();
            this.lblServidorSQL = new System.Windows.Forms.Label();
            this.txtServidorSQL = new System.Windows.Forms.TextBox();
            this.lblUsuarioSQL = new System.Windows.Forms.Label();
            this.txtUsuarioSQL = new System.Windows.Forms.TextBox();
            this.lblSenhaSQL = new System.Windows.Forms.Label();
            this.txtSenhaSQL = new System.Windows.Forms.TextBox();
            this.fblNovoServidor = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblSalvarServidor = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblExcluirServidor = new Bunifu.Framework.UI.BunifuFlatButton();
            this.SuspendLayout();
            // 
            // lblNumeroBackup
            // 
            this.lblNumeroBackup.AutoSize = true;
            this.lblNumeroBackup.Text = "Número de backups a manter";
            this.lblNumeroBackup.Location = new System.Drawing.Point(20, 15);
            this.lblNumeroBackup.Name = "lblNumeroBackup";
            this.lblNumeroBackup.TabIndex = 0;
            // 
            // nudNumeroBackup
            // 
            this.nudNumeroBackup.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            this.nudNumeroBackup.Location = new System.Drawing.Point(20, 33);
            this.nudNumeroBackup.Name = "nudNumeroBackup";
            this.nudNumeroBackup.Size = new System.Drawing.Size(120, 22);
            this.nudNumeroBackup.TabIndex = 1;
            // 
            // lblHorasManutencao
            // 
            this.lblHorasManutencao.AutoSize = true;
            this.lblHorasManutencao.Text = "Horas da manutenção de índices (HH:mm|HH:mm)";
            this.lblHorasManutencao.Location = new System.Drawing.Point(20, 65);
            this.lblHorasManutencao.Name = "lblHorasManutencao";
            this.lblHorasManutencao.TabIndex = 2;
            // 
            // txtHorasManutencao
            // 
            this.txtHorasManutencao.Location = new System.Drawing.Point(20, 83);
            this.txtHorasManutencao.Name = "txtHorasManutencao";
            this.txtHorasManutencao.Size = new System.Drawing.Size(300, 22);
            this.txtHorasManutencao.TabIndex = 3;
            // 
            // chkGeraVersaoTFS
            // 
            this.chkGeraVersaoTFS.AutoSize = true;
            this.chkGeraVersaoTFS.Text = "Gerar versões do DevOps";
            this.chkGeraVersaoTFS.Location = new System.Drawing.Point(20, 115);
            this.chkGeraVersaoTFS.Name = "chkGeraVersaoTFS";
            this.chkGeraVersaoTFS.TabIndex = 4;
            // 
            // chkMonitoraBackupServidorFTP
            // 
            this.chkMonitoraBackupServidorFTP.AutoSize = true;
            this.chkMonitoraBackupServidorFTP.Text = "Monitorar a fila de backups dos clientes";
            this.chkMonitoraBackupServidorFTP.Location = new System.Drawing.Point(20, 140);
            this.chkMonitoraBackupServidorFTP.Name = "chkMonitoraBackupServidorFTP";
            this.chkMonitoraBackupServidorFTP.TabIndex = 5;
            // 
            // fblSalvarConfiguracao
            // 
            this.fblSalvarConfiguracao.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblSalvarConfiguracao.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblSalvarConfiguracao.ButtonText = "Salvar Configuração";
            this.fblSalvarConfiguracao.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblSalvarConfiguracao.DisabledColor = System.Drawing.Color.Gray;
            this.fblSalvarConfiguracao.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblSalvarConfiguracao.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblSalvarConfiguracao.OnHoverTextColor = System.Drawing.Color.White;
            this.fblSalvarConfiguracao.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblSalvarConfiguracao.Textcolor = System.Drawing.Color.White;
            this.fblSalvarConfiguracao.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblSalvarConfiguracao.Click += new System.EventHandler(this.fblSalvarConfiguracao_Click);
            this.fblSalvarConfiguracao.Location = new System.Drawing.Point(20, 170);
            this.fblSalvarConfiguracao.Name = "fblSalvarConfiguracao";
            this.fblSalvarConfiguracao.Size = new System.Drawing.Size(200, 35);
            this.fblSalvarConfiguracao.TabIndex = 6;
            // 
            // lblServidores
            // 
            this.lblServidores.AutoSize = true;
            this.lblServidores.Text = "Servidores SQL";
            this.lblServidores.Location = new System.Drawing.Point(20, 225);
            this.lblServidores.Name = "lblServidores";
            this.lblServidores.TabIndex = 7;
            // 
            // lstServidores
            // 
            this.lstServidores.SelectedIndexChanged += new System.EventHandler(this.lstServidores_SelectedIndexChanged);
            this.lstServidores.Location = new System.Drawing.Point(20, 250);
            this.lstServidores.Name = "lstServidores";
            this.lstServidores.Size = new System.Drawing.Size(300, 250);
            this.lstServidores.TabIndex = 8;
            // 
            // lblLocalBackup
            // 
            this.lblLocalBackup.AutoSize = true;
            this.lblLocalBackup.Text = "Local de backup";
            this.lblLocalBackup.Location = new System.Drawing.Point(350, 250);
            this.lblLocalBackup.Name = "lblLocalBackup";
            this.lblLocalBackup.TabIndex = 9;
            // 
            // txtLocalBackup
            // 
            this.txtLocalBackup.Location = new System.Drawing.Point(350, 268);
            this.txtLocalBackup.Name = "txtLocalBackup";
            this.txtLocalBackup.Size = new System.Drawing.Size(420, 22);
            this.txtLocalBackup.TabIndex = 10;
            // 
            // lblServidorSQL
            // 
            this.lblServidorSQL.AutoSize = true;
            this.lblServidorSQL.Text = "Servidor SQL";
            this.lblServidorSQL.Location = new System.Drawing.Point(350, 298);
            this.lblServidorSQL.Name = "lblServidorSQL";
            this.lblServidorSQL.TabIndex = 11;
            // 
            // txtServidorSQL
            // 
            this.txtServidorSQL.Location = new System.Drawing.Point(350, 316);
            this.txtServidorSQL.Name = "txtServidorSQL";
            this.txtServidorSQL.Size = new System.Drawing.Size(420, 22);
            this.txtServidorSQL.TabIndex = 12;
            // 
            // lblUsuarioSQL
            // 
            this.lblUsuarioSQL.AutoSize = true;
            this.lblUsuarioSQL.Text = "Usuário";
            this.lblUsuarioSQL.Location = new System.Drawing.Point(350, 346);
            this.lblUsuarioSQL.Name = "lblUsuarioSQL";
            this.lblUsuarioSQL.TabIndex = 13;
            // 
            // txtUsuarioSQL
            // 
            this.txtUsuarioSQL.Location = new System.Drawing.Point(350, 364);
            this.txtUsuarioSQL.Name = "txtUsuarioSQL";
            this.txtUsuarioSQL.Size = new System.Drawing.Size(420, 22);
            this.txtUsuarioSQL.TabIndex = 14;
            // 
            // lblSenhaSQL
            // 
            this.lblSenhaSQL.AutoSize = true;
            this.lblSenhaSQL.Text = "Senha";
            this.lblSenhaSQL.Location = new System.Drawing.Point(350, 394);
            this.lblSenhaSQL.Name = "lblSenhaSQL";
            this.lblSenhaSQL.TabIndex = 15;
            // 
            // txtSenhaSQL
            // 
            this.txtSenhaSQL.UseSystemPasswordChar = true;
            this.txtSenhaSQL.Location = new System.Drawing.Point(350, 412);
            this.txtSenhaSQL.Name = "txtSenhaSQL";
            this.txtSenhaSQL.Size = new System.Drawing.Size(420, 22);
            this.txtSenhaSQL.TabIndex = 16;
            // 
            // fblNovoServidor
            // 
            this.fblNovoServidor.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblNovoServidor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblNovoServidor.ButtonText = "Novo";
            this.fblNovoServidor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblNovoServidor.DisabledColor = System.Drawing.Color.Gray;
            this.fblNovoServidor.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblNovoServidor.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblNovoServidor.OnHoverTextColor = System.Drawing.Color.White;
            this.fblNovoServidor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblNovoServidor.Textcolor = System.Drawing.Color.White;
            this.fblNovoServidor.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblNovoServidor.Click += new System.EventHandler(this.fblNovoServidor_Click);
            this.fblNovoServidor.Location = new System.Drawing.Point(350, 452);
            this.fblNovoServidor.Name = "fblNovoServidor";
            this.fblNovoServidor.Size = new System.Drawing.Size(130, 35);
            this.fblNovoServidor.TabIndex = 17;
            // 
            // fblSalvarServidor
            // 
            this.fblSalvarServidor.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblSalvarServidor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblSalvarServidor.ButtonText = "Salvar";
            this.fblSalvarServidor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblSalvarServidor.DisabledColor = System.Drawing.Color.Gray;
            this.fblSalvarServidor.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblSalvarServidor.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblSalvarServidor.OnHoverTextColor = System.Drawing.Color.White;
            this.fblSalvarServidor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblSalvarServidor.Textcolor = System.Drawing.Color.White;
            this.fblSalvarServidor.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblSalvarServidor.Click += new System.EventHandler(this.fblSalvarServidor_Click);
            this.fblSalvarServidor.Location = new System.Drawing.Point(495, 452);
            this.fblSalvarServidor.Name = "fblSalvarServidor";
            this.fblSalvarServidor.Size = new System.Drawing.Size(130, 35);
            this.fblSalvarServidor.TabIndex = 18;
            // 
            // fblExcluirServidor
            // 
            this.fblExcluirServidor.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblExcluirServidor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblExcluirServidor.ButtonText = "Excluir";
            this.fblExcluirServidor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblExcluirServidor.DisabledColor = System.Drawing.Color.Gray;
            this.fblExcluirServidor.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblExcluirServidor.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblExcluirServidor.OnHoverTextColor = System.Drawing.Color.White;
            this.fblExcluirServidor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblExcluirServidor.Textcolor = System.Drawing.Color.White;
            this.fblExcluirServidor.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblExcluirServidor.Click += new System.EventHandler(this.fblExcluirServidor_Click);
            this.fblExcluirServidor.Location = new System.Drawing.Point(640, 452);
            this.fblExcluirServidor.Name = "fblExcluirServidor";
            this.fblExcluirServidor.Size = new System.Drawing.Size(130, 35);
            this.fblExcluirServidor.TabIndex = 19;
            // 
            // ucConfiguracao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fblExcluirServidor);
            this.Controls.Add(this.fblSalvarServidor);
            this.Controls.Add(this.fblNovoServidor);
            this.Controls.Add(this.txtSenhaSQL);
            this.Controls.Add(this.lblSenhaSQL);
            this.Controls.Add(this.txtUsuarioSQL);
            this.Controls.Add(this.lblUsuarioSQL);
            this.Controls.Add(this.txtServidorSQL);
            this.Controls.Add(this.lblServidorSQL);
            this.Controls.Add(this.txtLocalBackup);
            this.Controls.Add(this.lblLocalBackup);
            this.Controls.Add(this.lstServidores);
            this.Controls.Add(this.lblServidores);
            this.Controls.Add(this.fblSalvarConfiguracao);
            this.Controls.Add(this.chkMonitoraBackupServidorFTP);
            this.Controls.Add(this.chkGeraVersaoTFS);
            this.Controls.Add(this.txtHorasManutencao);
            this.Controls.Add(this.lblHorasManutencao);
            this.Controls.Add(this.nudNumeroBackup);
            this.Controls.Add(this.lblNumeroBackup);
            this.Font = new System.Drawing.Font("Century Gothic", 8.25F);
            this.Name = "ucConfiguracao";
            this.Size = new System.Drawing.Size(800, 512);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblNumeroBackup;
        private System.Windows.Forms.NumericUpDown nudNumeroBackup;
        private System.Windows.Forms.Label lblHorasManutencao;
        private System.Windows.Forms.TextBox txtHorasManutencao;
        private System.Windows.Forms.CheckBox chkGeraVersaoTFS;
        private System.Windows.Forms.CheckBox chkMonitoraBackupServidorFTP;
        private Bunifu.Framework.UI.BunifuFlatButton fblSalvarConfiguracao;
        private System.Windows.Forms.Label lblServidores;
        private System.Windows.Forms.ListBox lstServidores;
        private System.Windows.Forms.Label lblLocalBackup;
        private System.Windows.Forms.TextBox txtLocalBackup;
        private System.Windows.Forms.Label lblServidorSQL;
        private System.Windows.Forms.TextBox txtServidorSQL;
        private System.Windows.Forms.Label lblUsuarioSQL;
        private System.Windows.Forms.TextBox txtUsuarioSQL;
        private System.Windows.Forms.Label lblSenhaSQL;
        private System.Windows.Forms.TextBox txtSenhaSQL;
        private Bunifu.Framework.UI.BunifuFlatButton fblNovoServidor;
        private Bunifu.Framework.UI.BunifuFlatButton fblSalvarServidor;
        private Bunifu.Framework.UI.BunifuFlatButton fblExcluirServidor;
    }
}
