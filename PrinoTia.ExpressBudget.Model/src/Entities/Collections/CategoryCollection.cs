/*
 * Adds budget-level arithmetic, ordering and lookup to a list of Category entities. Each of the
 * three totals walks the underlying Items and sums one figure over the categories whose InActive
 * is false. A deactivated category therefore stays in the list but adds nothing to any total.
 * Every SortBy method builds an EntityComparer keyed by a property-name string and returns the
 * collection itself, so a sort can be chained with a lookup. The FindBy methods pass an anonymous
 * predicate to the inherited Find or FindAll.
 */
using System.ComponentModel;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Represents a collection of objects of type Category
	/// </summary>
	public class CategoryCollection : CategoryCollectionBase
	{
		#region Properties
		
		/// <summary>
		/// Gets the total amount.
		/// </summary>
		/// <value>The total amount.</value>
		public decimal TotalAmount
		{
			get
			{
				// The sum starts at zero, so an empty collection, or one holding only inactive
				// categories, yields 0.00. Example: active categories with Amounts of 100 and 25,
				// plus an inactive one with 50, give 125.
				decimal total = 0.00m;
				foreach (Category category in this.Items)
				{
					if (!category.InActive) total += category.Amount;
				}
				return total;
			}
		}
		
		/// <summary>
		/// Gets the total spent.
		/// </summary>
		/// <value>The total spent.</value>
		public decimal TotalSpent
		{
			get
			{
				decimal total = 0.00m;
				foreach (Category category in this.Items)
				{
					// Uses the same InActive filter as TotalAmount, so spending on inactive
					// categories is left out and the totals cover the same set of categories.
					if (!category.InActive) total += category.Spent;
				}
				return total;
			}
		}
		
		/// <summary>
		/// Gets the total remaining.
		/// </summary>
		/// <value>The total remaining.</value>
		public decimal TotalRemaining
		{
			get
			{
				decimal total = 0.00m;
				foreach (Category category in this.Items)
				{
					// The result is the sum of each active category's own Remaining value,
					// whatever that property computes. It is not TotalAmount minus TotalSpent
					// worked out here.
					if (!category.InActive) total += category.Remaining;
				}
				return total;
			}
		}
		
		#endregion
		
		#region Sorting methods
		public CategoryCollection SortByFullCategoryName()
		{
			// The comparer is keyed by a property-name string, so a misspelled or renamed Category
			// property is not caught by the compiler. Unlike the other sorts, this one has no
			// direction overload and is not virtual.
			this.Sort( new EntityComparer<Category>("FullCategoryName"));
			return this;
		}

		public virtual CategoryCollection SortByCategoryId()
		{
			// The parameterless overloads all default to ascending order.
			return SortByCategoryId(ListSortDirection.Ascending);
		}

		public virtual CategoryCollection SortByCategoryId(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Category> comparer = new EntityComparer<Entities.Category>("CategoryId", sortDirection);
			// The same instance is returned after sorting, so a call such as
			// SortByCategoryId().FindByCategoryId(id) works on the reordered list.
			this.Sort(comparer);
			return this;
		}

		public virtual CategoryCollection SortByCategoryGroupId()
		{
			return SortByCategoryGroupId(ListSortDirection.Ascending);
		}

		public virtual CategoryCollection SortByCategoryGroupId(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Category> comparer = new EntityComparer<Entities.Category>("CategoryGroupId", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual CategoryCollection SortByBudgetId()
		{
			return SortByBudgetId(ListSortDirection.Ascending);
		}

		public virtual CategoryCollection SortByBudgetId(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Category> comparer = new EntityComparer<Entities.Category>("BudgetId", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual CategoryCollection SortByDescription()
		{
			return SortByDescription(ListSortDirection.Ascending);
		}

		public virtual CategoryCollection SortByDescription(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Category> comparer = new EntityComparer<Entities.Category>("Description", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual CategoryCollection SortBySortOrder()
		{
			return SortBySortOrder(ListSortDirection.Ascending);
		}

		public virtual CategoryCollection SortBySortOrder(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Category> comparer = new EntityComparer<Entities.Category>("SortOrder", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual CategoryCollection SortByAmount()
		{
			return SortByAmount(ListSortDirection.Ascending);
		}

		public virtual CategoryCollection SortByAmount(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Category> comparer = new EntityComparer<Entities.Category>("Amount", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual CategoryCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		public virtual CategoryCollection SortByFlags(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Category> comparer = new EntityComparer<Entities.Category>("Flags", sortDirection);
			this.Sort(comparer);
			return this;
		}

		#endregion

		#region Find methods

		public virtual Category FindByCategoryId(int categoryId)
		{
			// Returns a single Category, while every other FindBy method gathers its matches into
			// a collection.
			return this.Find(
				delegate(Category item) 
				{ 
					return item.CategoryId.Equals(categoryId);
				});
		}
	
		public virtual CategoryCollection FindByCategoryGroupId(int categoryGroupId)
		{
			// The as cast yields null instead of throwing if FindAll returns a list that is not a
			// CategoryCollection.
			return this.FindAll(
				delegate(Category item) 
				{ 
					return item.CategoryGroupId.Equals(categoryGroupId);
				}) as CategoryCollection;
		}
	
		public virtual CategoryCollection FindByBudgetId(int budgetId)
		{
			return this.FindAll(
				delegate(Category item) 
				{ 
					return item.BudgetId.Equals(budgetId);
				}) as CategoryCollection;
		}
	
		public virtual CategoryCollection FindByDescription(string description)
		{
			return this.FindAll(
				delegate(Category item) 
				{ 
					// Descriptions match ignoring case and surrounding whitespace, so " Food "
					// finds "food". Two nulls match each other, while a null on only one side
					// never matches.
					return item.Description != null && description != null 
						? item.Description.ToLower().Trim().Equals(description.ToLower().Trim()) :
						item.Description == null && description == null;
				}) as CategoryCollection;
		}
	
		public virtual CategoryCollection FindBySortOrder(int sortOrder)
		{
			return this.FindAll(
				delegate(Category item) 
				{ 
					return item.SortOrder.Equals(sortOrder);
				}) as CategoryCollection;
		}
	
		public virtual CategoryCollection FindByAmount(decimal amount)
		{
			return this.FindAll(
				delegate(Category item) 
				{ 
					// Decimal Equals compares numeric value regardless of scale, so an amount of
					// 10.0 matches a search for 10.00.
					return item.Amount.Equals(amount);
				}) as CategoryCollection;
		}
	
		public virtual CategoryCollection FindByFlags(int flags)
		{
			return this.FindAll(
				delegate(Category item) 
				{ 
					return item.Flags.Equals(flags);
				}) as CategoryCollection;
		}
		
		#endregion
	}
}
