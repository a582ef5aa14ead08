/*
 * Typed list of Debit entities with per-column sort and lookup helpers, a running total, and two
 * bulk operations. Each SortBy method reorders this list in place through an EntityComparer keyed
 * by property name, and returns the same instance for chaining. FindByDebitId returns the first
 * match; the other FindBy methods return a DebitCollection built by FindAll. CreateFromItems
 * groups debits by category and fills calendar-month gaps with placeholder debits. LoadSources
 * attaches Category and CategoryGroup objects from a Budget, and it re-sorts the list as a side
 * effect.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Represents a typed collection of <see cref="Debit"/> objects.
	/// </summary>
	/// <remarks>Customize the underlying list by modifying the <see cref="DebitCollection"/> class.</remarks>
	public  class DebitCollection : DebitCollectionBase
	{
		/// <summary>
		/// Each parameterless overload sorts ascending.
		/// </summary>
		public virtual DebitCollection SortByDebitId()
		{
			return SortByDebitId(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByDebitId(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("DebitId", sortDirection));
			return this;
		}

		public virtual DebitCollection SortByBudgetId()
		{
			return SortByBudgetId(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByBudgetId(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("BudgetId", sortDirection));
			return this;
		}

		public virtual DebitCollection SortByCategoryId()
		{
			return SortByCategoryId(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByCategoryId(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("CategoryId", sortDirection));
			return this;
		}

		public virtual DebitCollection SortByCategoryGroupId()
		{
			return SortByCategoryGroupId(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByCategoryGroupId(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("CategoryGroupId", sortDirection));
			return this;
		}

		public virtual DebitCollection SortByDate()
		{
			return SortByDate(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByDate(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("Date", sortDirection));
			return this;
		}

		public virtual DebitCollection SortByAmount()
		{
			return SortByAmount(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByAmount(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("Amount", sortDirection));
			return this;
		}

		public virtual DebitCollection SortByDescription()
		{
			return SortByDescription(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByDescription(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("Description", sortDirection));
			return this;
		}

		public virtual DebitCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		public virtual DebitCollection SortByFlags(ListSortDirection sortDirection)
		{
			this.Sort(new EntityComparer<Debit>("Flags", sortDirection));
			return this;
		}

		public virtual Debit FindByDebitId(int debitId)
		{
			return this.Find(
				delegate(Debit item)
				{
					return item.DebitId.Equals(debitId);
				}
			);
		}

		/// <summary>
		/// The as cast depends on FindAll returning a DebitCollection; if it returns another type,
		/// this yields null.
		/// </summary>
		public virtual DebitCollection FindByBudgetId(int budgetId)
		{
			return this.FindAll(
				delegate(Debit item)
				{
					return item.BudgetId.Equals(budgetId);
				}
			) as DebitCollection;
		}

		public virtual DebitCollection FindByCategoryId(int categoryId)
		{
			return this.FindAll(
				delegate(Debit item)
				{
					return item.CategoryId.Equals(categoryId);
				}
			) as DebitCollection;
		}

		public virtual DebitCollection FindByCategoryGroupId(int categoryGroupId)
		{
			return this.FindAll(
				delegate(Debit item)
				{
					return item.CategoryGroupId.Equals(categoryGroupId);
				}
			) as DebitCollection;
		}

		/// <summary>
		/// DateTime.Equals compares ticks, so the time of day must match exactly as well as the
		/// date.
		/// </summary>
		public virtual DebitCollection FindByDate(DateTime date)
		{
			return this.FindAll(
				delegate(Debit item)
				{
					return item.Date.Equals(date);
				}
			) as DebitCollection;
		}

		public virtual DebitCollection FindByAmount(decimal amount)
		{
			return this.FindAll(
				delegate(Debit item)
				{
					return item.Amount.Equals(amount);
				}
			) as DebitCollection;
		}

		/// <summary>
		/// Matching ignores case (current culture) and leading or trailing whitespace. Two null
		/// descriptions count as a match, while null against non-null does not.
		/// </summary>
		public virtual DebitCollection FindByDescription(string description)
		{
			return this.FindAll(
				delegate(Debit item)
				{
                    if (item.Description == null || description == null)
                    {
                        if (item.Description == null && description == null)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

					return item.Description.ToLower().Trim().Equals(description.ToLower().Trim());
				}
			) as DebitCollection;
		}

		public virtual DebitCollection FindByFlags(int flags)
		{
			return this.FindAll(
				delegate(Debit item)
				{
					return item.Flags.Equals(flags);
				}
			) as DebitCollection;
		}

		/// <summary>
		/// Sums Amount over every item. An empty list gives 0.
		/// </summary>
		public decimal TotalAmount
        {
            get
            {
                decimal totalAmount = 0.0m;
                foreach (Debit debit in Items)
                {
                    totalAmount += debit.Amount;
                }

                return totalAmount;
            }
        }

        /// <summary>
        /// Returns a new collection holding every positive-amount debit of this list, grouped by
        /// category. Each group is followed by one placeholder Debit for every calendar month
        /// skipped between consecutive debits. Groups come out in Hashtable enumeration order, so
        /// the order of categories in the result is not defined. This list itself is not reordered,
        /// because sorting and removal act on the per-category lists.
        /// </summary>
        public virtual DebitCollection CreateFromItems()
        {
            DebitCollection collection = new DebitCollection();

            Hashtable categories = new Hashtable();

            // create list of debits by category
            for (int i = 0; i < Items.Count; i++)
            {
                DebitCollection debits;

                // Builds one DebitCollection per CategoryId, keeping the items in their current
                // order within each group.
                if (categories.ContainsKey(Items[i].CategoryId))
                {
                    debits = categories[Items[i].CategoryId] as DebitCollection;
                }
                else
                {
                    debits = new DebitCollection();
                    categories.Add(Items[i].CategoryId, debits);
                }

                debits.Add(Items[i]);
            }

            foreach (DebitCollection debits in categories.Values)
            {
                // sort debits by date
                debits.SortByDate();

                // remove all debits with negative or zero amounts
                debits.Remove(delegate(Debit item) { return item.Amount <= 0; });

                // A category whose debits are all zero or negative adds nothing to the result, not
                // even placeholders.
                if (debits.Count == 0)
                {
                    continue;
                }

                // Gap months for the whole category are collected here and turned into debits only
                // after the scan. That is why placeholders come after all of that category's real
                // debits instead of between them.
                List<DateTime> dates = new List<DateTime>();
                
                // add first
                collection.Add(debits[0]);

                // Compares each debit with the one before it in date order.
                for (int i = 1; i < debits.Count; i++)
                {
                    
                    collection.Add(debits[i]);

                    // search for missing dates
                    if (debits[i].Date.Month == debits[i - 1].Date.Month && debits[i].Date.Year == debits[i - 1].Date.Year)
                    {
                        continue;
                    }

                    // December followed by January of the next year is treated as adjacent months.
                    if (debits[i].Date.Month == 1 && debits[i - 1].Date.Month == 12 && debits[i - 1].Date.Year == debits[i].Date.Year - 1)
                    {
                        continue;
                    }

                    // Consecutive months within one year, such as Apr then May, leave no gap.
                    if (debits[i].Date.Month - 1 == debits[i - 1].Date.Month && debits[i].Date.Year == debits[i - 1].Date.Year)
                    {
                        continue;
                    }

                    // Steps forward a month at a time from the earlier date until reaching the
                    // later one's month, recording every month in between. For example, Jan 15 to
                    // Apr 3 adds Feb 15 and Mar 15.
                    for (int j = 0; (debits[i - 1].Date.AddMonths(j + 1).Month != debits[i].Date.Month || debits[i - 1].Date.AddMonths(j + 1).Year != debits[i].Date.Year); j++)
                    {
                        // Each date is computed from the earlier debit's date, so AddMonths clamps
                        // only where needed. For example, Jan 31 to Apr 5 yields Feb 28 or 29,
                        // then Mar 31.
                        dates.Add(debits[i - 1].Date.AddMonths(j + 1));
                    }
                }

                foreach (DateTime date in dates)
                {
                    // The placeholder copies category, group and budget from the group's first
                    // debit and sets ReportAmount to null. Amount and the remaining fields stay at
                    // their defaults.
                    Debit debit = new Debit();
                    debit.CategoryId = debits[0].CategoryId;
                    debit.CategoryIdSource = debits[0].CategoryIdSource;
                    debit.CategoryGroupId = debits[0].CategoryGroupId;
                    debit.CategoryGroupIdSource = debits[0].CategoryGroupIdSource;
                    debit.BudgetId = debits[0].BudgetId;
                    debit.ReportAmount = null;
                    debit.Date = date;
                    collection.Add(debit);
                }
            }

            return collection;
		}

        /// <summary>
        /// Fills CategoryIdSource and CategoryGroupIdSource for every debit from the budget's
        /// collections. Sorting first puts equal ids next to each other, so each distinct id is
        /// looked up once and later debits reuse the previous item's reference. The list ends up
        /// ordered by CategoryGroupId. The budget is dereferenced only when the list is non-empty.
        /// Returns this for chaining.
        /// </summary>
        public virtual DebitCollection LoadSources(Budget budget)
        {
            // Sort list by CategoryId
            SortByCategoryId();

            for (int i = 0; i < Items.Count; i++)
            {
                // The i > 0 guard means the first item always triggers a lookup.
                if (i > 0 && Items[i].CategoryId == Items[i - 1].CategoryId)
                {
                    Items[i].CategoryIdSource = Items[i - 1].CategoryIdSource;
                    continue;
                }

                Items[i].CategoryIdSource = budget.CategoryCollection.FindByCategoryId(Items[i].CategoryId);
            }

            // Sort list by CategoryGroupId
            SortByCategoryGroupId();

            for (int i = 0; i < Items.Count; i++)
            {
                // Same reuse-by-neighbour step as above, this time keyed by CategoryGroupId.
                if (i > 0 && Items[i].CategoryGroupId == Items[i - 1].CategoryGroupId)
                {
                    Items[i].CategoryGroupIdSource = Items[i - 1].CategoryGroupIdSource;
                    continue;
                }

                Items[i].CategoryGroupIdSource = budget.CategoryGroupCollection.FindByCategoryGroupId(Items[i].CategoryGroupId);
            }

            return this;
        }
	}
}
