namespace Mivilin
{
    partial class frmDownloadFile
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
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.msn = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.BackColor = System.Drawing.Color.Cyan;
            this.progressBar1.ForeColor = System.Drawing.Color.FromArgb(0, 208, 208);
            this.progressBar1.Location = new System.Drawing.Point(11, 21);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(429, 28);
            this.progressBar1.TabIndex = 88;
            // 
            // msn
            // 
            this.msn.Font = new System.Drawing.Font("Century Gothic", 10F, System.Drawing.FontStyle.Bold);
            this.msn.ForeColor = System.Drawing.Color.FromArgb(41, 53, 65);
            this.msn.Location = new System.Drawing.Point(7, 66);
            this.msn.Name = "msn";
            this.msn.Size = new System.Drawing.Size(433, 21);
            this.msn.TabIndex = 89;
            this.msn.Text = "msn";
            this.msn.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // frmDownloadFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 109);
            this.Controls.Add(this.msn);
            this.Controls.Add(this.progressBar1);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDownloadFile";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmDownloadFile";
            this.Load += new System.EventHandler(this.frmDownloadFile_Load);
            this.Shown += new System.EventHandler(this.frmDownloadFile_Shown);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ProgressBar progressBar1;
        internal System.Windows.Forms.Label msn;
    }
}
