/*
 * A small dialog with one text box. The caller reads its text through Description after ShowDialog
 * returns.
 */
namespace PrinoTia.ExpressBudget.Forms
{
    /// <summary>
    /// Asks for the description of a new debit.
    /// </summary>
    public class DebitDescriptionForm : DevExpress.XtraEditors.XtraForm
    {
        #region Private Fields

        private DevExpress.XtraEditors.LabelControl descriptionLabel;
        private DevExpress.XtraEditors.TextEdit descriptionTextEdit;
        /// <summary>
        /// okButton carries DialogResult.OK and is the AcceptButton, so both a click and Enter
        /// close the dialog with OK.
        /// </summary>
        private DevExpress.XtraEditors.SimpleButton okButton;

        #endregion Private Fields

        private void InitializeComponent()
        {
            this.descriptionLabel = new DevExpress.XtraEditors.LabelControl();
            this.descriptionTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionTextEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Location = new System.Drawing.Point(12, 15);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.TabIndex = 0;
            this.descriptionLabel.Text = "Description:";
            // 
            // descriptionTextEdit
            // 
            this.descriptionTextEdit.Location = new System.Drawing.Point(80, 12);
            this.descriptionTextEdit.Name = "descriptionTextEdit";
            this.descriptionTextEdit.Size = new System.Drawing.Size(220, 20);
            this.descriptionTextEdit.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(225, 38);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "OK";
            // 
            // DebitDescriptionForm
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(312, 70);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.descriptionTextEdit);
            this.Controls.Add(this.descriptionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DebitDescriptionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Transaction Description";
            ((System.ComponentModel.ISupportInitialize)(this.descriptionTextEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Constructor

        public DebitDescriptionForm()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets the description entered.
        /// </summary>
        public string Description
        {
            get { return descriptionTextEdit.Text; }
        }

        #endregion Public Properties
    }
}
