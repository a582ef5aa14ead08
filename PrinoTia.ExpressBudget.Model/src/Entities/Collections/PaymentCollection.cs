/*
 * Adds typed sorting and searching to a list of Payment objects. Each SortBy pair sorts by one
 * property named as a string, ascending by default, and returns this same collection so calls can
 * be chained. FindByPaymentId returns one Payment, and the other FindBy methods return a
 * PaymentCollection of every item equal to the given value.
 */
using System;
using System.ComponentModel;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// This class is the default concrete derived class of the
	/// <see cref="PaymentCollectionBase"/> class.
	/// </summary>
	/// <remarks>
	/// This class can be used anywhere where you need a collection
	/// of <see cref="Payment"/> objects.
	/// </remarks>
	public class PaymentCollection : PaymentCollectionBase
	{
		#region SortBy methods
		public virtual PaymentCollection SortByPaymentId()
		{
			return SortByPaymentId(ListSortDirection.Ascending);
		}

		public virtual PaymentCollection SortByPaymentId(ListSortDirection sortDirection)
		{
			// The property name is a string literal, so renaming a Payment property won't break
			// compilation here or in the SortBy methods below.
			Sort(new EntityComparer<Payment>("PaymentId", sortDirection));
			return this;
		}

		public virtual PaymentCollection SortByScenarioId()
		{
			return SortByScenarioId(ListSortDirection.Ascending);
		}

		public virtual PaymentCollection SortByScenarioId(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Payment>("ScenarioId", sortDirection));
			return this;
		}

		public virtual PaymentCollection SortByDescription()
		{
			return SortByDescription(ListSortDirection.Ascending);
		}

		public virtual PaymentCollection SortByDescription(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Payment>("Description", sortDirection));
			return this;
		}

		public virtual PaymentCollection SortByAmount()
		{
			return SortByAmount(ListSortDirection.Ascending);
		}

		public virtual PaymentCollection SortByAmount(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Payment>("Amount", sortDirection));
			return this;
		}

		public virtual PaymentCollection SortByStartDate()
		{
			return SortByStartDate(ListSortDirection.Ascending);
		}

		public virtual PaymentCollection SortByStartDate(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Payment>("StartDate", sortDirection));
			return this;
		}

		public virtual PaymentCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		public virtual PaymentCollection SortByFlags(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Payment>("Flags", sortDirection));
			return this;
		}

		#endregion

		#region Find methods

		public virtual Payment FindByPaymentId(int paymentId)
		{
			// PaymentId is searched as a unique key, so a single Payment comes back instead of a
			// collection.
			return Find(delegate (Payment item) { return item.PaymentId.Equals(paymentId); });
		}

		public virtual PaymentCollection FindByScenarioId(int scenarioId)
		{
			// The as cast gives null rather than an exception if FindAll's list is not a
			// PaymentCollection.
			return FindAll(delegate (Payment item) { return item.ScenarioId.Equals(scenarioId); }) as PaymentCollection;
		}

		public virtual PaymentCollection FindByDescription(string description)
		{
			return FindAll(delegate (Payment item)
			{
				if (item.Description == null || description == null)
				{
					// The result is true only when both values are null; an empty string doesn't
					// count as null.
					return (item.Description == null && description == null);
				}
				// The match ignores case and surrounding spaces, so " Rent " matches "rent".
				return item.Description.ToLower().Trim().Equals(description.ToLower().Trim());
			}) as PaymentCollection;
		}

		public virtual PaymentCollection FindByAmount(decimal amount)
		{
			// Decimal equality ignores trailing zeros, so 20 matches 20.00.
			return FindAll(delegate (Payment item) { return item.Amount.Equals(amount); }) as PaymentCollection;
		}

		public virtual PaymentCollection FindByStartDate(DateTime startDate)
		{
			// DateTime.Equals compares the full tick count, so a StartDate that carries a time of
			// day won't match a date-only argument.
			return FindAll(delegate (Payment item) { return item.StartDate.Equals(startDate); }) as PaymentCollection;
		}

		public virtual PaymentCollection FindByFlags(int flags)
		{
			// Flags must be equal as whole integers, with no masking.
			return FindAll(delegate (Payment item) { return item.Flags.Equals(flags); }) as PaymentCollection;
		}

		#endregion
	}
}
