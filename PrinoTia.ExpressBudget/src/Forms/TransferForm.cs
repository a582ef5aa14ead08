/*
 * A dialog that records a transfer into one category from another. Setting DataSource fills the
 * list with the other categories of Budget.Current, and the caller sets EntryDate as well. The
 * Transfer button checks the choice and the amount, builds a Transfer between BeginEdit and
 * EndEdit, adds it to both categories' collections and closes with OK. Cancel closes without a
 * change.
 */
using System;
using System.Windows.Forms;
using PrinoTia.ExpressBudget.Model.Entities;

namespace PrinoTia.ExpressBudget.Forms
{
    /// <summary>
    /// Moves funds into a category from another category of the current budget.
    /// </summary>
    public class TransferForm : DevExpress.XtraEditors.XtraForm
    {
        #region Private Fields

        /// <summary>
        /// Owns categoryBindingSource, which Dispose releases through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.LabelControl fromLabel;
        private DevExpress.XtraEditors.ListBoxControl categoryListBoxControl;
        private DevExpress.XtraEditors.LabelControl amountLabel;
        private DevExpress.XtraEditors.CalcEdit amountCalcEdit;
        private DevExpress.XtraEditors.SimpleButton transferButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private BindingSource categoryBindingSource;
        /// <summary>
        /// The category that receives the funds; the list never holds it.
        /// </summary>
        private Category dataSource;
        private DateTime entryDate;

        #endregion Private Fields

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
            this.components = new System.ComponentModel.Container();
            this.fromLabel = new DevExpress.XtraEditors.LabelControl();
            this.categoryListBoxControl = new DevExpress.XtraEditors.ListBoxControl();
            this.amountLabel = new DevExpress.XtraEditors.LabelControl();
            this.amountCalcEdit = new DevExpress.XtraEditors.CalcEdit();
            this.transferButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.categoryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.categoryListBoxControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountCalcEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // fromLabel
            // 
            this.fromLabel.Location = new System.Drawing.Point(12, 12);
            this.fromLabel.Name = "fromLabel";
            this.fromLabel.TabIndex = 0;
            this.fromLabel.Text = "Transfer from:";
            // 
            // categoryListBoxControl
            // 
            this.categoryListBoxControl.DataSource = this.categoryBindingSource;
            this.categoryListBoxControl.DisplayMember = "FullCategoryName";
            this.categoryListBoxControl.Location = new System.Drawing.Point(12, 31);
            this.categoryListBoxControl.Name = "categoryListBoxControl";
            this.categoryListBoxControl.Size = new System.Drawing.Size(250, 154);
            this.categoryListBoxControl.TabIndex = 1;
            // 
            // amountLabel
            // 
            this.amountLabel.Location = new System.Drawing.Point(12, 194);
            this.amountLabel.Name = "amountLabel";
            this.amountLabel.TabIndex = 2;
            this.amountLabel.Text = "Amount:";
            // 
            // amountCalcEdit
            // 
            this.amountCalcEdit.Location = new System.Drawing.Point(62, 191);
            this.amountCalcEdit.Name = "amountCalcEdit";
            this.amountCalcEdit.Properties.NullValuePrompt = "Enter Amount";
            this.amountCalcEdit.Properties.Precision = 2;
            this.amountCalcEdit.Size = new System.Drawing.Size(100, 20);
            this.amountCalcEdit.TabIndex = 3;
            // 
            // transferButton
            // 
            this.transferButton.Location = new System.Drawing.Point(106, 220);
            this.transferButton.Name = "transferButton";
            this.transferButton.Size = new System.Drawing.Size(75, 23);
            this.transferButton.TabIndex = 4;
            this.transferButton.Text = "Transfer";
            this.transferButton.Click += new System.EventHandler(this.transferButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(187, 220);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            // 
            // categoryBindingSource
            // 
            this.categoryBindingSource.DataSource = typeof(PrinoTia.ExpressBudget.Model.Entities.Category);
            // 
            // TransferForm
            // 
            this.AcceptButton = this.transferButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(274, 252);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.transferButton);
            this.Controls.Add(this.amountCalcEdit);
            this.Controls.Add(this.amountLabel);
            this.Controls.Add(this.categoryListBoxControl);
            this.Controls.Add(this.fromLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TransferForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Transfer Funds";
            ((System.ComponentModel.ISupportInitialize)(this.categoryListBoxControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.amountCalcEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Constructor

        public TransferForm()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Gets or sets the category that receives the funds; the list offers the budget's other
        /// categories.
        /// </summary>
        public Category DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                // FindAll compares by reference, so it drops only the receiving category.
                // Budget.Current must be set before this setter runs.
                categoryBindingSource.DataSource = Budget.Current.CategoryCollection.FindAll(delegate(Category category) { return category != value; });
            }
        }

        /// <summary>
        /// Gets or sets the date the transfer is entered with.
        /// </summary>
        public DateTime EntryDate
        {
            get { return entryDate; }
            set { entryDate = value; }
        }

        #endregion Public Properties

        #region Event Handling

        /// <summary>
        /// Stores a transfer from the chosen category into this one; both categories take it into
        /// their transfers before its amount is set, so both rows show the new remaining amounts.
        /// </summary>
        private void transferButton_Click(object sender, EventArgs e)
        {
            Category from = categoryListBoxControl.SelectedItem as Category;
            // EditValue is null when no amount was entered. A zero amount is refused too, and the
            // dialog stays open after the message.
            if (from == null || amountCalcEdit.EditValue == null || (decimal)amountCalcEdit.EditValue == 0.0M)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("Select a category and enter an amount to transfer.");
                return;
            }

            Transfer transfer = new Transfer();
            transfer.BeginEdit();
            // DueToId is the receiving category and DueFromId is the source.
            transfer.DueToId = DataSource.CategoryId;
            transfer.DueFromId = from.CategoryId;
            transfer.Date = EntryDate;
            DataSource.TransferCollection.Add(transfer);
            from.TransferCollection.Add(transfer);
            transfer.Amount = (decimal)amountCalcEdit.EditValue;
            transfer.EndEdit();

            // Setting DialogResult closes the modal dialog and tells the caller that a transfer
            // was added.
            DialogResult = DialogResult.OK;
        }

        #endregion Event Handling
    }
}
