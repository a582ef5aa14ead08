/*
 * Adds typed sorting and searching to a list of Debt objects. Each SortBy pair sorts by one named
 * property, ascending unless a direction is given, and returns the same collection so calls can be
 * chained. Each FindBy method filters on one property: the identifier gives back a single Debt,
 * and every other field gives back a DebtCollection of the matches.
 */
using System.ComponentModel;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// This class is the default concrete derived class of the
	/// <see cref="DebtCollectionBase"/> class.
	/// </summary>
	/// <remarks>
	/// This class can be used anywhere where you need a collection
	/// of <see cref="Debt"/> objects.
	/// </remarks>
	public class DebtCollection : DebtCollectionBase
	{
		#region SortBy methods

		public virtual DebtCollection SortByDebtId()
		{
			return SortByDebtId(ListSortDirection.Ascending);
		}

		public virtual DebtCollection SortByDebtId(ListSortDirection sortDirection)
		{
			// The comparer receives the property name as a plain string, so the compiler won't
			// catch a renamed Debt property here or in the SortBy methods below.
			Sort(new EntityComparer<Debt>("DebtId", sortDirection));
			return this;
		}

		public virtual DebtCollection SortByScenarioId()
		{
			return SortByScenarioId(ListSortDirection.Ascending);
		}

		public virtual DebtCollection SortByScenarioId(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Debt>("ScenarioId", sortDirection));
			return this;
		}

		public virtual DebtCollection SortByDescription()
		{
			return SortByDescription(ListSortDirection.Ascending);
		}

		public virtual DebtCollection SortByDescription(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Debt>("Description", sortDirection));
			return this;
		}

		public virtual DebtCollection SortByPrincipal()
		{
			return SortByPrincipal(ListSortDirection.Ascending);
		}

		public virtual DebtCollection SortByPrincipal(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Debt>("Principal", sortDirection));
			return this;
		}

		public virtual DebtCollection SortByRate()
		{
			return SortByRate(ListSortDirection.Ascending);
		}

		public virtual DebtCollection SortByRate(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Debt>("Rate", sortDirection));
			return this;
		}

		public virtual DebtCollection SortByPayment()
		{
			return SortByPayment(ListSortDirection.Ascending);
		}

		public virtual DebtCollection SortByPayment(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Debt>("Payment", sortDirection));
			return this;
		}

		public virtual DebtCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		public virtual DebtCollection SortByFlags(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Debt>("Flags", sortDirection));
			return this;
		}

		#endregion

		#region Find methods

		/// <summary>
		/// This is the only Find method that returns a single Debt rather than a collection,
		/// because DebtId is the entity's primary key.
		/// </summary>
		public virtual Debt FindByDebtId(int debtId)
		{
			return Find(delegate (Debt item) { return item.DebtId.Equals(debtId); });
		}

		public virtual DebtCollection FindByScenarioId(int scenarioId)
		{
			// If FindAll's list is not a DebtCollection, the as cast gives null instead of
			// throwing.
			return FindAll(delegate (Debt item) { return item.ScenarioId.Equals(scenarioId); }) as DebtCollection;
		}

		public virtual DebtCollection FindByDescription(string description)
		{
			return FindAll(delegate (Debt item)
			{
				// A null on either side matches only another null, so an empty search string never
				// matches a null Description.
				if (item.Description == null || description == null)
				{
					return (item.Description == null && description == null);
				}
				// Both sides are lowercased with the current culture and trimmed, so " Car Loan "
				// matches "car loan".
				return item.Description.ToLower().Trim().Equals(description.ToLower().Trim());
			}) as DebtCollection;
		}

		public virtual DebtCollection FindByPrincipal(decimal principal)
		{
			// decimal.Equals compares value and ignores scale, so searching for 1.5 finds a
			// Principal stored as 1.50.
			return FindAll(delegate (Debt item) { return item.Principal.Equals(principal); }) as DebtCollection;
		}

		public virtual DebtCollection FindByRate(decimal rate)
		{
			return FindAll(delegate (Debt item) { return item.Rate.Equals(rate); }) as DebtCollection;
		}

		public virtual DebtCollection FindByPayment(decimal payment)
		{
			return FindAll(delegate (Debt item) { return item.Payment.Equals(payment); }) as DebtCollection;
		}

		public virtual DebtCollection FindByFlags(int flags)
		{
			// This is an exact match, not a bit test: searching for 1 skips an item whose Flags is
			// 3.
			return FindAll(delegate (Debt item) { return item.Flags.Equals(flags); }) as DebtCollection;
		}

		#endregion
	}
}
