/*
 * Shows the current budget's category groups in a list box and lets the user reorder them. Move Up
 * and Move Down swap the selected group with its neighbour directly in the bound collection, then
 * move the selection so it stays on the same group. When the form closes, each group's SortOrder
 * is set to its position in the list and the collection is persisted.
 */
using System.Windows.Forms;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget
{
    public class CategoryOrderForm : DevExpress.XtraEditors.XtraForm
    {
        #region Private Fields

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.ListBoxControl groupListBoxControl;
        private DevExpress.XtraEditors.SimpleButton upButton;
        private DevExpress.XtraEditors.SimpleButton downButton;
        private BindingSource categoryGroupBindingSource;
        private DevExpress.XtraEditors.SimpleButton closeButton;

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
            this.groupListBoxControl = new DevExpress.XtraEditors.ListBoxControl();
            this.upButton = new DevExpress.XtraEditors.SimpleButton();
            this.downButton = new DevExpress.XtraEditors.SimpleButton();
            this.closeButton = new DevExpress.XtraEditors.SimpleButton();
            this.categoryGroupBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.groupListBoxControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryGroupBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // groupListBoxControl
            // 
            this.groupListBoxControl.DataSource = this.categoryGroupBindingSource;
            this.groupListBoxControl.DisplayMember = "Description";
            this.groupListBoxControl.Location = new System.Drawing.Point(12, 12);
            this.groupListBoxControl.Name = "groupListBoxControl";
            this.groupListBoxControl.Size = new System.Drawing.Size(171, 154);
            this.groupListBoxControl.TabIndex = 0;
            // 
            // upButton
            // 
            this.upButton.Location = new System.Drawing.Point(189, 61);
            this.upButton.Name = "upButton";
            this.upButton.Size = new System.Drawing.Size(75, 23);
            this.upButton.TabIndex = 1;
            this.upButton.Text = "Move Up";
            this.upButton.Click += new System.EventHandler(this.upButton_Click);
            // 
            // downButton
            // 
            this.downButton.Location = new System.Drawing.Point(190, 90);
            this.downButton.Name = "downButton";
            this.downButton.Size = new System.Drawing.Size(75, 23);
            this.downButton.TabIndex = 2;
            this.downButton.Text = "Move Down";
            this.downButton.Click += new System.EventHandler(this.downButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(108, 172);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 3;
            this.closeButton.Text = "Close";
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // categoryGroupBindingSource
            // 
            this.categoryGroupBindingSource.DataSource = typeof(PrinoTia.ExpressBudget.Model.Entities.CategoryGroup);
            // 
            // CategoryOrderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(275, 202);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.downButton);
            this.Controls.Add(this.upButton);
            this.Controls.Add(this.groupListBoxControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CategoryOrderForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Set Order";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CategoryOrderForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.groupListBoxControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryGroupBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #region Constructor

        public CategoryOrderForm()
        {
            InitializeComponent();

            // Replaces the designer's type-only data source with the live collection. The click
            // and closing handlers cast DataSource back to CategoryGroupCollection, so it must
            // remain that type.
            categoryGroupBindingSource.DataSource = Budget.Current.CategoryGroupCollection;
        }

        #endregion Constructor

        #region Event Handling

        private void upButton_Click(object sender, System.EventArgs e)
        {
            if (groupListBoxControl.SelectedIndex == -1)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("Select a category group.");

                return;
            }

            int i = groupListBoxControl.SelectedIndex;
            CategoryGroupCollection categoryGroupCollection = categoryGroupBindingSource.DataSource as CategoryGroupCollection;

            // Index 0 is already first, so it is left alone. For example, with index 2 selected,
            // items 1 and 2 swap and the selection moves to 1, so repeated clicks keep moving the
            // same group.
            if (i > 0)
            {
                CategoryGroup categoryGroup = categoryGroupCollection[i - 1];
                categoryGroupCollection[i - 1] = categoryGroupCollection[i];
                categoryGroupCollection[i] = categoryGroup;

                groupListBoxControl.SelectedIndex = i - 1;
            }
        }

        private void downButton_Click(object sender, System.EventArgs e)
        {
            if (groupListBoxControl.SelectedIndex == -1)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("Select a category group.");

                return;
            }

            int i = groupListBoxControl.SelectedIndex;

            CategoryGroupCollection categoryGroupCollection = categoryGroupBindingSource.DataSource as CategoryGroupCollection;

            // Mirrors the Move Up bound: with 4 groups, index 3 is last and cannot move down.
            if (i < categoryGroupCollection.Count - 1)
            {
                CategoryGroup categoryGroup = categoryGroupCollection[i + 1];
                categoryGroupCollection[i + 1] = categoryGroupCollection[i];
                categoryGroupCollection[i] = categoryGroup;

                groupListBoxControl.SelectedIndex = i + 1;
            }
        }

        private void closeButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void CategoryOrderForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            CategoryGroupCollection categoryGroupCollection = categoryGroupBindingSource.DataSource as CategoryGroupCollection;

            // SortOrder is rewritten from list position, so a group moved from index 2 to index 1
            // gets SortOrder 1.
            for (int i = 0; i < categoryGroupCollection.Count; i++)
            {
                categoryGroupCollection[i].SortOrder = i;
            }

            // Runs inside FormClosing, so the new order is saved on every close, including the
            // window's own close box, not only the Close button.
            categoryGroupCollection.Persist(false);
        }

        #endregion Event Handling
    }
}
