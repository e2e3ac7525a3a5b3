namespace WelviMex.Basic
{
    partial class AboutBoxEdl
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBoxEdl));
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelCompanyName = new System.Windows.Forms.Label();
            this.buttonCheckVersion = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.richTextBoxEula = new System.Windows.Forms.RichTextBox();
            this.labelBuildDate = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // logoPictureBox
            // 
            resources.ApplyResources(this.logoPictureBox, "logoPictureBox");
            this.logoPictureBox.Name = "logoPictureBox";
            this.logoPictureBox.TabStop = false;
            // 
            // labelProductName
            // 
            resources.ApplyResources(this.labelProductName, "labelProductName");
            this.labelProductName.Name = "labelProductName";
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.labelCopyright.Name = "labelCopyright";
            // 
            // labelCompanyName
            // 
            resources.ApplyResources(this.labelCompanyName, "labelCompanyName");
            this.labelCompanyName.Name = "labelCompanyName";
            // 
            // buttonCheckVersion
            // 
            resources.ApplyResources(this.buttonCheckVersion, "buttonCheckVersion");
            this.buttonCheckVersion.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCheckVersion.Name = "buttonCheckVersion";
            this.buttonCheckVersion.Click += new System.EventHandler(this.AboutBox1_Load);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Name = "okButton";
            // 
            // richTextBoxEula
            // 
            resources.ApplyResources(this.richTextBoxEula, "richTextBoxEula");
            this.richTextBoxEula.Name = "richTextBoxEula";
            this.richTextBoxEula.ReadOnly = true;
            // 
            // labelBuildDate
            // 
            resources.ApplyResources(this.labelBuildDate, "labelBuildDate");
            this.labelBuildDate.Name = "labelBuildDate";
            // 
            // AboutBoxEdl
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelBuildDate);
            this.Controls.Add(this.richTextBoxEula);
            this.Controls.Add(this.buttonCheckVersion);
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.labelCompanyName);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBoxEdl";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.Label labelProductName;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label labelCompanyName;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button buttonCheckVersion;
        private System.Windows.Forms.RichTextBox richTextBoxEula;
        private System.Windows.Forms.Label labelBuildDate;
    }
}
