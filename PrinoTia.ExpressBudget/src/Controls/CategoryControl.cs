/*
 * A Windows Forms user control that shows one Category's description, budgeted amount and
 * remaining amount through a binding source, and turns a typed amount into a new Debit in that
 * category's collection. Assigning DataSource binds the category and subscribes to its property
 * changes, which switch the "Transfer Funds" popup item on when Remaining goes negative and off
 * otherwise. Clicking the history label either expands the control to list one DebitControl per
 * debit in a scroll panel, or shrinks it back to one row. Subscribers to the ShowingDebits event
 * can veto filling that list.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Properties;
using PrinoTia.ExpressBudget.Forms;

namespace PrinoTia.ExpressBudget.Controls
{
	/// <summary>
	/// Contains all the related controls for displaying and modifying a category.
	/// </summary>
	public class CategoryControl : DevExpress.XtraEditors.XtraUserControl
	{
		#region CONTROLS

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.LabelControl categoryLabelControl;
		private System.Windows.Forms.BindingSource categoryBindingSource;
		private DevExpress.XtraEditors.CalcEdit debitCalcEdit;
		private DevExpress.XtraEditors.TextEdit remainingTextEdit;
		private BindingSource debitCollectionBindingSource;
		private DevExpress.XtraEditors.SimpleButton deleteButton;
		private DevExpress.XtraEditors.PanelControl debitPanel;
		private DevExpress.XtraEditors.XtraScrollableControl debitScrollControl;
		private DevExpress.XtraEditors.TextEdit amountTextEdit;
		private DevExpress.XtraEditors.LabelControl detailsLabel;
		private DevExpress.XtraBars.PopupMenu categoryPopupMenu;
		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarButtonItem transferBarButtonItem;

		#endregion

		#region CONSTRUCTORS/DESTRUCTORS

		/// <summary>
		/// Initializes a new instance of the <see cref="CategoryControl"/> class.
		/// </summary>
		public CategoryControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The control starts collapsed to a single row of 24 pixels, overriding the designer's
			// height of 80.
			this.Height = defaultHeight;
		}

		#endregion

		#region DISPOSE METHOD

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region WINDOWS FORM DESIGNER GENERATED CODE
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem2 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip3 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem3 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem3 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip4 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem4 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem4 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip5 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem5 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem5 = new DevExpress.Utils.ToolTipItem();
            this.categoryLabelControl = new DevExpress.XtraEditors.LabelControl();
            this.categoryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.debitCalcEdit = new DevExpress.XtraEditors.CalcEdit();
            this.remainingTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.deleteButton = new DevExpress.XtraEditors.SimpleButton();
            this.debitPanel = new DevExpress.XtraEditors.PanelControl();
            this.debitScrollControl = new DevExpress.XtraEditors.XtraScrollableControl();
            this.amountTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.detailsLabel = new DevExpress.XtraEditors.LabelControl();
            this.debitCollectionBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.categoryPopupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.transferBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            ((System.ComponentModel.ISupportInitialize)(this.categoryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.debitCalcEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.remainingTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.debitPanel)).BeginInit();
            this.debitPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.amountTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.debitCollectionBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryPopupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // categoryLabelControl
            // 
            this.categoryLabelControl.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.categoryBindingSource, "Description", true));
            this.categoryLabelControl.Location = new System.Drawing.Point(4, 4);
            this.categoryLabelControl.Name = "categoryLabelControl";
            this.barManager1.SetPopupContextMenu(this.categoryLabelControl, this.categoryPopupMenu);
            this.categoryLabelControl.Size = new System.Drawing.Size(83, 13);
            this.categoryLabelControl.TabIndex = 0;
            this.categoryLabelControl.Text = "[Category Name]";
            // 
            // categoryBindingSource
            // 
            this.categoryBindingSource.DataSource = typeof(PrinoTia.ExpressBudget.Model.Entities.Category);
            // 
            // debitCalcEdit
            // 
            this.debitCalcEdit.Location = new System.Drawing.Point(196, 3);
            this.debitCalcEdit.Name = "debitCalcEdit";
            this.barManager1.SetPopupContextMenu(this.debitCalcEdit, this.categoryPopupMenu);
            this.debitCalcEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus)});
            this.debitCalcEdit.Properties.NullValuePrompt = "Enter Transaction";
            this.debitCalcEdit.Properties.Precision = 2;
            this.debitCalcEdit.Properties.ValidateOnEnterKey = true;
            this.debitCalcEdit.Size = new System.Drawing.Size(116, 20);
            toolTipTitleItem1.Text = "Transaction Amount";
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = "Enter the amount of the transaction here. If you are entering an additional income" +
                ", just enter the amount in its negative form i.e. (Amount * -1)";
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.debitCalcEdit.SuperTip = superToolTip1;
            this.debitCalcEdit.TabIndex = 2;
            this.debitCalcEdit.Enter += new System.EventHandler(this.edit_Enter);
            this.debitCalcEdit.Validated += new System.EventHandler(this.debitCalcEdit_Validated);
            // 
            // remainingTextEdit
            // 
            this.remainingTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", this.categoryBindingSource, "Remaining", true));
            this.remainingTextEdit.Location = new System.Drawing.Point(318, 3);
            this.remainingTextEdit.Name = "remainingTextEdit";
            this.barManager1.SetPopupContextMenu(this.remainingTextEdit, this.categoryPopupMenu);
            this.remainingTextEdit.Properties.ReadOnly = true;
            this.remainingTextEdit.Size = new System.Drawing.Size(70, 20);
            toolTipTitleItem2.Text = "Remaining Amount";
            toolTipItem2.LeftIndent = 6;
            toolTipItem2.Text = "Shows the total amount of remaining money in this category.";
            superToolTip2.Items.Add(toolTipTitleItem2);
            superToolTip2.Items.Add(toolTipItem2);
            this.remainingTextEdit.SuperTip = superToolTip2;
            this.remainingTextEdit.TabIndex = 3;
            this.remainingTextEdit.TabStop = false;
            // 
            // deleteButton
            // 
            this.deleteButton.Location = new System.Drawing.Point(368, 54);
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Size = new System.Drawing.Size(87, 23);
            toolTipTitleItem3.Text = "Delete Checked Transactions";
            toolTipItem3.LeftIndent = 6;
            toolTipItem3.Text = "Click this button to delete any checked transactions. This operation can not be u" +
                "ndone.";
            superToolTip3.Items.Add(toolTipTitleItem3);
            superToolTip3.Items.Add(toolTipItem3);
            this.deleteButton.SuperTip = superToolTip3;
            this.deleteButton.TabIndex = 6;
            this.deleteButton.Text = "Delete Checked";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // debitPanel
            // 
            this.debitPanel.Controls.Add(this.debitScrollControl);
            this.debitPanel.Location = new System.Drawing.Point(257, 29);
            this.debitPanel.Name = "debitPanel";
            this.debitPanel.Size = new System.Drawing.Size(200, 23);
            this.debitPanel.TabIndex = 7;
            // 
            // debitScrollControl
            // 
            this.debitScrollControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.debitScrollControl.FireScrollEventOnMouseWheel = true;
            this.debitScrollControl.Location = new System.Drawing.Point(2, 2);
            this.debitScrollControl.Name = "debitScrollControl";
            this.debitScrollControl.Size = new System.Drawing.Size(196, 19);
            this.debitScrollControl.TabIndex = 0;
            // 
            // amountTextEdit
            // 
            this.amountTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", this.categoryBindingSource, "Amount", true));
            this.amountTextEdit.Location = new System.Drawing.Point(120, 3);
            this.amountTextEdit.Name = "amountTextEdit";
            this.barManager1.SetPopupContextMenu(this.amountTextEdit, this.categoryPopupMenu);
            this.amountTextEdit.Properties.ReadOnly = true;
            this.amountTextEdit.Size = new System.Drawing.Size(70, 20);
            toolTipTitleItem4.Text = "Budgeted Amount";
            toolTipItem4.LeftIndent = 6;
            toolTipItem4.Text = "Shows the budgeted amount for this category.";
            superToolTip4.Items.Add(toolTipTitleItem4);
            superToolTip4.Items.Add(toolTipItem4);
            this.amountTextEdit.SuperTip = superToolTip4;
            this.amountTextEdit.TabIndex = 8;
            this.amountTextEdit.TabStop = false;
            // 
            // detailsLabel
            // 
            this.detailsLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline);
            this.detailsLabel.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.detailsLabel.Appearance.Options.UseFont = true;
            this.detailsLabel.Appearance.Options.UseForeColor = true;
            this.detailsLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.detailsLabel.Location = new System.Drawing.Point(394, 4);
            this.detailsLabel.Name = "detailsLabel";
            this.barManager1.SetPopupContextMenu(this.detailsLabel, this.categoryPopupMenu);
            this.detailsLabel.Size = new System.Drawing.Size(63, 13);
            toolTipTitleItem5.Text = "Toggle History";
            toolTipItem5.LeftIndent = 6;
            toolTipItem5.Text = "Click here to show/hide the transaction history for this category.";
            superToolTip5.Items.Add(toolTipTitleItem5);
            superToolTip5.Items.Add(toolTipItem5);
            this.detailsLabel.SuperTip = superToolTip5;
            this.detailsLabel.TabIndex = 9;
            this.detailsLabel.Text = "Show History";
            this.detailsLabel.Click += new System.EventHandler(this.detailsLabel_Click);
            // 
            // debitCollectionBindingSource
            // 
            this.debitCollectionBindingSource.DataMember = "DebitCollection";
            this.debitCollectionBindingSource.DataSource = this.categoryBindingSource;
            // 
            // categoryPopupMenu
            // 
            this.categoryPopupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.transferBarButtonItem)});
            this.categoryPopupMenu.Manager = this.barManager1;
            this.categoryPopupMenu.Name = "categoryPopupMenu";
            // 
            // transferBarButtonItem
            // 
            this.transferBarButtonItem.Caption = "Transfer Funds";
            this.transferBarButtonItem.Id = 0;
            this.transferBarButtonItem.Name = "transferBarButtonItem";
            this.transferBarButtonItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.transferBarButtonItem_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.transferBarButtonItem});
            this.barManager1.MaxItemId = 1;
            // 
            // CategoryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.detailsLabel);
            this.Controls.Add(this.amountTextEdit);
            this.Controls.Add(this.debitPanel);
            this.Controls.Add(this.deleteButton);
            this.Controls.Add(this.remainingTextEdit);
            this.Controls.Add(this.debitCalcEdit);
            this.Controls.Add(this.categoryLabelControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "CategoryControl";
            this.barManager1.SetPopupContextMenu(this, this.categoryPopupMenu);
            this.Size = new System.Drawing.Size(460, 80);
            ((System.ComponentModel.ISupportInitialize)(this.categoryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.debitCalcEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.remainingTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.debitPanel)).EndInit();
            this.debitPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.amountTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.debitCollectionBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.categoryPopupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region PRIVATE/PROTECTED VARIABLES

		/// <summary>
		/// Collapsed height, also used by PopulateDebits when the category has no debits.
		/// </summary>
		private int defaultHeight = 24;
		/// <summary>
		/// Stamped on each new debit and passed to the transfer form; it stays at the DateTime
		/// default until a caller sets EntryDate.
		/// </summary>
		private DateTime entryDate;
		/// <summary>
		/// Tracks whether the history is expanded; debit entry rebuilds the list only while this is
		/// true.
		/// </summary>
		private bool detailsShowing = false;

		#endregion

		#region PUBLIC PROPERTIES

		/// <summary>
		/// Gets the control's data source.
		/// </summary>
		/// <value>The control's data source.</value>
		public Category DataSource
		{
			get { return this.categoryBindingSource.DataSource as Category; }
			set
			{
				// debitCollectionBindingSource uses this binding source as its own data source, so
				// it follows the new category through its DebitCollection member.
				this.categoryBindingSource.DataSource = value;
				value.PropertyChanged += new PropertyChangedEventHandler( value_PropertyChanged );
				// The transfer item is only meant for an overdrawn category, so a Remaining of
				// zero or more disables it; a negative value leaves the item's current state.
				if( value.Remaining >= 0 )
					this.transferBarButtonItem.Enabled = false;
				// With descriptions enabled, the history panel widens from 200 pixels at x = 257
				// to 448 pixels at x = 9, nearly the full 460-pixel control.
				if( this.DataSource.EnableDebitDescription )
				{
					this.debitPanel.Width = 448;
					this.debitPanel.Left = 9;
				}
			}
		}

		/// <summary>
		/// Gets the date the debits should be entered with.
		/// </summary>
		/// <value>The date the debits should be entered with.</value>
		public DateTime EntryDate
		{
			get { return this.entryDate; }
			set
			{
				if( entryDate == value )
					return;
				this.entryDate = value;
			}
		}

		#endregion

		#region PUBLIC EVENTS

		/// <summary>
		/// Raised by ShowDebits before the list is filled; setting Cancel skips filling it, but the
		/// label still reads "Hide History".
		/// </summary>
		public event CancelEventHandler ShowingDebits;

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Hides the debits.
		/// </summary>
		public virtual void HideDebits()
		{
			this.detailsShowing = false;
			this.detailsLabel.Text = "Show History";
			// The rows are not removed; shrinking the height just clips them out of view.
			this.Height = defaultHeight;
		}

		/// <summary>
		/// Shows the debits.
		/// </summary>
		public virtual void ShowDebits()
		{
			CancelEventArgs ea = new CancelEventArgs();
			OnShowingDebits( ea );
			this.detailsLabel.Text = "Hide History";
			// Repaints the changed label before the possibly slow population.
			this.Refresh();
			// This is set even when a handler cancels, so the next label click calls HideDebits.
			this.detailsShowing = true;
			if( ea.Cancel == false )
				this.PopulateDebits();
		}

		#endregion

		#region PROTECTED METHODS

		/// <summary>
		/// Raises the <see cref="E:ShowingDebits"/> event.
		/// </summary>
		/// <param name="ea">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		public virtual void OnShowingDebits( CancelEventArgs ea )
		{
			if( ShowingDebits != null )
				ShowingDebits( this, ea );
		}

		#endregion

		#region PRIVATE METHODS

		private void ShowTransferForm()
		{
			// The parent is repainted before the modal dialog opens over it.
			this.ParentForm.Refresh();
			this.Cursor = Cursors.WaitCursor;
			TransferForm transferForm = new TransferForm();
			transferForm.DataSource = DataSource;
			transferForm.EntryDate = this.entryDate;
			transferForm.ShowDialog( this );
			transferForm.Dispose();
			this.Cursor = Cursors.Default;
		}

		#endregion

		#region EVENT HANDLERS

		private void value_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// The name is matched with the type prefix, so other property names leave the item
			// unchanged; from then on it is enabled exactly while Remaining is negative.
			if( e.PropertyName == "Category.Remaining" )
				if( this.DataSource.Remaining < 0 )
					this.transferBarButtonItem.Enabled = true;
				else
					this.transferBarButtonItem.Enabled = false;
		}


		private void edit_Enter( object sender, System.EventArgs e )
		{
			// Only debitCalcEdit is wired here; CalcEdit derives from TextEdit, so the cast
			// succeeds and the whole amount is selected for overtyping.
			DevExpress.XtraEditors.TextEdit _transactionTextEdit = sender as DevExpress.XtraEditors.TextEdit;
			if( _transactionTextEdit != null )
				_transactionTextEdit.SelectAll();
		}

		private void debitCalcEdit_Validated( object sender, EventArgs e )
		{
			// An empty or zero entry adds nothing; the cast expects EditValue to hold a decimal.
			if( this.debitCalcEdit.EditValue == null || ( decimal ) this.debitCalcEdit.EditValue == 0.0M )
				return;
			Debit debit = new Debit();
			// Fields are set inside BeginEdit and committed by EndEdit below, so a failing commit
			// can be undone by removing the debit.
			debit.BeginEdit();
			debit.BudgetId = this.DataSource.BudgetId;
			debit.CategoryId = this.DataSource.CategoryId;
			debit.CategoryGroupId = this.DataSource.CategoryGroupId;
			this.DataSource.DebitCollection.Add( debit );
			if( this.DataSource.EnableDebitDescription )
			{
				DebitDescriptionForm descriptionForm = new DebitDescriptionForm();
				descriptionForm.ShowDialog( this );
				debit.Description = descriptionForm.Description;
				descriptionForm.Dispose();
			}
			// Remaining is read only after this assignment, so the funds check below sees a total
			// that includes this amount; a negative entry is kept as entered.
			debit.Amount = ( decimal ) this.debitCalcEdit.EditValue;
			// The transfer dialog opens while the debit is still uncommitted.
			if( this.DataSource.Remaining < 0 )
				if( DevExpress.XtraEditors.XtraMessageBox.Show( String.Format( Resources.MessageInsufficientFunds, Environment.NewLine ), "Insufficient Funds", MessageBoxButtons.YesNo ) == DialogResult.Yes )
					this.ShowTransferForm();
			debit.Date = this.EntryDate;
			try
			{
				debit.EndEdit();
			}
			catch( System.InvalidOperationException ex )
			{
				// A refused debit was not stored, so it leaves the category's totals too.
				this.DataSource.DebitCollection.DeleteItem( debit );
				DevExpress.XtraEditors.XtraMessageBox.Show( ex.Message );
				// The registration offer follows only an InvalidOperationException, after its
				// message is shown.
				if( DevExpress.XtraEditors.XtraMessageBox.Show( "Would you like register your copy of ExpressBudget now?", "Register Application?", MessageBoxButtons.YesNo ) == DialogResult.Yes )
				{
					RegistrationForm form = new RegistrationForm();
					form.ShowDialog( this );
					form.Dispose();
				}
			}
			catch( Exception ex )
			{
				// Any other failure removes the debit and shows its message without the
				// registration offer.
				this.DataSource.DebitCollection.DeleteItem( debit );
				DevExpress.XtraEditors.XtraMessageBox.Show( ex.Message );
			}
			// The editor is cleared whether or not the commit worked, so its "Enter Transaction"
			// prompt shows again.
			this.debitCalcEdit.EditValue = null;
			if( this.detailsShowing )
				this.PopulateDebits();
		}

		private void transferBarButtonItem_ItemClick( object sender, DevExpress.XtraBars.ItemClickEventArgs e )
		{
			this.ShowTransferForm();
		}

		private void deleteButton_Click( object sender, EventArgs e )
		{
			if( DevExpress.XtraEditors.XtraMessageBox.Show( "Are you sure you wish to delete the selected transactions?", "Confirm Deletion", MessageBoxButtons.YesNo ) == DialogResult.Yes )
			{
				// Deleting changes the collection, not the panel's children, so this loop is not
				// disturbed; every child is a DebitControl because PopulateDebits adds only those.
				foreach( DebitControl control in this.debitScrollControl.Controls )
					if( control.Checked )
						this.DataSource.DebitCollection.DeleteItem( control.DataSource );
				// Removals are persisted together before the list is rebuilt; if none remain,
				// PopulateDebits collapses the control to 24 pixels.
				this.DataSource.DebitCollection.Persist();
				this.PopulateDebits();
			}
		}

		private void PopulateDebits()
		{
			this.Cursor = Cursors.WaitCursor;
			int height = this.defaultHeight;
			// With no debits, the existing rows are left and only the height drops to the
			// collapsed value.
			if( this.DataSource.DebitCollection.Count > 0 )
			{
				// The old rows are disposed, which also takes them out of the panel, so their
				// window handles are freed.
				for( int i = this.debitScrollControl.Controls.Count - 1; i >= 0; i-- )
					this.debitScrollControl.Controls[ i ].Dispose();
				this.debitScrollControl.Controls.Clear();
				// Ten pixels of padding, to which each row's height is added.
				height = 10;
				// Sorting in place before building makes the rows follow date order.
				this.DataSource.DebitCollection.SortByDate();
				for( int i = 0; i < this.DataSource.DebitCollection.Count; i++ )
				{
					DebitControl control = new DebitControl();
					control.DataSource = this.DataSource.DebitCollection[ i ];
					// Rows stack by how many are already added: with 20-pixel rows, the third row
					// lands at y = 2 * 20 + 5 = 45.
					control.Location = new System.Drawing.Point( 5, this.debitScrollControl.Controls.Count * control.Height + 5 );
					height += control.Height;
					this.debitScrollControl.Controls.Add( control );
				}
				// Beyond 124 pixels the scroll control takes over: six 20-pixel rows give 10 + 120
				// = 130, capped to 124.
				if( height > 124 )
					this.debitPanel.Height = 124;
				else
					this.debitPanel.Height = height;
				// With the panel at top 29 and height 124, the button sits at 158, its bottom at
				// 181, and the control becomes 184 pixels tall.
				this.deleteButton.Top = this.debitPanel.Height + this.debitPanel.Top + 5;
				height = this.deleteButton.Bottom + 3;
			}
			this.Height = height;
			this.Cursor = Cursors.Default;
		}

		private void detailsLabel_Click( object sender, System.EventArgs e )
		{
			// With no debits the label does nothing, so an empty history can't be expanded.
			if( this.DataSource.DebitCollection.Count > 0 )
				if( this.detailsShowing )
					this.HideDebits();
				else
					this.ShowDebits();
		}
		#endregion
	}
}
