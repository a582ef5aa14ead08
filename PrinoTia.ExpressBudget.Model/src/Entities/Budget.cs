using System;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	/// <summary>
	/// This class represents an object of type 'Budget'.
	/// </summary>
	[Serializable]
	public class Budget : BudgetBase
	{
		private static Budget current;

		/// <summary>
		/// Setting this always raises CurrentChanged, even when the same budget is assigned again.
		/// </summary>
		public static Budget Current
		{
			get { return current; }
			set 
			{
				current = value;
				OnCurrentChanged(new EventArgs());
			}
		}
		#region properties
		/// <summary>
		/// Gets the total amount that has been spent for the entire budget.
		/// </summary>
		/// <value>The total amount that has been spent for the entire budget.</value>
		public decimal Spent
		{
			// Spent, Amount and Remaining all go through CategoryGroupCollection, so reading them
			// can trigger the lazy load.
			get {return this.CategoryGroupCollection.TotalSpent;}
		}

		/// <summary>
		/// Gets the total amount for the entire budget.
		/// </summary>
		/// <value>The total amount for the entire budget.</value>
		public decimal Amount
		{
			get {return this.CategoryGroupCollection.TotalAmount;}
		}

		/// <summary>
		/// Gets the total remaining amount for the entire budget.
		/// </summary>
		/// <value>The total remaining amount for the entire budget.</value>
		public decimal Remaining
		{
			get {return this.CategoryGroupCollection.TotalRemaining;}
		}

		/// <summary>
		/// Gets the total available income amount for the entire budget.
		/// </summary>
		/// <value>The total available income amount for the entire budget.</value>
		public decimal AvailableIncome
		{
			// Income left after planned amounts, for example 3000 - 2750 = 250. The result is
			// negative when the plan is more than the income.
			get {return this.MonthlyIncome - this.Amount;}
		}
		#endregion

		#region Collections

		/// <summary>
		/// Gets the <see cref="CategoryGroupCollection" /> collection of
		/// <see cref="CategoryGroup" /> objects
		/// related to this <see cref="Budget" />
		/// </summary>
		public override CategoryGroupCollection CategoryGroupCollection
		{
			get
			{
				return base.CategoryGroupCollection;
			}
			set
			{
				// Handlers are attached after the base stores the value; the getter lazy-loads and
				// routes back here. A null value throws at the foreach.
				base.CategoryGroupCollection = value;
				
				// Assigning the same collection again subscribes the handlers a second time, so
				// each event is then raised twice.
				foreach(CategoryGroup item in this.CategoryGroupCollection)
				{
					item.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
				}
				this.CategoryGroupCollection.Added+=new PrinoTia.ExpressBudget.Model.Entities.Collections.AddedEventHandler(CategoryGroupCollection_Added);
				this.CategoryGroupCollection.ListChanged+=new System.ComponentModel.ListChangedEventHandler(CategoryGroupCollection_ListChanged);
			}
		}
		#endregion

		#region LoadData Method

		/// <summary>
		/// Loads the budget data for the specified date.
		/// </summary>
		/// <param name="date">The date to use to display the data</param>
		public virtual void LoadData(DateTime date)
		{
			// this will help with sorting and performance
			this.CategoryGroupCollection.SortBySortOrder();
			// Groups are sorted before the loop and categories by description, so the budget's
			// flat CategoryCollection ends up in display order.
			foreach (CategoryGroup item in this.CategoryGroupCollection)
			{
				item.CategoryCollection.SortByDescription();
				foreach (Category category in item.CategoryCollection)
				{
					// Add category to the budget
					this.IsDbOperating = true;
					this.CategoryCollection.Add(category);
					this.IsDbOperating = false;
					
					// Load category debits and transfers
					category.DebitCollection = ServiceLocator.Instance.DebitProvider.GetByCategoryIdAndMonth(category.CategoryId, date);
					category.TransferCollection = ServiceLocator.Instance.TransferProvider.GetByCategoryIdAndMonth(category.CategoryId, date);
				}
			}
			// Raised once after the whole load instead of once per category.
			OnPropertyChanged("Budget.Spent");
			OnPropertyChanged("Budget.Remaining");
		}
		#endregion

		#region Event Handlers
		private void CategoryGroupCollection_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			// Deletions only raise the totals; additions are covered by the Added handler, which
			// hooks the new group's PropertyChanged.
			if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemDeleted)
			{
				OnPropertyChanged("Budget.Amount");
				OnPropertyChanged("Budget.Spent");
				OnPropertyChanged("Budget.Remaining");
			}
		}

		private void CategoryGroupCollection_Added(object sender, PrinoTia.ExpressBudget.Model.Entities.Collections.AddedEventArgs e)
		{
			e.Entity.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
		}

		private void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// InActive appears in both conditions because hiding a group changes totals and
			// available income alike.
			if (e.PropertyName == "CategoryGroup.Remaining" ||
				e.PropertyName == "CategoryGroup.InActive")
			{
				OnPropertyChanged("Budget.Amount");
				OnPropertyChanged("Budget.Spent");
				OnPropertyChanged("Budget.Remaining");
			}
			if (e.PropertyName == "CategoryGroup.Amount" ||
				e.PropertyName == "CategoryGroup.InActive")
			{
				OnPropertyChanged("Budget.AvailableIncome");
			}
		}
		#endregion

		#region Events

		#region CurrentChanged
		
		/// <summary>
		/// Represents the Budget.CurrentChanged event
		/// 
		/// <para>Description: Occurs whenever the application budget has been changed.</para>
		/// </summary>
		public static event EventHandler CurrentChanged;

		/// <summary>
		/// Fires the CurrentChanged event if it has subscribers.
		/// </summary>
		private static void OnCurrentChanged(EventArgs ea)
		{
			if (CurrentChanged != null)
			{
				// Static event, so the sender is null; handlers read Budget.Current to find the
				// new value.
				CurrentChanged(null, ea);
			}
		}
		#endregion
		#endregion

		#region Flag Methods
		
		#region Flag Enums

		/// <summary>
		/// This enum represents the bit positions used for the Flags property
		/// </summary>
		private enum BudgetFlags : int
		{
			/// <summary>
			/// SampleBudget of type Boolean
			/// </summary>
			SampleBudget = 1					
		}
		#endregion

		/// <summary>
		/// Gets or sets the <see cref="Budget.BudgetFlags.SampleBudget"/> flag for the Flags property. 
		/// </summary>
		/// <value><c>true</c> to switch on, <c>false</c> to switch off.</value>
		public bool SampleBudget
		{
			get { return IsBitSet(this.Flags, (int)Budget.BudgetFlags.SampleBudget); }
			set 
			{ 
				// Flipping the bit only when the value differs makes ToggleBit act as set or
				// clear, and other bits are left as they are.
				if (this.SampleBudget != value) this.Flags = ToggleBit(this.Flags, (int)Budget.BudgetFlags.SampleBudget);
			}
		}
		#endregion
	}
}
