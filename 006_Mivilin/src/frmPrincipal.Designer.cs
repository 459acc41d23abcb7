namespace Mivilin
{
    partial class frmPrincipal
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
            this.pnlMenu = new System.Windows.Forms.Panel();
            this.lblTitulo = new System.Windows.Forms.Label();
            this.fblPrincipal = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblManutencao = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblLogs = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblAplicativos = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblConfiguracao = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblServidorLiberacaoRemota = new Bunifu.Framework.UI.BunifuFlatButton();
            this.pnlStatus = new System.Windows.Forms.Panel();
            this.lblMensagem = new System.Windows.Forms.Label();
            this.picStatusBackup = new System.Windows.Forms.PictureBox();
            this.lblStatusBackup = new System.Windows.Forms.Label();
            this.picStatusTarefas = new System.Windows.Forms.PictureBox();
            this.lblStatusTarefas = new System.Windows.Forms.Label();
            this.picStatusFireAndForget = new System.Windows.Forms.PictureBox();
            this.lblStatusFireAndForget = new System.Windows.Forms.Label();
            this.pnlConteudo = new System.Windows.Forms.Panel();
            this.pnlMenu.SuspendLayout();
            this.pnlStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMenu
            // 
            this.pnlMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.pnlMenu.Controls.Add(this.fblServidorLiberacaoRemota);
            this.pnlMenu.Controls.Add(this.fblConfiguracao);
            this.pnlMenu.Controls.Add(this.fblAplicativos);
            this.pnlMenu.Controls.Add(this.fblLogs);
            this.pnlMenu.Controls.Add(this.fblManutencao);
            this.pnlMenu.Controls.Add(this.fblPrincipal);
            this.pnlMenu.Controls.Add(this.lblTitulo);
            this.pnlMenu.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlMenu.Name = "pnlMenu";
            this.pnlMenu.Size = new System.Drawing.Size(220, 930);
            this.pnlMenu.TabIndex = 0;
            // 
            // lblTitulo
            // 
            this.lblTitulo.Font = new System.Drawing.Font("Century Gothic", 20F, System.Drawing.FontStyle.Bold);
            this.lblTitulo.ForeColor = System.Drawing.Color.White;
            this.lblTitulo.Location = new System.Drawing.Point(0, 20);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new System.Drawing.Size(220, 50);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Mivilin";
            this.lblTitulo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitulo.DoubleClick += new System.EventHandler(this.lblTitulo_DoubleClick);
            // 
            // fblPrincipal
            // 
            this.fblPrincipal.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblPrincipal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblPrincipal.ButtonText = "Principal";
            this.fblPrincipal.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblPrincipal.DisabledColor = System.Drawing.Color.Gray;
            this.fblPrincipal.IsTab = true;
            this.fblPrincipal.Location = new System.Drawing.Point(0, 100);
            this.fblPrincipal.Name = "fblPrincipal";
            this.fblPrincipal.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblPrincipal.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblPrincipal.OnHoverTextColor = System.Drawing.Color.White;
            this.fblPrincipal.Size = new System.Drawing.Size(220, 45);
            this.fblPrincipal.TabIndex = 1;
            this.fblPrincipal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblPrincipal.Textcolor = System.Drawing.Color.White;
            this.fblPrincipal.TextFont = new System.Drawing.Font("Century Gothic", 10F);
            this.fblPrincipal.Click += new System.EventHandler(this.fblPrincipal_Click);
            // 
            // fblManutencao
            // 
            this.fblManutencao.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblManutencao.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblManutencao.ButtonText = "Manutenção";
            this.fblManutencao.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblManutencao.DisabledColor = System.Drawing.Color.Gray;
            this.fblManutencao.IsTab = true;
            this.fblManutencao.Location = new System.Drawing.Point(0, 150);
            this.fblManutencao.Name = "fblManutencao";
            this.fblManutencao.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblManutencao.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblManutencao.OnHoverTextColor = System.Drawing.Color.White;
            this.fblManutencao.Size = new System.Drawing.Size(220, 45);
            this.fblManutencao.TabIndex = 2;
            this.fblManutencao.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblManutencao.Textcolor = System.Drawing.Color.White;
            this.fblManutencao.TextFont = new System.Drawing.Font("Century Gothic", 10F);
            this.fblManutencao.Click += new System.EventHandler(this.fblManutencao_Click);
            // 
            // fblLogs
            // 
            this.fblLogs.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblLogs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblLogs.ButtonText = "Logs";
            this.fblLogs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblLogs.DisabledColor = System.Drawing.Color.Gray;
            this.fblLogs.IsTab = true;
            this.fblLogs.Location = new System.Drawing.Point(0, 200);
            this.fblLogs.Name = "fblLogs";
            this.fblLogs.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblLogs.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblLogs.OnHoverTextColor = System.Drawing.Color.White;
            this.fblLogs.Size = new System.Drawing.Size(220, 45);
            this.fblLogs.TabIndex = 3;
            this.fblLogs.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblLogs.Textcolor = System.Drawing.Color.White;
            this.fblLogs.TextFont = new System.Drawing.Font("Century Gothic", 10F);
            this.fblLogs.Click += new System.EventHandler(this.fblLogs_Click);
            // 
            // fblAplicativos
            // 
            this.fblAplicativos.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAplicativos.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAplicativos.ButtonText = "Aplicativos";
            this.fblAplicativos.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblAplicativos.DisabledColor = System.Drawing.Color.Gray;
            this.fblAplicativos.IsTab = true;
            this.fblAplicativos.Location = new System.Drawing.Point(0, 250);
            this.fblAplicativos.Name = "fblAplicativos";
            this.fblAplicativos.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAplicativos.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAplicativos.OnHoverTextColor = System.Drawing.Color.White;
            this.fblAplicativos.Size = new System.Drawing.Size(220, 45);
            this.fblAplicativos.TabIndex = 4;
            this.fblAplicativos.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblAplicativos.Textcolor = System.Drawing.Color.White;
            this.fblAplicativos.TextFont = new System.Drawing.Font("Century Gothic", 10F);
            this.fblAplicativos.Click += new System.EventHandler(this.fblAplicativos_Click);
            // 
            // fblConfiguracao
            // 
            this.fblConfiguracao.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblConfiguracao.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblConfiguracao.ButtonText = "Configuração";
            this.fblConfiguracao.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblConfiguracao.DisabledColor = System.Drawing.Color.Gray;
            this.fblConfiguracao.IsTab = true;
            this.fblConfiguracao.Location = new System.Drawing.Point(0, 300);
            this.fblConfiguracao.Name = "fblConfiguracao";
            this.fblConfiguracao.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblConfiguracao.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblConfiguracao.OnHoverTextColor = System.Drawing.Color.White;
            this.fblConfiguracao.Size = new System.Drawing.Size(220, 45);
            this.fblConfiguracao.TabIndex = 5;
            this.fblConfiguracao.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblConfiguracao.Textcolor = System.Drawing.Color.White;
            this.fblConfiguracao.TextFont = new System.Drawing.Font("Century Gothic", 10F);
            this.fblConfiguracao.Click += new System.EventHandler(this.fblConfiguracao_Click);
            // 
            // fblServidorLiberacaoRemota
            // 
            this.fblServidorLiberacaoRemota.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblServidorLiberacaoRemota.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblServidorLiberacaoRemota.ButtonText = "Servidor Senha Remota";
            this.fblServidorLiberacaoRemota.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblServidorLiberacaoRemota.DisabledColor = System.Drawing.Color.Gray;
            this.fblServidorLiberacaoRemota.IsTab = true;
            this.fblServidorLiberacaoRemota.Location = new System.Drawing.Point(0, 350);
            this.fblServidorLiberacaoRemota.Name = "fblServidorLiberacaoRemota";
            this.fblServidorLiberacaoRemota.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblServidorLiberacaoRemota.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblServidorLiberacaoRemota.OnHoverTextColor = System.Drawing.Color.White;
            this.fblServidorLiberacaoRemota.Size = new System.Drawing.Size(220, 45);
            this.fblServidorLiberacaoRemota.TabIndex = 6;
            this.fblServidorLiberacaoRemota.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblServidorLiberacaoRemota.Textcolor = System.Drawing.Color.White;
            this.fblServidorLiberacaoRemota.TextFont = new System.Drawing.Font("Century Gothic", 10F);
            this.fblServidorLiberacaoRemota.Click += new System.EventHandler(this.fblServidorLiberacaoRemota_Click);
            // 
            // pnlStatus
            // 
            this.pnlStatus.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pnlStatus.Controls.Add(this.lblMensagem);
            this.pnlStatus.Controls.Add(this.picStatusBackup);
            this.pnlStatus.Controls.Add(this.lblStatusBackup);
            this.pnlStatus.Controls.Add(this.picStatusTarefas);
            this.pnlStatus.Controls.Add(this.lblStatusTarefas);
            this.pnlStatus.Controls.Add(this.picStatusFireAndForget);
            this.pnlStatus.Controls.Add(this.lblStatusFireAndForget);
            this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlStatus.Name = "pnlStatus";
            this.pnlStatus.Size = new System.Drawing.Size(1240, 60);
            this.pnlStatus.TabIndex = 1;
            // 
            // lblMensagem
            // 
            this.lblMensagem.Font = new System.Drawing.Font("Century Gothic", 9F);
            this.lblMensagem.Location = new System.Drawing.Point(10, 34);
            this.lblMensagem.Name = "lblMensagem";
            this.lblMensagem.Size = new System.Drawing.Size(1220, 20);
            this.lblMensagem.TabIndex = 0;
            // 
            // picStatusBackup
            // 
            this.picStatusBackup.Image = global::Mivilin.Properties.Resources.icoOffLine;
            this.picStatusBackup.Location = new System.Drawing.Point(10, 8);
            this.picStatusBackup.Name = "picStatusBackup";
            this.picStatusBackup.Size = new System.Drawing.Size(16, 16);
            this.picStatusBackup.TabIndex = 1;
            this.picStatusBackup.TabStop = false;
            // 
            // lblStatusBackup
            // 
            this.lblStatusBackup.Font = new System.Drawing.Font("Century Gothic", 9F);
            this.lblStatusBackup.ForeColor = System.Drawing.Color.DimGray;
            this.lblStatusBackup.Location = new System.Drawing.Point(30, 8);
            this.lblStatusBackup.Name = "lblStatusBackup";
            this.lblStatusBackup.Size = new System.Drawing.Size(380, 20);
            this.lblStatusBackup.TabIndex = 2;
            this.lblStatusBackup.Text = "Backup: aguardando";
            // 
            // picStatusTarefas
            // 
            this.picStatusTarefas.Image = global::Mivilin.Properties.Resources.icoOffLine;
            this.picStatusTarefas.Location = new System.Drawing.Point(420, 8);
            this.picStatusTarefas.Name = "picStatusTarefas";
            this.picStatusTarefas.Size = new System.Drawing.Size(16, 16);
            this.picStatusTarefas.TabIndex = 3;
            this.picStatusTarefas.TabStop = false;
            // 
            // lblStatusTarefas
            // 
            this.lblStatusTarefas.Font = new System.Drawing.Font("Century Gothic", 9F);
            this.lblStatusTarefas.ForeColor = System.Drawing.Color.DimGray;
            this.lblStatusTarefas.Location = new System.Drawing.Point(440, 8);
            this.lblStatusTarefas.Name = "lblStatusTarefas";
            this.lblStatusTarefas.Size = new System.Drawing.Size(380, 20);
            this.lblStatusTarefas.TabIndex = 4;
            this.lblStatusTarefas.Text = "Tarefas: aguardando";
            // 
            // picStatusFireAndForget
            // 
            this.picStatusFireAndForget.Image = global::Mivilin.Properties.Resources.icoOffLine;
            this.picStatusFireAndForget.Location = new System.Drawing.Point(830, 8);
            this.picStatusFireAndForget.Name = "picStatusFireAndForget";
            this.picStatusFireAndForget.Size = new System.Drawing.Size(16, 16);
            this.picStatusFireAndForget.TabIndex = 5;
            this.picStatusFireAndForget.TabStop = false;
            // 
            // lblStatusFireAndForget
            // 
            this.lblStatusFireAndForget.Font = new System.Drawing.Font("Century Gothic", 9F);
            this.lblStatusFireAndForget.ForeColor = System.Drawing.Color.DimGray;
            this.lblStatusFireAndForget.Location = new System.Drawing.Point(850, 8);
            this.lblStatusFireAndForget.Name = "lblStatusFireAndForget";
            this.lblStatusFireAndForget.Size = new System.Drawing.Size(380, 20);
            this.lblStatusFireAndForget.TabIndex = 6;
            this.lblStatusFireAndForget.Text = "FireAndForget: aguardando";
            // 
            // pnlConteudo
            // 
            this.pnlConteudo.AutoScroll = true;
            this.pnlConteudo.BackColor = System.Drawing.Color.White;
            this.pnlConteudo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlConteudo.Name = "pnlConteudo";
            this.pnlConteudo.TabIndex = 2;
            // 
            // frmPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1460, 930);
            this.Controls.Add(this.pnlConteudo);
            this.Controls.Add(this.pnlStatus);
            this.Controls.Add(this.pnlMenu);
            this.Icon = global::Mivilin.Properties.Resources.icone;
            this.Name = "frmPrincipal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mivilin";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmPrincipal_FormClosed);
            this.Shown += new System.EventHandler(this.frmPrincipal_Shown);
            this.pnlMenu.ResumeLayout(false);
            this.pnlStatus.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlMenu;
        private System.Windows.Forms.Label lblTitulo;
        private Bunifu.Framework.UI.BunifuFlatButton fblPrincipal;
        private Bunifu.Framework.UI.BunifuFlatButton fblManutencao;
        private Bunifu.Framework.UI.BunifuFlatButton fblLogs;
        private Bunifu.Framework.UI.BunifuFlatButton fblAplicativos;
        private Bunifu.Framework.UI.BunifuFlatButton fblConfiguracao;
        private Bunifu.Framework.UI.BunifuFlatButton fblServidorLiberacaoRemota;
        private System.Windows.Forms.Panel pnlStatus;
        private System.Windows.Forms.Label lblMensagem;
        private System.Windows.Forms.PictureBox picStatusBackup;
        private System.Windows.Forms.Label lblStatusBackup;
        private System.Windows.Forms.PictureBox picStatusTarefas;
        private System.Windows.Forms.Label lblStatusTarefas;
        private System.Windows.Forms.PictureBox picStatusFireAndForget;
        private System.Windows.Forms.Label lblStatusFireAndForget;
        private System.Windows.Forms.Panel pnlConteudo;
    }
}
