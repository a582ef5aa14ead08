/*
 * Shows one stored budget for the month of the entry date and keeps the window in step with it.
 * LoadBudget picks the first budget after SortByBudgetId and loads that month's data. It then
 * makes the budget Budget.Current and subscribes to its PropertyChanged, so the totals line
 * refreshes on each change. ShowCategories rebuilds the panel from Budget.Current and skips
 * inactive groups and categories. A new entry date reloads when its month differs from
 * loadedMonth; otherwise the date only passes to each category row. Closing the order dialog
 * rebuilds the rows.
 */
using System;
using System.Windows.Forms;
using PrinoTia.ExpressBudget.Controls;
using PrinoTia.ExpressBudget.Model.Entities;

namespace PrinoTia.ExpressBudget
{
    /// <summary>
    /// The main window: the stored budget's active category groups in their order, a row for each
    /// active category, the budget's totals and the date that new entries are made on.
    /// </summary>
    public class BudgetForm : DevExpress.XtraEditors.XtraForm
    {
        #region Private Fields

        private MenuStrip mainMenuStrip;
        private ToolStripMenuItem setOrderMenuItem;
        private ToolStripMenuItem registerMenuItem;
        private DevExpress.XtraEditors.LabelControl entryDateLabel;
        private DateTimePicker entryDatePicker;
        private DevExpress.XtraEditors.LabelControl totalsLabel;
        private FlowLayoutPanel categoryPanel;
        /// <summary>
        /// First day of the month now loaded. The entry date handler compares against it to choose
        /// between reloading and only moving the entry date.
        /// </summary>
        private DateTime loadedMonth;

        #endregion Private Fields

        private void InitializeComponent()
        {
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.setOrderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.entryDateLabel = new DevExpress.XtraEditors.LabelControl();
            this.entryDatePicker = new System.Windows.Forms.DateTimePicker();
            this.totalsLabel = new DevExpress.XtraEditors.LabelControl();
            this.categoryPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setOrderMenuItem,
            this.registerMenuItem});
            this.mainMenuStrip.Name = "mainMenuStrip";
            // 
            // setOrderMenuItem
            // 
            this.setOrderMenuItem.Name = "setOrderMenuItem";
            this.setOrderMenuItem.Text = "Set Order";
            this.setOrderMenuItem.Click += new System.EventHandler(this.setOrderMenuItem_Click);
            // 
            // registerMenuItem
            // 
            this.registerMenuItem.Name = "registerMenuItem";
            this.registerMenuItem.Text = "Register";
            this.registerMenuItem.Click += new System.EventHandler(this.registerMenuItem_Click);
            // 
            // entryDateLabel
            // 
            this.entryDateLabel.Location = new System.Drawing.Point(12, 34);
            this.entryDateLabel.Name = "entryDateLabel";
            this.entryDateLabel.Text = "Entry Date:";
            // 
            // entryDatePicker
            // 
            this.entryDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.entryDatePicker.Location = new System.Drawing.Point(90, 30);
            this.entryDatePicker.Name = "entryDatePicker";
            this.entryDatePicker.Size = new System.Drawing.Size(100, 20);
            this.entryDatePicker.TabIndex = 0;
            this.entryDatePicker.ValueChanged += new System.EventHandler(this.entryDatePicker_ValueChanged);
            // 
            // totalsLabel
            // 
            this.totalsLabel.Location = new System.Drawing.Point(12, 60);
            this.totalsLabel.Name = "totalsLabel";
            // 
            // categoryPanel
            // 
            this.categoryPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.categoryPanel.AutoScroll = true;
            this.categoryPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.categoryPanel.Location = new System.Drawing.Point(12, 84);
            this.categoryPanel.Name = "categoryPanel";
            this.categoryPanel.Size = new System.Drawing.Size(490, 470);
            this.categoryPanel.TabIndex = 1;
            this.categoryPanel.WrapContents = false;
            // 
            // BudgetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(514, 566);
            this.Controls.Add(this.categoryPanel);
            this.Controls.Add(this.totalsLabel);
            this.Controls.Add(this.entryDatePicker);
            this.Controls.Add(this.entryDateLabel);
            this.Controls.Add(this.mainMenuStrip);
            this.MainMenuStrip = this.mainMenuStrip;
            this.Name = "BudgetForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ExpressBudget";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region Constructor

        public BudgetForm()
        {
            InitializeComponent();

            // Runs after InitializeComponent because LoadBudget reads the picker and fills the
            // label and panel that it creates.
            LoadBudget();
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Loads the stored budget for the month of the entry date and shows it.
        /// </summary>
        private void LoadBudget()
        {
            // The day is set to 1 so that only year and month count: a picker on the 17th of a
            // month loads that month from its 1st.
            loadedMonth = new DateTime(entryDatePicker.Value.Year, entryDatePicker.Value.Month, 1);
            Budget budget = Budget.GetAll().SortByBudgetId()[0];
            budget.LoadData(loadedMonth);
            // The handler is detached from the previous budget, so that budget no longer refreshes
            // the totals once another one replaces it.
            if (Budget.Current != null)
            {
                Budget.Current.PropertyChanged -= budget_PropertyChanged;
            }
            // Budget.Current is set before the display calls because ShowTotals and ShowCategories
            // read it, not the local.
            Budget.Current = budget;
            budget.PropertyChanged += budget_PropertyChanged;
            ShowTotals();
            ShowCategories();
        }

        private void ShowTotals()
        {
            Budget budget = Budget.Current;
            totalsLabel.Text = String.Format("Budgeted: {0:N2}    Spent: {1:N2}    Remaining: {2:N2}    Available Income: {3:N2}",
                budget.Amount, budget.Spent, budget.Remaining, budget.AvailableIncome);
        }

        /// <summary>
        /// Shows each active category group in its order, with a row for each active category.
        /// </summary>
        private void ShowCategories()
        {
            // Layout is suspended while the rows are cleared and rebuilt, so the panel lays out
            // once at ResumeLayout.
            categoryPanel.SuspendLayout();
            // Disposing a row takes it out of the panel, so the rows are disposed from the last.
            for (int i = categoryPanel.Controls.Count - 1; i >= 0; i--)
            {
                categoryPanel.Controls[i].Dispose();
            }

            foreach (CategoryGroup group in Budget.Current.CategoryGroupCollection)
            {
                if (group.InActive)
                {
                    continue;
                }

                DevExpress.XtraEditors.LabelControl groupLabel = new DevExpress.XtraEditors.LabelControl();
                groupLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
                groupLabel.Appearance.Options.UseFont = true;
                groupLabel.Text = group.Description;
                categoryPanel.Controls.Add(groupLabel);

                foreach (Category category in group.CategoryCollection)
                {
                    if (category.InActive)
                    {
                        continue;
                    }

                    CategoryControl categoryControl = new CategoryControl();
                    categoryControl.DataSource = category;
                    // .Date drops the picker's time of day, so entries carry the date alone.
                    categoryControl.EntryDate = entryDatePicker.Value.Date;
                    categoryPanel.Controls.Add(categoryControl);
                }
            }
            categoryPanel.ResumeLayout();
        }

        #endregion Private Methods

        #region Event Handling

        /// <summary>
        /// Any change the current budget reports, whatever the property, redraws the whole totals
        /// line.
        /// </summary>
        private void budget_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ShowTotals();
        }

        /// <summary>
        /// A date in another month loads that month; otherwise new entries take the new date.
        /// </summary>
        private void entryDatePicker_ValueChanged(object sender, EventArgs e)
        {
            if (entryDatePicker.Value.Year != loadedMonth.Year || entryDatePicker.Value.Month != loadedMonth.Month)
            {
                LoadBudget();
                return;
            }

            // Group labels are passed over; only category rows take the new date.
            foreach (Control control in categoryPanel.Controls)
            {
                CategoryControl categoryControl = control as CategoryControl;
                if (categoryControl != null)
                {
                    categoryControl.EntryDate = entryDatePicker.Value.Date;
                }
            }
        }

        private void setOrderMenuItem_Click(object sender, EventArgs e)
        {
            // ShowDialog leaves a modal form undisposed, hence the explicit Dispose. The rows are
            // rebuilt afterwards so that a changed order shows.
            CategoryOrderForm orderForm = new CategoryOrderForm();
            orderForm.ShowDialog(this);
            orderForm.Dispose();
            ShowCategories();
        }

        private void registerMenuItem_Click(object sender, EventArgs e)
        {
            RegistrationForm registrationForm = new RegistrationForm();
            registrationForm.ShowDialog(this);
            registrationForm.Dispose();
        }

        #endregion Event Handling
    }
}
