namespace Renlavio.SharePoint.InstallerFramework
{
    partial class ProgressInstallForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checksLabel = new System.Windows.Forms.Label();
            this.checksListBox = new System.Windows.Forms.ListBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checksLabel
            // 
            this.checksLabel.AutoSize = true;
            this.checksLabel.Location = new System.Drawing.Point(12, 9);
            this.checksLabel.Name = "checksLabel";
            this.checksLabel.Size = new System.Drawing.Size(104, 13);
            this.checksLabel.TabIndex = 0;
            this.checksLabel.Text = "Prerequisite checks:";
            // 
            // checksListBox
            // 
            this.checksListBox.FormattingEnabled = true;
            this.checksListBox.Location = new System.Drawing.Point(12, 28);
            this.checksListBox.Name = "checksListBox";
            this.checksListBox.Size = new System.Drawing.Size(460, 95);
            this.checksListBox.TabIndex = 1;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 135);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(460, 23);
            this.progressBar.TabIndex = 2;
            // 
            // statusLabel
            // 
            this.statusLabel.Location = new System.Drawing.Point(12, 167);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(460, 40);
            this.statusLabel.TabIndex = 3;
            // 
            // ProgressInstallForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 216);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.checksListBox);
            this.Controls.Add(this.checksLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressInstallForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Installing SharePoint solutions";
            this.Shown += new System.EventHandler(this.ProgressInstallForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label checksLabel;
        private System.Windows.Forms.ListBox checksListBox;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label statusLabel;
    }
}
