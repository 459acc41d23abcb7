using Bunifu.Framework.UI;
using System.Drawing;

namespace Mivilin
{
    partial class frmAplicativoVersoes
    {
        /// <summary>
        /// Variável de designer necessária.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private BunifuFlatButton fblAtualizar;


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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgdVersoes = new System.Windows.Forms.DataGridView();
            this.Versao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AplicativosTiveramAVersao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AplicativosNaVersao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Erros = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Confiavel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UrlVersao = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fblAtualizar = new Bunifu.Framework.UI.BunifuFlatButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgdVersoes)).BeginInit();
            this.SuspendLayout();
            // 
            // dgdVersoes
            // 
            this.dgdVersoes.AllowUserToAddRows = false;
            this.dgdVersoes.AllowUserToDeleteRows = false;
            this.dgdVersoes.AllowUserToResizeColumns = false;
            this.dgdVersoes.AllowUserToResizeRows = false;
            this.dgdVersoes.BackgroundColor = System.Drawing.Color.White;
            this.dgdVersoes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgdVersoes.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgdVersoes.ColumnHeadersHeight = 29;
            this.dgdVersoes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Versao,
            this.Data,
            this.AplicativosTiveramAVersao,
            this.AplicativosNaVersao,
            this.Erros,
            this.Confiavel,
            this.UrlVersao});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Century Gothic", 8.25F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(41, 53, 65);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(41, 53, 65);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgdVersoes.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgdVersoes.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgdVersoes.Location = new System.Drawing.Point(14, 16);
            this.dgdVersoes.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.dgdVersoes.MultiSelect = false;
            this.dgdVersoes.Name = "dgdVersoes";
            this.dgdVersoes.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Transparent;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Century Gothic", 8.25F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgdVersoes.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgdVersoes.RowHeadersVisible = false;
            this.dgdVersoes.RowHeadersWidth = 51;
            this.dgdVersoes.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Century Gothic", 9F);
            this.dgdVersoes.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(41)))), ((int)(((byte)(168)))), ((int)(((byte)(223)))));
            this.dgdVersoes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgdVersoes.Size = new System.Drawing.Size(1074, 491);
            this.dgdVersoes.TabIndex = 165;
            // 
            // Versao
            // 
            this.Versao.DataPropertyName = "Versao";
            this.Versao.HeaderText = "Versão";
            this.Versao.MinimumWidth = 6;
            this.Versao.Name = "Versao";
            this.Versao.ReadOnly = true;
            this.Versao.Width = 195;
            // 
            // Data
            // 
            this.Data.DataPropertyName = "Data";
            this.Data.HeaderText = "Data";
            this.Data.MinimumWidth = 6;
            this.Data.Name = "Data";
            this.Data.ReadOnly = true;
            this.Data.Width = 140;
            // 
            // AplicativosTiveramAVersao
            // 
            this.AplicativosTiveramAVersao.DataPropertyName = "AplicativosTiveramAVersao";
            this.AplicativosTiveramAVersao.HeaderText = "Tiveram a versão";
            this.AplicativosTiveramAVersao.MinimumWidth = 6;
            this.AplicativosTiveramAVersao.Name = "AplicativosTiveramAVersao";
            this.AplicativosTiveramAVersao.ReadOnly = true;
            this.AplicativosTiveramAVersao.Width = 90;
            // 
            // AplicativosNaVersao
            // 
            this.AplicativosNaVersao.DataPropertyName = "AplicativosNaVersao";
            this.AplicativosNaVersao.HeaderText = "Com a versão";
            this.AplicativosNaVersao.MinimumWidth = 6;
            this.AplicativosNaVersao.Name = "AplicativosNaVersao";
            this.AplicativosNaVersao.ReadOnly = true;
            this.AplicativosNaVersao.Width = 90;
            // 
            // Erros
            // 
            this.Erros.DataPropertyName = "Erros";
            this.Erros.HeaderText = "Apresentaram Erro";
            this.Erros.MinimumWidth = 6;
            this.Erros.Name = "Erros";
            this.Erros.ReadOnly = true;
            this.Erros.Width = 90;
            // 
            // Confiavel
            // 
            this.Confiavel.DataPropertyName = "Confiavel";
            this.Confiavel.HeaderText = "% Confiança";
            this.Confiavel.MinimumWidth = 6;
            this.Confiavel.Name = "Confiavel";
            this.Confiavel.ReadOnly = true;
            this.Confiavel.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Confiavel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Confiavel.Width = 90;
            // 
            // UrlVersao
            // 
            this.UrlVersao.DataPropertyName = "UrlVersao";
            this.UrlVersao.HeaderText = "UrlVersao";
            this.UrlVersao.MinimumWidth = 6;
            this.UrlVersao.Name = "UrlVersao";
            this.UrlVersao.ReadOnly = true;
            this.UrlVersao.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.UrlVersao.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.UrlVersao.Visible = false;
            this.UrlVersao.Width = 125;
            // 
            // fblAtualizar
            // 
            this.fblAtualizar.Activecolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.fblAtualizar.BorderRadius = 0;
            this.fblAtualizar.ButtonText = "Atualizar";
            this.fblAtualizar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.fblAtualizar.DisabledColor = System.Drawing.Color.Gray;
            this.fblAtualizar.Font = new System.Drawing.Font("Century Gothic", 15.75F);
            this.fblAtualizar.Iconcolor = System.Drawing.Color.Transparent;
            this.fblAtualizar.Iconimage = null;
            this.fblAtualizar.Iconimage_right = null;
            this.fblAtualizar.Iconimage_right_Selected = null;
            this.fblAtualizar.Iconimage_Selected = null;
            this.fblAtualizar.IconMarginLeft = 0;
            this.fblAtualizar.IconMarginRight = 0;
            this.fblAtualizar.IconRightVisible = true;
            this.fblAtualizar.IconRightZoom = 0D;
            this.fblAtualizar.IconVisible = true;
            this.fblAtualizar.IconZoom = 90D;
            this.fblAtualizar.IsTab = true;
            this.fblAtualizar.Location = new System.Drawing.Point(812, 514);
            this.fblAtualizar.Margin = new System.Windows.Forms.Padding(10, 12, 10, 12);
            this.fblAtualizar.Name = "fblAtualizar";
            this.fblAtualizar.Normalcolor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(102)))), ((int)(((byte)(159)))));
            this.fblAtualizar.OnHovercolor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(115)))), ((int)(((byte)(165)))));
            this.fblAtualizar.OnHoverTextColor = System.Drawing.Color.White;
            this.fblAtualizar.selected = false;
            this.fblAtualizar.Size = new System.Drawing.Size(276, 46);
            this.fblAtualizar.TabIndex = 166;
            this.fblAtualizar.Text = "Atualizar";
            this.fblAtualizar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.fblAtualizar.Textcolor = System.Drawing.Color.White;
            this.fblAtualizar.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.fblAtualizar.Click += new System.EventHandler(this.fblAtualizar_Click);
            // 
            // frmAplicativoVersoes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(1101, 565);
            this.Controls.Add(this.fblAtualizar);
            this.Controls.Add(this.dgdVersoes);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAplicativoVersoes";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Selecione a versão para atualizar o aplicativo.";
            ((System.ComponentModel.ISupportInitialize)(this.dgdVersoes)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView dgdVersoes;
        private System.Windows.Forms.DataGridViewTextBoxColumn Versao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Data;
        private System.Windows.Forms.DataGridViewTextBoxColumn AplicativosTiveramAVersao;
        private System.Windows.Forms.DataGridViewTextBoxColumn AplicativosNaVersao;
        private System.Windows.Forms.DataGridViewTextBoxColumn Erros;
        private System.Windows.Forms.DataGridViewTextBoxColumn Confiavel;
        private System.Windows.Forms.DataGridViewTextBoxColumn UrlVersao;
    }
}
