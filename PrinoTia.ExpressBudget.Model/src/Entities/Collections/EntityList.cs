namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Reflection;

	using PrinoTia.ExpressBudget.Model.Entities.Base;
	using PrinoTia.ExpressBudget.Model.Providers;

	/// <summary>
	/// This class describes a data list class
	/// </summary>
	public class EntityList<T> : BindingList<T> where T : IEntity
	{
		/// <summary>
		/// Holds items removed from the list that were not new, so Persist can still send their
		/// deletes; created on first access and cleared once Persist has sent them.
		/// </summary>
		private List<T> deletedItems;

		/// <summary>
		/// Only stored and returned here; nothing in this class reads it.
		/// </summary>
		private bool loaded;

		/// <summary>
		/// Gets a value indicating whether sorting is supported.
		/// </summary>
		/// <value><c>true</c> if [supports sorting core]; otherwise, <c>false</c>.</value>
		protected override bool SupportsSortingCore
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets deleted items.
		/// </summary>
		public List<T> DeletedItems
		{
			get
			{
				if (this.deletedItems == null)
				{
					this.deletedItems = new List<T>();
				}

				return this.deletedItems;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="EntityList&lt;T&gt;"/> is loaded.
		/// </summary>
		/// <value><c>true</c> if loaded; otherwise, <c>false</c>.</value>
		public bool Loaded
		{
			get
			{
				return this.loaded;
			}
			set
			{
				this.loaded = value;
			}
		}

		/// <summary>
		/// Persist all changes to the database.
		/// </summary>
		public void Persist()
		{
			this.Persist(null, false);
		}

		/// <summary>
		/// Persist all changes to the database.
		/// </summary>
		/// <param name="deep">if set to <c>true</c> [deep].</param>
		public void Persist(bool deep)
		{
			this.Persist(null, deep);
		}


		/// <summary>
		/// Persist all changes to the database.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		/// <param name="deep">if set to <c>true</c> [deep].</param>
		public void Persist(ITransactionManager transaction, bool deep)
		{
			// Records whether this call owns the transaction; only an owned transaction is
			// committed or rolled back here, so a caller's transaction stays under the caller's
			// control.
			bool isNewTransaction = false;

			if (transaction == null)
			{
				isNewTransaction = true;
				transaction = ServiceLocator.Instance.CreateTransaction();
				// A transaction created here is opened at ReadCommitted before any item is saved.
				transaction.BeginTransaction(IsolationLevel.ReadCommitted);
			}
			
			try
			{
				foreach (T item in this.Items)
				{
					// Live items are forced through EndEdit only when changed, added or deleted,
					// or when a deep save is asked for; unchanged items are otherwise skipped even
					// if not in edit mode.
					item.EndEdit(transaction, deep, deep || (item.EntityState != EntityState.Unchanged));
				}
			
				// Deleted items are always forced, since their state is Deleted and they are no
				// longer in the bound list to be edited.
				foreach (T item in this.DeletedItems)
				{
					item.EndEdit(transaction, deep, true);
				}
			
				if (isNewTransaction)
				{
					transaction.Commit();

					// Only a transaction this call created is disposed; a caller's stays open.
					transaction.Dispose();
					transaction = null;
				}

				// The deletes have been sent, so they are not sent again by a later Persist.
				this.DeletedItems.Clear();
			}
			catch
			{
				// On failure only an owned transaction is rolled back and disposed; a passed-in one is
				// left for the caller, and the exception is rethrown either way.
				if (isNewTransaction)
				{
					transaction.Rollback();
					transaction.Dispose();
				}
			
				throw;
			}
		}

		/// <summary>
		/// Sorts the list elements.
		/// </summary>
		/// <param name="comparer">The comparer.</param>
		public void Sort(EntityComparer<T> comparer)
		{
			(this.Items as List<T>).Sort(comparer);
		}

		/// <summary>
		/// Determines whether the specified predicate exists.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <returns>
		///     <c>true</c> if [contains] [the specified predicate]; otherwise, <c>false</c>.
		/// </returns>
		public bool Exists(Predicate<T> predicate)
		{
			// Items is the BindingList's inner list; the cast assumes it is a List of T, and a
			// null result would throw here.
			return (this.Items as List<T>).Exists(predicate);
		}

		/// <summary>
		/// Counts the after evaluating the condition defined by the <see cref="Predicate&lt;T&gt;"/>.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <returns></returns>
		public int CountConditional(Predicate<T> predicate)
		{
			int count = 0;

			foreach (T item in this.Items)
			{
				// Adds one per match; an empty list gives zero.
				count += predicate(item) ? 1 : 0;
			}

			return count;
		}

		/// <summary>
		/// Returns the index of the first occurrence of a value in the collection.
		/// </summary>
		/// <param name="match">The match.</param>
		/// <returns></returns>
		public int IndexOf(Predicate<T> match)
		{
			// Returns the position in the inner list, or -1 when nothing matches.
			for (int i = 0; i < this.Items.Count; i++)
			{
				if (match(this.Items[i]))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Find first instance of match within the collection
		/// </summary>
		/// <param name="match">The match.</param>
		/// <returns></returns>
		public T Find(Predicate<T> match)
		{
			return (this.Items as List<T>).Find(match);
		}

		/// <summary>
		/// Find all instances that match the predicate within the collection.
		/// </summary>
		/// <param name="match">The match.</param>
		/// <returns></returns>
		public EntityList<T> FindAll(Predicate<T> match)
		{
			// CreateList lets derived collections return their own list type, so the result keeps
			// the caller's collection class.
			EntityList<T> foundItems = this.CreateList();

			for(int i = 0; i < this.Items.Count; i++)
			{
				if (match(this.Items[i]))
				{
					foundItems.Add(this.Items[i]);
				}
			}

			return foundItems;
		}

		/// <summary>
		/// Removes all items from the collection that match the predicate.
		/// </summary>
		/// <param name="match">The match.</param>
		/// <returns></returns>
		public bool Remove(Predicate<T> match)
		{
			bool result = false;

			// Removes straight from the inner list, so no DeletedItems entry, no Deleted state and
			// no list-changed notice; i is stepped back so the item shifted into the removed slot
			// is tested too.
			for (int i = 0; i < this.Items.Count; i++)
			{
				if (match(this.Items[i]))
				{
					this.Items.RemoveAt(i);
					i--;
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Removes the specified property from the collection.
		/// </summary>
		/// <param name="propertyName">The name of the Property.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public bool Remove(string propertyName, object value)
		{
			// An empty name is refused with the same exception as a null one.
			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException("propertyName");
			}

			Type itemType = typeof(T);

			// GetProperty returns null for an unknown name, and the first evaluated item would
			// then throw.
			PropertyInfo targetProperty = itemType.GetProperty(propertyName);

			return this.Remove(delegate(T item)
			{
				object itemValue = targetProperty.GetValue(item, null);

				// Two nulls count as a match, so removing by null removes every item whose
				// property is null.
				if (itemValue == null && value == null)
				{
					return true;
				}

				if (itemValue == null && value != null)
				{
					return false;
				}

				if (itemValue != null && value == null)
				{
					return false;
				}

				if (itemValue.Equals(value))
				{
					return true;
				}

				return false;
			});
		}

		/// <summary>
		/// Adds range.
		/// </summary>
		/// <param name="list">The list.</param>
		public void Add(EntityList<T> list)
		{
			if (list == null)
			{
				return;
			}

			// Each item goes through Add and so through InsertItem, where duplicate keys and null
			// items are dropped.
			for (int i = 0; i < list.Count; i++)
			{
				this.Add(list[i]);
			}
		}

		/// <summary>
		/// Deletes all items in the collection.
		/// </summary>
		public virtual void DeleteAll()
		{
			// New (Added) items are simply dropped; only stored items are marked Deleted and kept
			// so Persist can remove them from the database.
			foreach (T item in this)
			{
				if (item.EntityState != EntityState.Added)
				{
					item.EntityState = EntityState.Deleted;
					this.DeletedItems.Add(item);
				}
			}

			// Clear the main collection
			this.ClearItems();
		}

		/// <summary>
		/// This creates a new instance of EntityList. This must be overriden to preserver the type inside the EntityList.
		/// </summary>
		/// <returns></returns>
		protected virtual EntityList<T> CreateList()
		{
			return new EntityList<T>();
		}

		/// <summary>
		/// Inserts the item into the collection.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		protected override void InsertItem(int index, T item)
		{
			// Null items are silently ignored rather than added.
			if (item == null)
			{
				return;
			}

			// Items not in the Added state are only inserted when no item with an equal primary
			// key is already present; an item with a null key never counts as a match.
			if (item.EntityState != EntityState.Added)
			{
				Predicate<T> predicate = delegate(T listItem)
				{
					return listItem.PrimaryKey == null ? false : listItem.PrimaryKey.Equals(item.PrimaryKey);
				};

				if (this.Exists(predicate))
				{
					return;
				}
			}

			base.InsertItem(index, item);
			// The item records this list as its owner after insertion.
			item.ParentCollection = this;

			// Items being filled by a database load raise no Added event.
			if (!item.IsDbOperating)
			{
				this.OnAdded(new AddedEventArgs(item));
			}
		}

		/// <summary>
		/// Deletes the item at the specified index.
		/// </summary>
		/// <param name="item">The item.</param>
		public virtual void DeleteItem(T item)
		{
			// An item not in the list gives -1, which RemoveItem passes to the indexer and so
			// throws.
			int itemIndex = base.IndexOf(item);
			this.DeleteItem(itemIndex);
		}

		/// <summary>
		/// Deletes the item at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		public virtual void DeleteItem(int index)
		{
			this.RemoveItem(index);
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		protected override void RemoveItem(int index)
		{
			T existingItem = this[index];

			if (existingItem != null)
			{
				// Removing a new item discards it; removing a stored item marks it Deleted and
				// queues it for Persist.
				if (existingItem.EntityState != EntityState.Added)
				{
					existingItem.EntityState = EntityState.Deleted;
					this.DeletedItems.Add(existingItem);
				}

				base.RemoveItem(index);
			}
		}

		/// <summary>
		/// Applies the sort core.
		/// </summary>
		/// <param name="prop">The prop.</param>
		/// <param name="direction">The direction.</param>
		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			// Sorts by the bound property's name in the requested direction, then tells bound views
			// to show the new order.
			this.Sort(new EntityComparer<T>(prop.Name, direction));
			this.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		/// <summary>
		/// This occurs when an item is Added to the list.
		/// </summary>
		public event AddedEventHandler Added;

		/// <summary>
		/// Called when [added].
		/// </summary>
		/// <param name="e">The <see cref="AddedEventArgs"/> instance containing the event data.</param>
		protected virtual void OnAdded(AddedEventArgs e)
		{
			// Copied to a local so a handler detached meanwhile cannot leave a null delegate to
			// call.
			AddedEventHandler handlers = this.Added;

			if (handlers != null)
			{
				handlers(this, e);
			}
		}
	}
}
