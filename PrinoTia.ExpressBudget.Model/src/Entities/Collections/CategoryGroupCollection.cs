namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	using System.ComponentModel;
	using PrinoTia.ExpressBudget.Model.Entities;

	/// <summary>
	/// Encapsulates a collection of <see cref="PrinoTia.ExpressBudget.Model.Entities.CategoryGroup" /> instances.
	/// </summary>
	public partial class CategoryGroupCollection : CategoryGroupCollectionBase
	{
		#region Methods

		/// <summary>
		/// Sorts the items in the list by the CategoryGroupId property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual CategoryGroupCollection SortByCategoryGroupId()
		{
			return SortByCategoryGroupId(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the CategoryGroupId property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual CategoryGroupCollection SortByCategoryGroupId(ListSortDirection sortDirection)
		{
			// Sorting happens in place and returns this same instance, so calls can be chained.
			this.Sort(new EntityComparer<CategoryGroup>("CategoryGroupId", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the BudgetId property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual CategoryGroupCollection SortByBudgetId()
		{
			return SortByBudgetId(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the BudgetId property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual CategoryGroupCollection SortByBudgetId(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<CategoryGroup>("BudgetId", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the Description property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual CategoryGroupCollection SortByDescription()
		{
			return SortByDescription(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the Description property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual CategoryGroupCollection SortByDescription(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<CategoryGroup>("Description", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the SortOrder property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual CategoryGroupCollection SortBySortOrder()
		{
			return SortBySortOrder(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the SortOrder property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual CategoryGroupCollection SortBySortOrder(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<CategoryGroup>("SortOrder", sortDirection));
			return this;
		}
		/// <summary>
		/// Sorts the items in the list by the Flags property in ascending order.
		/// </summary>
		/// <returns>A reference to the current collection.</returns>
		public virtual CategoryGroupCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		/// <summary>
		/// Sorts the strongly typed collection by the Flags property.
		/// </summary>
		/// <param name="sortDirection">The direction in which to sort.</param>
		/// <returns>A null reference if empty, otherwise a sorted collection.</returns>
		public virtual CategoryGroupCollection SortByFlags(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<CategoryGroup>("Flags", sortDirection));
			return this;
		}
		/// <summary>
		/// Returns a <see cref="CategoryGroup" /> based 
		/// on the value of the CategoryGroupId.
		/// </summary>
		/// <param name="categoryGroupId">The value of the CategoryGroupId that identifies the CategoryGroup to find.</param>
		/// <returns>A <see cref="CategoryGroup" /> instance where the CategoryGroupId matches the specified CategoryGroupId, or null.</returns>
		public virtual CategoryGroup FindByCategoryGroupId(int categoryGroupId)
		{
			// Returns the first match, or null when none matches.
			return base.Find(item => item.CategoryGroupId.Equals(categoryGroupId));
		}
		/// <summary>
		/// Finds all <see cref="CategoryGroup" />s having the specified BudgetId.
		/// </summary>
		/// <param name="budgetId">The BudgetId to search for.</param>
		/// <returns>A <see cref="CategoryGroupCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual CategoryGroupCollection FindByBudgetId(int budgetId)
		{
			// The cast relies on CreateList producing a CategoryGroupCollection, otherwise the
			// result is null.
			return base.FindAll( delegate(CategoryGroup item) { return item.BudgetId.Equals(budgetId); } ) as CategoryGroupCollection;
		}
		/// <summary>
		/// Finds all <see cref="CategoryGroup" />s having the specified Description.
		/// </summary>
		/// <param name="description">The Description to search for.</param>
		/// <returns>A <see cref="CategoryGroupCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual CategoryGroupCollection FindByDescription(string description)
		{
			// Matching ignores case and outer whitespace, and null matches only null. For example,
			// " Food" matches "food".
			return base.FindAll( delegate(CategoryGroup item) { if(item.Description == null || description == null) { if(item.Description == null && description == null) return true; return false; } return item.Description.ToLower().Trim().Equals(description.ToLower().Trim()); } ) as CategoryGroupCollection;
		}
		/// <summary>
		/// Finds all <see cref="CategoryGroup" />s having the specified SortOrder.
		/// </summary>
		/// <param name="sortOrder">The SortOrder to search for.</param>
		/// <returns>A <see cref="CategoryGroupCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual CategoryGroupCollection FindBySortOrder(int sortOrder)
		{
			return base.FindAll( delegate(CategoryGroup item) { return item.SortOrder.Equals(sortOrder); } ) as CategoryGroupCollection;
		}
		/// <summary>
		/// Finds all <see cref="CategoryGroup" />s having the specified Flags.
		/// </summary>
		/// <param name="flags">The Flags to search for.</param>
		/// <returns>A <see cref="CategoryGroupCollection" /> containing the results of the search, otherwise the collection is empty.</returns>
		public virtual CategoryGroupCollection FindByFlags(int flags)
		{
			return base.FindAll( delegate(CategoryGroup item) { return item.Flags.Equals(flags); } ) as CategoryGroupCollection;
		}
		#endregion
	}
}
