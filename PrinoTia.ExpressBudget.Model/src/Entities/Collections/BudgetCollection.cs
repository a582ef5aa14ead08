namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	using System.ComponentModel;
	using PrinoTia.ExpressBudget.Model.Entities;

	/// <summary>
	/// Encapsulates a collection of <see cref="PrinoTia.ExpressBudget.Model.Entities.Budget" /> instances.
	/// </summary>
	public partial class BudgetCollection : BudgetCollectionBase
	{
		#region Methods

		/// <summary>
		/// Sorts the items in the list by the BudgetId property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual BudgetCollection SortByBudgetId()
		{
			return SortByBudgetId(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the BudgetId property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual BudgetCollection SortByBudgetId(ListSortDirection sortDirection)
		{
			// Sorting happens in place and returns this same instance.
			this.Sort(new EntityComparer<Budget>("BudgetId", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the Name property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual BudgetCollection SortByName()
		{
			return SortByName(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the Name property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual BudgetCollection SortByName(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Budget>("Name", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the MonthlyIncome property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual BudgetCollection SortByMonthlyIncome()
		{
			return SortByMonthlyIncome(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the MonthlyIncome property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual BudgetCollection SortByMonthlyIncome(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Budget>("MonthlyIncome", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the YearlyIncreaseRate property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual BudgetCollection SortByYearlyIncreaseRate()
		{
			return SortByYearlyIncreaseRate(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the YearlyIncreaseRate property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual BudgetCollection SortByYearlyIncreaseRate(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Budget>("YearlyIncreaseRate", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the Flags property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual BudgetCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the Flags property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual BudgetCollection SortByFlags(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Budget>("Flags", sortDirection));
			return this;
		}
		/// <summary>
		/// Returns a <see cref="Budget" /> based 
		/// on the value of the BudgetId.
		/// </summary>
		/// <param name="budgetId">The value of the BudgetId that identifies the Budget to find.</param>
		/// <returns>A <see cref="Budget" /> instance where the BudgetId matches the specified BudgetId, or null.</returns>
		public virtual Budget FindByBudgetId(int budgetId)
		{
			// Returns the first Budget with this id, or null when none matches.
			return base.Find(item => item.BudgetId.Equals(budgetId));
		}
		/// <summary>
		/// Finds all <see cref="Budget" />s having the specified Name.
		/// </summary>
		/// <param name="name">The Name to search for.</param>
		/// <returns>A <see cref="BudgetCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual BudgetCollection FindByName(string name)
		{
			// Matching ignores case and outer whitespace, and null matches only null.
			return base.FindAll( delegate(Budget item) { if(item.Name == null || name == null) { if(item.Name == null && name == null) return true; return false; } return item.Name.ToLower().Trim().Equals(name.ToLower().Trim()); } ) as BudgetCollection;
		}
		/// <summary>
		/// Finds all <see cref="Budget" />s having the specified MonthlyIncome.
		/// </summary>
		/// <param name="monthlyIncome">The MonthlyIncome to search for.</param>
		/// <returns>A <see cref="BudgetCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual BudgetCollection FindByMonthlyIncome(decimal monthlyIncome)
		{
			// Decimal Equals compares numeric value, so 100.0 matches 100.00.
			return base.FindAll( delegate(Budget item) { return item.MonthlyIncome.Equals(monthlyIncome); } ) as BudgetCollection;
		}
		/// <summary>
		/// Finds all <see cref="Budget" />s having the specified YearlyIncreaseRate.
		/// </summary>
		/// <param name="yearlyIncreaseRate">The YearlyIncreaseRate to search for.</param>
		/// <returns>A <see cref="BudgetCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual BudgetCollection FindByYearlyIncreaseRate(decimal yearlyIncreaseRate)
		{
			return base.FindAll( delegate(Budget item) { return item.YearlyIncreaseRate.Equals(yearlyIncreaseRate); } ) as BudgetCollection;
		}
		/// <summary>
		/// Finds all <see cref="Budget" />s having the specified Flags.
		/// </summary>
		/// <param name="flags">The Flags to search for.</param>
		/// <returns>A <see cref="BudgetCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual BudgetCollection FindByFlags(int flags)
		{
			return base.FindAll( delegate(Budget item) { return item.Flags.Equals(flags); } ) as BudgetCollection;
		}
		#endregion
	}
}
