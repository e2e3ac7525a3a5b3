using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace WelviMex.Basic
{
    /// <summary>
    /// FormProgressBar für ProgressBar
    /// </summary>
    public class FormProgressBar : Form
    {
        #region Fields (6)

        /// <summary>
        /// List of one or more progress items
        /// </summary>
        private List<ProgressItem> mItemList;

        /// <summary>
        /// Variable to check if cancelled
        /// </summary>
        private bool mIsClosedOrCanceled;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Object progress bar for this form
        /// </summary>
        private ProgressBar progBar;

        /// <summary>
        /// Object Cancel Button for this form
        /// </summary>
        private Button btnCancel;

        /// <summary>
        /// Label describing the progress
        /// </summary>
        public Label labProgress;

        #endregion Fields

        #region MyMethods

        /// <summary>
        /// Initializes a new instance of the <see cref="FormProgressBar"/> class.
        /// </summary>
        public FormProgressBar()
        {
            // The list is created before InitializeComponent. Maximum is set only after it,
            // because the setter uses progBar, which exists only once InitializeComponent has run.
            mItemList = new List<ProgressItem>();
            InitializeComponent();
            Maximum = 0;
        }

        /// <summary>
        /// My Show Dialog for showing the forms
        /// </summary>
        public void MyShowDialog()
        {
            // Modal: this blocks until the form is closed.
            ShowDialog();
        }

        /// <summary>
        /// Update progress bar
        /// </summary>
        public void UpdateProgress()
        {
            // The sum of ParentValue must stay within 0..Maximum, or ProgressBar.Value throws
            // ArgumentOutOfRangeException.
            int currProgVal = 0;
            foreach (ProgressItem prgItem in mItemList) {
                currProgVal += prgItem.ParentValue;
            }
            progBar.Value = currProgVal;
        }

        /// <summary>
        /// Add new progress item
        /// </summary>
        /// <param name="newItem"></param>
        public void AddProgressItem(ProgressItem newItem)
        {
            mItemList.Add(newItem);
            int currProgMaxVal = 0;
            foreach (ProgressItem prgItem in mItemList) {
                currProgMaxVal += prgItem.ParentMaximum;
            }
            // Maximum only grows. For example, items with 30 and 50 under Maximum 100 leave it at
            // 100, and adding a third item with 40 raises it to 120.
            if (currProgMaxVal > Maximum) {
                Maximum = currProgMaxVal;
            }
            // An item added after the form was closed or cancelled starts out cancelled.
            newItem.IsCanceled = mIsClosedOrCanceled;
        }

        #endregion MyMethods

        #region Properties (3)

        /// <summary>
        /// Gets or Sets Maximum of Progress Bar
        /// </summary>
        public int Maximum
        {
            get { return progBar.Maximum; }
            set { progBar.Maximum = value; }
        }

        /// <summary>
        /// Gets available Maximum of Progress Bar
        /// </summary>
        public int AvailMaximum
        {
            get
            {
                // For example, Maximum 100 with items of 30 and 50 leaves 20. The result is
                // negative if Maximum was set below the sum of the items.
                int availMax = Maximum;
                foreach (ProgressItem prgItem in mItemList) {
                    availMax -= prgItem.ParentMaximum;
                }
                return availMax;
            }
        }

        /// <summary>
        /// Gets or sets the state of the progress bar (canceled)
        /// </summary>
        public bool IsClosedOrCanceled
        {
            get { return mIsClosedOrCanceled; }
            set { mIsClosedOrCanceled = value; }
        }

        #endregion Properties

        #region CompilerGenerated

        #region Methods

        /// <summary>
        /// Event for closing the progress bar, sets everything to cancel
        /// </summary>
        /// <param name="sender">dummy parameter</param>
        /// <param name="e">dummy parameter</param>
        private void FormProgressBar_FormClosing(object sender,
            FormClosingEventArgs e)
        {
            // Every close path runs this, including the Cancel button and the window's close box.
            // The flag also makes items added later start out cancelled.
            foreach (ProgressItem prgItem in mItemList) {
                prgItem.IsCanceled = true;
            }
            mIsClosedOrCanceled = true;
        }

        /// <summary>
        /// Event for pressing the cancel button, closes the form
        /// </summary>
        /// <param name="sender">dummy paramter</param>
        /// <param name="e">dummy paramter</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, which marks all items as cancelled.
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "because of the InitializeComponent ()")]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormProgressBar));
            this.progBar = new ProgressBar();
            this.btnCancel = new Button();
            this.labProgress = new Label();
            this.SuspendLayout();
            // 
            // progBar
            // 
            resources.ApplyResources(this.progBar, "progBar");
            this.progBar.Name = "progBar";
            this.progBar.Style = ProgressBarStyle.Continuous;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // labProgress
            // 
            resources.ApplyResources(this.labProgress, "labProgress");
            this.labProgress.Name = "labProgress";
            // 
            // FormProgressBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.labProgress);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.progBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProgressBar";
            this.SizeGripStyle = SizeGripStyle.Show;
            this.FormClosing += new FormClosingEventHandler(this.FormProgressBar_FormClosing);
            this.ResumeLayout(false);

        }
        #endregion Methods

        #endregion
    }
}
