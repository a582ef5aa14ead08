/*
 * Displays one debit as a row holding a check box and three labels, which are filled when
 * DataSource is set. Checked exposes the check box so the owner can tell which rows are picked.
 */
using System;
using System.Windows.Forms;
using PrinoTia.ExpressBudget.Model.Entities;

namespace PrinoTia.ExpressBudget.Controls
{
    /// <summary>
    /// One row of a category's history: a check box to pick the debit, its date, amount and
    /// description.
    /// </summary>
    public class DebitControl : DevExpress.XtraEditors.XtraUserControl
    {
        #region CONTROLS

        private CheckBox selectCheckBox;
        private DevExpress.XtraEditors.LabelControl dateLabelControl;
        private DevExpress.XtraEditors.LabelControl amountLabelControl;
        private DevExpress.XtraEditors.LabelControl descriptionLabelControl;
        /// <summary>
        /// The debit last given to DataSource. The labels are written only in its setter, so later
        /// changes to the debit do not show until it is set again.
        /// </summary>
        private Debit dataSource;

        #endregion

        #region CONSTRUCTORS/DESTRUCTORS

        public DebitControl()
        {
            InitializeComponent();
        }

        #endregion

        #region WINDOWS FORM DESIGNER GENERATED CODE

        private void InitializeComponent()
        {
            this.selectCheckBox = new System.Windows.Forms.CheckBox();
            this.dateLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.amountLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.descriptionLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // selectCheckBox
            // 
            this.selectCheckBox.Location = new System.Drawing.Point(0, 2);
            this.selectCheckBox.Name = "selectCheckBox";
            this.selectCheckBox.Size = new System.Drawing.Size(15, 15);
            this.selectCheckBox.TabIndex = 0;
            // 
            // dateLabelControl
            // 
            this.dateLabelControl.Location = new System.Drawing.Point(20, 3);
            this.dateLabelControl.Name = "dateLabelControl";
            this.dateLabelControl.TabIndex = 1;
            // 
            // amountLabelControl
            // 
            this.amountLabelControl.Location = new System.Drawing.Point(100, 3);
            this.amountLabelControl.Name = "amountLabelControl";
            this.amountLabelControl.TabIndex = 2;
            // 
            // descriptionLabelControl
            // 
            this.descriptionLabelControl.Location = new System.Drawing.Point(180, 3);
            this.descriptionLabelControl.Name = "descriptionLabelControl";
            this.descriptionLabelControl.TabIndex = 3;
            // 
            // DebitControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.descriptionLabelControl);
            this.Controls.Add(this.amountLabelControl);
            this.Controls.Add(this.dateLabelControl);
            this.Controls.Add(this.selectCheckBox);
            this.Name = "DebitControl";
            this.Size = new System.Drawing.Size(170, 20);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets or sets the debit shown; a debit with a description widens the row to show it.
        /// </summary>
        public Debit DataSource
        {
            get { return this.dataSource; }
            set
            {
                // value must not be null, since its Date, Amount and Description are read straight
                // away.
                this.dataSource = value;
                this.dateLabelControl.Text = value.Date.ToShortDateString();
                this.amountLabelControl.Text = value.Amount.ToString("N2");
                this.descriptionLabelControl.Text = value.Description;
                // The row is 170 wide and the description label starts at 180, so the description
                // shows only after the row widens to 420. Nothing here narrows the row again.
                if (!String.IsNullOrEmpty(value.Description))
                {
                    this.Width = 420;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the debit is picked for deletion.
        /// </summary>
        public bool Checked
        {
            get { return this.selectCheckBox.Checked; }
            set { this.selectCheckBox.Checked = value; }
        }

        #endregion
    }
}
