/*
 * Gives a list of Transfer entities property-based ordering, filtering and a per-category net
 * balance. Each transfer names a source category through DueFromId and a destination through
 * DueToId. GetTotalAmount reads those two ids to decide whether each amount is added or
 * subtracted. The parameterless form of each SortBy pair sorts ascending, and every sort returns
 * the same instance so calls can be chained. The FindBy methods hand an anonymous predicate to the
 * inherited Find or FindAll.
 */
using System;
using System.ComponentModel;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Represents a collection of objects of type Transfer
	/// </summary>
	public class TransferCollection : TransferCollectionBase
	{
		#region Sorting methods
		public virtual TransferCollection SortByTransferId()
		{
			return SortByTransferId(ListSortDirection.Ascending);
		}

		public virtual TransferCollection SortByTransferId(ListSortDirection sortDirection)
		{
			// The sort key is a property-name string passed to EntityComparer, so renaming a
			// Transfer property leaves this string to be updated by hand.
			EntityComparer<Entities.Transfer> comparer = new EntityComparer<Entities.Transfer>("TransferId", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual TransferCollection SortByDueToId()
		{
			return SortByDueToId(ListSortDirection.Ascending);
		}

		public virtual TransferCollection SortByDueToId(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Transfer> comparer = new EntityComparer<Entities.Transfer>("DueToId", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual TransferCollection SortByDueFromId()
		{
			return SortByDueFromId(ListSortDirection.Ascending);
		}

		public virtual TransferCollection SortByDueFromId(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Transfer> comparer = new EntityComparer<Entities.Transfer>("DueFromId", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual TransferCollection SortByDate()
		{
			return SortByDate(ListSortDirection.Ascending);
		}

		public virtual TransferCollection SortByDate(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Transfer> comparer = new EntityComparer<Entities.Transfer>("Date", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual TransferCollection SortByAmount()
		{
			return SortByAmount(ListSortDirection.Ascending);
		}

		public virtual TransferCollection SortByAmount(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Transfer> comparer = new EntityComparer<Entities.Transfer>("Amount", sortDirection);
			this.Sort(comparer);
			return this;
		}

		public virtual TransferCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		public virtual TransferCollection SortByFlags(ListSortDirection sortDirection)
		{
			EntityComparer<Entities.Transfer> comparer = new EntityComparer<Entities.Transfer>("Flags", sortDirection);
			this.Sort(comparer);
			return this;
		}

		#endregion

		#region Find methods

		public virtual Transfer FindByTransferId(int transferId)
		{
			return this.Find(
				delegate(Transfer item) 
				{ 
					// Only this lookup returns one Transfer; every other FindBy method collects
					// all matches.
					return item.TransferId.Equals(transferId);
				});
		}
	
		public virtual TransferCollection FindByDueToId(int dueToId)
		{
			return this.FindAll(
				delegate(Transfer item) 
				{ 
					// The as cast gives null rather than an exception if FindAll's result is not a
					// TransferCollection.
					return item.DueToId.Equals(dueToId);
				}) as TransferCollection;
		}
	
		public virtual TransferCollection FindByDueFromId(int dueFromId)
		{
			return this.FindAll(
				delegate(Transfer item) 
				{ 
					return item.DueFromId.Equals(dueFromId);
				}) as TransferCollection;
		}
	
		public virtual TransferCollection FindByDate(DateTime date)
		{
			return this.FindAll(
				delegate(Transfer item) 
				{ 
					// DateTime Equals compares the full tick value, so a transfer stamped with a
					// time of day does not match a date given as midnight of that day.
					return item.Date.Equals(date);
				}) as TransferCollection;
		}
	
		public virtual TransferCollection FindByAmount(decimal amount)
		{
			return this.FindAll(
				delegate(Transfer item) 
				{ 
					return item.Amount.Equals(amount);
				}) as TransferCollection;
		}
	
		public virtual TransferCollection FindByFlags(int flags)
		{
			return this.FindAll(
				delegate(Transfer item) 
				{ 
					return item.Flags.Equals(flags);
				}) as TransferCollection;
		}
		
		/// <summary>
		/// Net transfer balance for one category. Transfers into categoryId add, transfers out of it
		/// subtract, and transfers between other categories count nothing. Example: in 100, out 30
		/// gives 70.
		/// </summary>
		public decimal GetTotalAmount(int categoryId)
		{
			// An empty collection, or one with no transfer touching categoryId, returns 0.00.
			decimal total = 0.00m;

			foreach (Transfer transfer in this.Items)
			{
				// Because of the else-if, a transfer whose DueToId and DueFromId both equal
				// categoryId counts once as incoming. With an Amount of 40 it adds 40 rather than
				// netting to zero.
				if (transfer.DueToId == categoryId)
				{
					total += transfer.Amount;
				}
				else if (transfer.DueFromId == categoryId)
				{
					total -= transfer.Amount;
				}
			}

			return total;
		}
		#endregion
	}
}
