namespace Mivilin
{
    partial class ucPrincipal
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblDataBackupDB = new System.Windows.Forms.Label();
            this.Label14 = new System.Windows.Forms.Label();
            this.lblDataBackupDescricao = new System.Windows.Forms.Label();
            this.cmbAplicativo = new System.Windows.Forms.ComboBox();
            this.lblDataAtualizacao = new System.Windows.Forms.Label();
            this.lblVersaoAtual = new System.Windows.Forms.Label();
            this.lblVersaoAtualDescricao = new System.Windows.Forms.Label();
            this.lblDataAtualizacaoDescricao = new System.Windows.Forms.Label();
            this.fblAtualizarAplicacao = new Bunifu.Framework.UI.BunifuFlatButton();
            this.chkEnviarBackupSuporte = new System.Windows.Forms.CheckBox();
            this.fblIniciarBackupBanco = new Bunifu.Framework.UI.BunifuFlatButton();
            this.fblAtualizarBanco = new Bunifu.Framework.UI.BunifuFlatButton();
            this.lblAjudaAtualizarAplicao = new System.Windows.Forms.Label();
            this.lblAjudaAtualizarBanco = new System.Windows.Forms.Label();
            this.fblAtualizarAplicacaoArquivo = new Bunifu.Framework.UI.BunifuFlatButton();
            this.lblAjudaAtualizarAplicaoArquivo = new System.Windows.Forms.Label();
            this.fblTestarConexaoFTP = new Bunifu.Framework.UI.BunifuFlatButton();
            this.lblDataManutencaoDescricao = new System.Windows.Forms.Label();
            this.lblDataManutencao = new System.Windows.Forms.Label();
            this.lblAjudaAtualizarServidorSenhaRemota = new System.Windows.Forms.Label();
            this.fblAtualizarServidorSenhaRemota = new Bunifu.Framework.UI.BunifuFlatButton();
            this.SuspendLayout();
            // 
            // lblDataBackupDB
            // 
            this.lblDataBackupDB.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataBackupDB.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblDataBackupDB.Location = new System.Drawing.Point(345, 224);
            this.lblDataBackupDB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDataBackupDB.Name = "lblDataBackupDB";
            this.lblDataBackupDB.Size = new System.Drawing.Size(549, 36);
            this.lblDataBackupDB.TabIndex = 89;
            this.lblDataBackupDB.Text = "lblDataBackupDB";
            this.lblDataBackupDB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label14
            // 
            this.Label14.AutoSize = true;
            this.Label14.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.Label14.Location = new System.Drawing.Point(24, 26);
            this.Label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Label14.Name = "Label14";
            this.Label14.Size = new System.Drawing.Size(168, 36);
            this.Label14.TabIndex = 82;
            this.Label14.Text = "Aplicativo:";
            // 
            // lblDataBackupDescricao
            // 
            this.lblDataBackupDescricao.AutoSize = true;
            this.lblDataBackupDescricao.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataBackupDescricao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.lblDataBackupDescricao.Location = new System.Drawing.Point(24, 217);
            this.lblDataBackupDescricao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDataBackupDescricao.Name = "lblDataBackupDescricao";
            this.lblDataBackupDescricao.Size = new System.Drawing.Size(211, 36);
            this.lblDataBackupDescricao.TabIndex = 88;
            this.lblDataBackupDescricao.Text = "Data Backup:";
            // 
            // cmbAplicativo
            // 
            this.cmbAplicativo.BackColor = System.Drawing.Color.White;
            this.cmbAplicativo.Font = new System.Drawing.Font("Century Gothic", 16.75F);
            this.cmbAplicativo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.cmbAplicativo.FormattingEnabled = true;
            this.cmbAplicativo.IntegralHeight = false;
            this.cmbAplicativo.Location = new System.Drawing.Point(303, 23);
            this.cmbAplicativo.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbAplicativo.Name = "cmbAplicativo";
            this.cmbAplicativo.Size = new System.Drawing.Size(841, 48);
            this.cmbAplicativo.TabIndex = 83;
            this.cmbAplicativo.SelectedIndexChanged += new System.EventHandler(this.cmbAplicativo_SelectedIndexChanged);
            // 
            // lblDataAtualizacao
            // 
            this.lblDataAtualizacao.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataAtualizacao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblDataAtualizacao.Location = new System.Drawing.Point(345, 159);
            this.lblDataAtualizacao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDataAtualizacao.Name = "lblDataAtualizacao";
            this.lblDataAtualizacao.Size = new System.Drawing.Size(549, 36);
            this.lblDataAtualizacao.TabIndex = 87;
            this.lblDataAtualizacao.Text = "lblDataAtualizacao";
            this.lblDataAtualizacao.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblVersaoAtual
            // 
            this.lblVersaoAtual.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersaoAtual.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblVersaoAtual.Location = new System.Drawing.Point(339, 96);
            this.lblVersaoAtual.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblVersaoAtual.Name = "lblVersaoAtual";
            this.lblVersaoAtual.Size = new System.Drawing.Size(555, 36);
            this.lblVersaoAtual.TabIndex = 86;
            this.lblVersaoAtual.Text = "lblVersaoAtual";
            this.lblVersaoAtual.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblVersaoAtualDescricao
            // 
            this.lblVersaoAtualDescricao.AutoSize = true;
            this.lblVersaoAtualDescricao.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersaoAtualDescricao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.lblVersaoAtualDescricao.Location = new System.Drawing.Point(24, 89);
            this.lblVersaoAtualDescricao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblVersaoAtualDescricao.Name = "lblVersaoAtualDescricao";
            this.lblVersaoAtualDescricao.Size = new System.Drawing.Size(204, 36);
            this.lblVersaoAtualDescricao.TabIndex = 84;
            this.lblVersaoAtualDescricao.Text = "Versão Atual:";
            // 
            // lblDataAtualizacaoDescricao
            // 
            this.lblDataAtualizacaoDescricao.AutoSize = true;
            this.lblDataAtualizacaoDescricao.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataAtualizacaoDescricao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.lblDataAtualizacaoDescricao.Location = new System.Drawing.Point(24, 155);
            this.lblDataAtualizacaoDescricao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDataAtualizacaoDescricao.Name = "lblDataAtualizacaoDescricao";
            this.lblDataAtualizacaoDescricao.Size = new System.Drawing.Size(274, 36);
            this.lblDataAtualizacaoDescricao.TabIndex = 85;
            this.lblDataAtualizacaoDescricao.Text = "Data Atualização:";
            // 
            // fblAtualizarAplicacao
            // 
            this.fblAtualizarAplicacao.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarAplicacao.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarAplicacao.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblAtualizarAplicacao.BorderRadius = 0;
            this.fblAtualizarAplicacao.ButtonText = "Atualizar Aplicação";
            this.fblAtualizarAplicacao.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblAtualizarAplicacao.DisabledColor = System.Drawing.Color.Gray;
            this.fblAtualizarAplicacao.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblAtualizarAplicacao.Iconcolor = System.Drawing.Color.Transparent;
            this.fblAtualizarAplicacao.Iconimage = null;
            this.fblAtualizarAplicacao.Iconimage_right = null;
            this.fblAtualizarAplicacao.Iconimage_right_Selected = null;
            this.fblAtualizarAplicacao.Iconimage_Selected = null;
            this.fblAtualizarAplicacao.IconMarginLeft = 0;
            this.fblAtualizarAplicacao.IconMarginRight = 0;
            this.fblAtualizarAplicacao.IconRightVisible = true;
            this.fblAtualizarAplicacao.IconRightZoom = 0D;
            this.fblAtualizarAplicacao.IconVisible = true;
            this.fblAtualizarAplicacao.IconZoom = 90D;
            this.fblAtualizarAplicacao.IsTab = true;
            this.fblAtualizarAplicacao.Location = new System.Drawing.Point(30, 353);
            this.fblAtualizarAplicacao.Margin = new System.Windows.Forms.Padding(10, 11, 10, 11);
            this.fblAtualizarAplicacao.Name = "fblAtualizarAplicacao";
            this.fblAtualizarAplicacao.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarAplicacao.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarAplicacao.OnHoverTextColor = System.Drawing.Color.White;
            this.fblAtualizarAplicacao.selected = false;
            this.fblAtualizarAplicacao.Size = new System.Drawing.Size(327, 57);
            this.fblAtualizarAplicacao.TabIndex = 135;
            this.fblAtualizarAplicacao.Text = "Atualizar Aplicação";
            this.fblAtualizarAplicacao.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblAtualizarAplicacao.Textcolor = System.Drawing.Color.White;
            this.fblAtualizarAplicacao.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblAtualizarAplicacao.Click += new System.EventHandler(this.fblAtualizarAplicacao_Click);
            // 
            // chkEnviarBackupSuporte
            // 
            this.chkEnviarBackupSuporte.AutoSize = true;
            this.chkEnviarBackupSuporte.Font = new System.Drawing.Font("Corbel", 10F);
            this.chkEnviarBackupSuporte.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.chkEnviarBackupSuporte.Location = new System.Drawing.Point(372, 596);
            this.chkEnviarBackupSuporte.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkEnviarBackupSuporte.Name = "chkEnviarBackupSuporte";
            this.chkEnviarBackupSuporte.Size = new System.Drawing.Size(279, 28);
            this.chkEnviarBackupSuporte.TabIndex = 136;
            this.chkEnviarBackupSuporte.Text = "Enviar backup para o suporte";
            this.chkEnviarBackupSuporte.UseVisualStyleBackColor = true;
            // 
            // fblIniciarBackupBanco
            // 
            this.fblIniciarBackupBanco.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblIniciarBackupBanco.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblIniciarBackupBanco.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblIniciarBackupBanco.BorderRadius = 0;
            this.fblIniciarBackupBanco.ButtonText = "Iniciar Backup do Banco";
            this.fblIniciarBackupBanco.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblIniciarBackupBanco.DisabledColor = System.Drawing.Color.Gray;
            this.fblIniciarBackupBanco.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblIniciarBackupBanco.Iconcolor = System.Drawing.Color.Transparent;
            this.fblIniciarBackupBanco.Iconimage = null;
            this.fblIniciarBackupBanco.Iconimage_right = null;
            this.fblIniciarBackupBanco.Iconimage_right_Selected = null;
            this.fblIniciarBackupBanco.Iconimage_Selected = null;
            this.fblIniciarBackupBanco.IconMarginLeft = 0;
            this.fblIniciarBackupBanco.IconMarginRight = 0;
            this.fblIniciarBackupBanco.IconRightVisible = true;
            this.fblIniciarBackupBanco.IconRightZoom = 0D;
            this.fblIniciarBackupBanco.IconVisible = true;
            this.fblIniciarBackupBanco.IconZoom = 90D;
            this.fblIniciarBackupBanco.IsTab = true;
            this.fblIniciarBackupBanco.Location = new System.Drawing.Point(30, 584);
            this.fblIniciarBackupBanco.Margin = new System.Windows.Forms.Padding(10, 11, 10, 11);
            this.fblIniciarBackupBanco.Name = "fblIniciarBackupBanco";
            this.fblIniciarBackupBanco.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblIniciarBackupBanco.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblIniciarBackupBanco.OnHoverTextColor = System.Drawing.Color.White;
            this.fblIniciarBackupBanco.selected = false;
            this.fblIniciarBackupBanco.Size = new System.Drawing.Size(327, 57);
            this.fblIniciarBackupBanco.TabIndex = 138;
            this.fblIniciarBackupBanco.Text = "Iniciar Backup do Banco";
            this.fblIniciarBackupBanco.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblIniciarBackupBanco.Textcolor = System.Drawing.Color.White;
            this.fblIniciarBackupBanco.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblIniciarBackupBanco.Click += new System.EventHandler(this.fblIniciarBackup_Click);
            // 
            // fblAtualizarBanco
            // 
            this.fblAtualizarBanco.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarBanco.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarBanco.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblAtualizarBanco.BorderRadius = 0;
            this.fblAtualizarBanco.ButtonText = "Atualizar Banco";
            this.fblAtualizarBanco.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblAtualizarBanco.DisabledColor = System.Drawing.Color.Gray;
            this.fblAtualizarBanco.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblAtualizarBanco.Iconcolor = System.Drawing.Color.Transparent;
            this.fblAtualizarBanco.Iconimage = null;
            this.fblAtualizarBanco.Iconimage_right = null;
            this.fblAtualizarBanco.Iconimage_right_Selected = null;
            this.fblAtualizarBanco.Iconimage_Selected = null;
            this.fblAtualizarBanco.IconMarginLeft = 0;
            this.fblAtualizarBanco.IconMarginRight = 0;
            this.fblAtualizarBanco.IconRightVisible = true;
            this.fblAtualizarBanco.IconRightZoom = 0D;
            this.fblAtualizarBanco.IconVisible = true;
            this.fblAtualizarBanco.IconZoom = 90D;
            this.fblAtualizarBanco.IsTab = true;
            this.fblAtualizarBanco.Location = new System.Drawing.Point(30, 507);
            this.fblAtualizarBanco.Margin = new System.Windows.Forms.Padding(10, 11, 10, 11);
            this.fblAtualizarBanco.Name = "fblAtualizarBanco";
            this.fblAtualizarBanco.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarBanco.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarBanco.OnHoverTextColor = System.Drawing.Color.White;
            this.fblAtualizarBanco.selected = false;
            this.fblAtualizarBanco.Size = new System.Drawing.Size(327, 57);
            this.fblAtualizarBanco.TabIndex = 141;
            this.fblAtualizarBanco.Text = "Atualizar Banco";
            this.fblAtualizarBanco.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblAtualizarBanco.Textcolor = System.Drawing.Color.White;
            this.fblAtualizarBanco.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblAtualizarBanco.Click += new System.EventHandler(this.fblAtualizarBanco_Click);
            // 
            // lblAjudaAtualizarAplicao
            // 
            this.lblAjudaAtualizarAplicao.AutoSize = true;
            this.lblAjudaAtualizarAplicao.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAjudaAtualizarAplicao.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAjudaAtualizarAplicao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblAjudaAtualizarAplicao.Location = new System.Drawing.Point(357, 370);
            this.lblAjudaAtualizarAplicao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAjudaAtualizarAplicao.Name = "lblAjudaAtualizarAplicao";
            this.lblAjudaAtualizarAplicao.Size = new System.Drawing.Size(24, 25);
            this.lblAjudaAtualizarAplicao.TabIndex = 177;
            this.lblAjudaAtualizarAplicao.Text = "?";
            // 
            // lblAjudaAtualizarBanco
            // 
            this.lblAjudaAtualizarBanco.AutoSize = true;
            this.lblAjudaAtualizarBanco.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAjudaAtualizarBanco.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAjudaAtualizarBanco.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblAjudaAtualizarBanco.Location = new System.Drawing.Point(357, 522);
            this.lblAjudaAtualizarBanco.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAjudaAtualizarBanco.Name = "lblAjudaAtualizarBanco";
            this.lblAjudaAtualizarBanco.Size = new System.Drawing.Size(24, 25);
            this.lblAjudaAtualizarBanco.TabIndex = 178;
            this.lblAjudaAtualizarBanco.Text = "?";
            // 
            // fblAtualizarAplicacaoArquivo
            // 
            this.fblAtualizarAplicacaoArquivo.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarAplicacaoArquivo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarAplicacaoArquivo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblAtualizarAplicacaoArquivo.BorderRadius = 0;
            this.fblAtualizarAplicacaoArquivo.ButtonText = "Atualizar Aplicação Por Arquivo";
            this.fblAtualizarAplicacaoArquivo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblAtualizarAplicacaoArquivo.DisabledColor = System.Drawing.Color.Gray;
            this.fblAtualizarAplicacaoArquivo.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblAtualizarAplicacaoArquivo.Iconcolor = System.Drawing.Color.Transparent;
            this.fblAtualizarAplicacaoArquivo.Iconimage = null;
            this.fblAtualizarAplicacaoArquivo.Iconimage_right = null;
            this.fblAtualizarAplicacaoArquivo.Iconimage_right_Selected = null;
            this.fblAtualizarAplicacaoArquivo.Iconimage_Selected = null;
            this.fblAtualizarAplicacaoArquivo.IconMarginLeft = 0;
            this.fblAtualizarAplicacaoArquivo.IconMarginRight = 0;
            this.fblAtualizarAplicacaoArquivo.IconRightVisible = true;
            this.fblAtualizarAplicacaoArquivo.IconRightZoom = 0D;
            this.fblAtualizarAplicacaoArquivo.IconVisible = true;
            this.fblAtualizarAplicacaoArquivo.IconZoom = 90D;
            this.fblAtualizarAplicacaoArquivo.IsTab = true;
            this.fblAtualizarAplicacaoArquivo.Location = new System.Drawing.Point(30, 432);
            this.fblAtualizarAplicacaoArquivo.Margin = new System.Windows.Forms.Padding(10, 11, 10, 11);
            this.fblAtualizarAplicacaoArquivo.Name = "fblAtualizarAplicacaoArquivo";
            this.fblAtualizarAplicacaoArquivo.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarAplicacaoArquivo.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarAplicacaoArquivo.OnHoverTextColor = System.Drawing.Color.White;
            this.fblAtualizarAplicacaoArquivo.selected = false;
            this.fblAtualizarAplicacaoArquivo.Size = new System.Drawing.Size(327, 57);
            this.fblAtualizarAplicacaoArquivo.TabIndex = 179;
            this.fblAtualizarAplicacaoArquivo.Text = "Atualizar Aplicação Por Arquivo";
            this.fblAtualizarAplicacaoArquivo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblAtualizarAplicacaoArquivo.Textcolor = System.Drawing.Color.White;
            this.fblAtualizarAplicacaoArquivo.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblAtualizarAplicacaoArquivo.Click += new System.EventHandler(this.fblAtualizarAplicacaoArquivo_Click);
            // 
            // lblAjudaAtualizarAplicaoArquivo
            // 
            this.lblAjudaAtualizarAplicaoArquivo.AutoSize = true;
            this.lblAjudaAtualizarAplicaoArquivo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAjudaAtualizarAplicaoArquivo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAjudaAtualizarAplicaoArquivo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblAjudaAtualizarAplicaoArquivo.Location = new System.Drawing.Point(357, 449);
            this.lblAjudaAtualizarAplicaoArquivo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAjudaAtualizarAplicaoArquivo.Name = "lblAjudaAtualizarAplicaoArquivo";
            this.lblAjudaAtualizarAplicaoArquivo.Size = new System.Drawing.Size(24, 25);
            this.lblAjudaAtualizarAplicaoArquivo.TabIndex = 180;
            this.lblAjudaAtualizarAplicaoArquivo.Text = "?";
            // 
            // fblTestarConexaoFTP
            // 
            this.fblTestarConexaoFTP.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblTestarConexaoFTP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblTestarConexaoFTP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblTestarConexaoFTP.BorderRadius = 0;
            this.fblTestarConexaoFTP.ButtonText = "Testar Conexão FTP";
            this.fblTestarConexaoFTP.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblTestarConexaoFTP.DisabledColor = System.Drawing.Color.Gray;
            this.fblTestarConexaoFTP.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblTestarConexaoFTP.Iconcolor = System.Drawing.Color.Transparent;
            this.fblTestarConexaoFTP.Iconimage = null;
            this.fblTestarConexaoFTP.Iconimage_right = null;
            this.fblTestarConexaoFTP.Iconimage_right_Selected = null;
            this.fblTestarConexaoFTP.Iconimage_Selected = null;
            this.fblTestarConexaoFTP.IconMarginLeft = 0;
            this.fblTestarConexaoFTP.IconMarginRight = 0;
            this.fblTestarConexaoFTP.IconRightVisible = true;
            this.fblTestarConexaoFTP.IconRightZoom = 0D;
            this.fblTestarConexaoFTP.IconVisible = true;
            this.fblTestarConexaoFTP.IconZoom = 90D;
            this.fblTestarConexaoFTP.IsTab = true;
            this.fblTestarConexaoFTP.Location = new System.Drawing.Point(30, 665);
            this.fblTestarConexaoFTP.Margin = new System.Windows.Forms.Padding(14);
            this.fblTestarConexaoFTP.Name = "fblTestarConexaoFTP";
            this.fblTestarConexaoFTP.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblTestarConexaoFTP.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblTestarConexaoFTP.OnHoverTextColor = System.Drawing.Color.White;
            this.fblTestarConexaoFTP.selected = false;
            this.fblTestarConexaoFTP.Size = new System.Drawing.Size(327, 57);
            this.fblTestarConexaoFTP.TabIndex = 181;
            this.fblTestarConexaoFTP.Text = "Testar Conexão FTP";
            this.fblTestarConexaoFTP.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblTestarConexaoFTP.Textcolor = System.Drawing.Color.White;
            this.fblTestarConexaoFTP.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblTestarConexaoFTP.Click += new System.EventHandler(this.fblTestarConexaoFTP_Click);
            // 
            // lblDataManutencaoDescricao
            // 
            this.lblDataManutencaoDescricao.AutoSize = true;
            this.lblDataManutencaoDescricao.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataManutencaoDescricao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(53)))), ((int)(((byte)(65)))));
            this.lblDataManutencaoDescricao.Location = new System.Drawing.Point(24, 278);
            this.lblDataManutencaoDescricao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDataManutencaoDescricao.Name = "lblDataManutencaoDescricao";
            this.lblDataManutencaoDescricao.Size = new System.Drawing.Size(292, 36);
            this.lblDataManutencaoDescricao.TabIndex = 184;
            this.lblDataManutencaoDescricao.Text = "Data Manutenção:";
            // 
            // lblDataManutencao
            // 
            this.lblDataManutencao.Font = new System.Drawing.Font("Century Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataManutencao.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblDataManutencao.Location = new System.Drawing.Point(345, 285);
            this.lblDataManutencao.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDataManutencao.Name = "lblDataManutencao";
            this.lblDataManutencao.Size = new System.Drawing.Size(549, 36);
            this.lblDataManutencao.TabIndex = 185;
            this.lblDataManutencao.Text = "lblDataManutencao";
            this.lblDataManutencao.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblAjudaAtualizarServidorSenhaRemota
            // 
            this.lblAjudaAtualizarServidorSenhaRemota.AutoSize = true;
            this.lblAjudaAtualizarServidorSenhaRemota.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAjudaAtualizarServidorSenhaRemota.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAjudaAtualizarServidorSenhaRemota.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.lblAjudaAtualizarServidorSenhaRemota.Location = new System.Drawing.Point(357, 762);
            this.lblAjudaAtualizarServidorSenhaRemota.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAjudaAtualizarServidorSenhaRemota.Name = "lblAjudaAtualizarServidorSenhaRemota";
            this.lblAjudaAtualizarServidorSenhaRemota.Size = new System.Drawing.Size(24, 25);
            this.lblAjudaAtualizarServidorSenhaRemota.TabIndex = 187;
            this.lblAjudaAtualizarServidorSenhaRemota.Text = "?";
            this.lblAjudaAtualizarServidorSenhaRemota.Visible = false;
            // 
            // fblAtualizarServidorSenhaRemota
            // 
            this.fblAtualizarServidorSenhaRemota.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarServidorSenhaRemota.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarServidorSenhaRemota.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblAtualizarServidorSenhaRemota.BorderRadius = 0;
            this.fblAtualizarServidorSenhaRemota.ButtonText = "Atualizar Servidor Senha Remota";
            this.fblAtualizarServidorSenhaRemota.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblAtualizarServidorSenhaRemota.DisabledColor = System.Drawing.Color.Gray;
            this.fblAtualizarServidorSenhaRemota.Font = new System.Drawing.Font("Century Gothic", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fblAtualizarServidorSenhaRemota.Iconcolor = System.Drawing.Color.Transparent;
            this.fblAtualizarServidorSenhaRemota.Iconimage = null;
            this.fblAtualizarServidorSenhaRemota.Iconimage_right = null;
            this.fblAtualizarServidorSenhaRemota.Iconimage_right_Selected = null;
            this.fblAtualizarServidorSenhaRemota.Iconimage_Selected = null;
            this.fblAtualizarServidorSenhaRemota.IconMarginLeft = 0;
            this.fblAtualizarServidorSenhaRemota.IconMarginRight = 0;
            this.fblAtualizarServidorSenhaRemota.IconRightVisible = true;
            this.fblAtualizarServidorSenhaRemota.IconRightZoom = 0D;
            this.fblAtualizarServidorSenhaRemota.IconVisible = true;
            this.fblAtualizarServidorSenhaRemota.IconZoom = 90D;
            this.fblAtualizarServidorSenhaRemota.IsTab = true;
            this.fblAtualizarServidorSenhaRemota.Location = new System.Drawing.Point(30, 745);
            this.fblAtualizarServidorSenhaRemota.Margin = new System.Windows.Forms.Padding(10, 11, 10, 11);
            this.fblAtualizarServidorSenhaRemota.Name = "fblAtualizarServidorSenhaRemota";
            this.fblAtualizarServidorSenhaRemota.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizarServidorSenhaRemota.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizarServidorSenhaRemota.OnHoverTextColor = System.Drawing.Color.White;
            this.fblAtualizarServidorSenhaRemota.selected = false;
            this.fblAtualizarServidorSenhaRemota.Size = new System.Drawing.Size(327, 57);
            this.fblAtualizarServidorSenhaRemota.TabIndex = 186;
            this.fblAtualizarServidorSenhaRemota.Text = "Atualizar Servidor Senha Remota";
            this.fblAtualizarServidorSenhaRemota.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblAtualizarServidorSenhaRemota.Textcolor = System.Drawing.Color.White;
            this.fblAtualizarServidorSenhaRemota.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblAtualizarServidorSenhaRemota.Visible = false;
            this.fblAtualizarServidorSenhaRemota.Click += new System.EventHandler(this.fblAtualizarServidorSenhaRemota_Click);
            // 
            // ucPrincipal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblAjudaAtualizarServidorSenhaRemota);
            this.Controls.Add(this.fblAtualizarServidorSenhaRemota);
            this.Controls.Add(this.lblDataManutencao);
            this.Controls.Add(this.lblDataManutencaoDescricao);
            this.Controls.Add(this.fblTestarConexaoFTP);
            this.Controls.Add(this.lblAjudaAtualizarAplicaoArquivo);
            this.Controls.Add(this.fblAtualizarAplicacaoArquivo);
            this.Controls.Add(this.lblAjudaAtualizarBanco);
            this.Controls.Add(this.lblAjudaAtualizarAplicao);
            this.Controls.Add(this.fblAtualizarBanco);
            this.Controls.Add(this.fblIniciarBackupBanco);
            this.Controls.Add(this.chkEnviarBackupSuporte);
            this.Controls.Add(this.fblAtualizarAplicacao);
            this.Controls.Add(this.lblDataBackupDB);
            this.Controls.Add(this.Label14);
            this.Controls.Add(this.lblDataBackupDescricao);
            this.Controls.Add(this.cmbAplicativo);
            this.Controls.Add(this.lblDataAtualizacao);
            this.Controls.Add(this.lblVersaoAtual);
            this.Controls.Add(this.lblVersaoAtualDescricao);
            this.Controls.Add(this.lblDataAtualizacaoDescricao);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ucPrincipal";
            this.Size = new System.Drawing.Size(1236, 839);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        internal System.Windows.Forms.Label lblDataBackupDB;
        internal System.Windows.Forms.Label Label14;
        internal System.Windows.Forms.Label lblDataBackupDescricao;
        internal System.Windows.Forms.ComboBox cmbAplicativo;
        internal System.Windows.Forms.Label lblDataAtualizacao;
        internal System.Windows.Forms.Label lblVersaoAtual;
        internal System.Windows.Forms.Label lblVersaoAtualDescricao;
        internal System.Windows.Forms.Label lblDataAtualizacaoDescricao;
        private Bunifu.Framework.UI.BunifuFlatButton fblAtualizarAplicacao;
        internal System.Windows.Forms.CheckBox chkEnviarBackupSuporte;
        private Bunifu.Framework.UI.BunifuFlatButton fblIniciarBackupBanco;
        private Bunifu.Framework.UI.BunifuFlatButton fblAtualizarBanco;
        internal System.Windows.Forms.Label lblAjudaAtualizarAplicao;
        internal System.Windows.Forms.Label lblAjudaAtualizarBanco;
        private Bunifu.Framework.UI.BunifuFlatButton fblAtualizarAplicacaoArquivo;
        internal System.Windows.Forms.Label lblAjudaAtualizarAplicaoArquivo;
        private Bunifu.Framework.UI.BunifuFlatButton fblTestarConexaoFTP;
        internal System.Windows.Forms.Label lblDataManutencaoDescricao;
        internal System.Windows.Forms.Label lblDataManutencao;
        internal System.Windows.Forms.Label lblAjudaAtualizarServidorSenhaRemota;
        private Bunifu.Framework.UI.BunifuFlatButton fblAtualizarServidorSenhaRemota;
    }
}
