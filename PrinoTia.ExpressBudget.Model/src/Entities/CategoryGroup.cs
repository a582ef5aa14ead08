/*
 * Adds money totals and an inactive flag to a category group. When a category collection is
 * assigned, the group subscribes to each category's PropertyChanged event and to the collection's
 * Added and ListChanged events. As a result, any edit, addition or deletion raises change
 * notifications for Amount, Spent and Remaining.
 */
using System;
using System.ComponentModel;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	[Serializable]
	public class CategoryGroup : CategoryGroupBase
	{
		public CategoryGroup() : base()
		{
		}

		#region Properties

		public decimal Spent
		{
			get { return CategoryCollection.TotalSpent; }
		}

		public decimal Amount
		{
			get { return CategoryCollection.TotalAmount; }
		}

		public decimal Remaining
		{
			get { return CategoryCollection.TotalRemaining; }
		}

		public override CategoryCollection CategoryCollection
		{
			get { return base.CategoryCollection; }
			set
			{
				base.CategoryCollection = value;

				// The base getter's lazy load assigns through this virtual setter, so categories
				// loaded from the provider are hooked here as well.
				foreach (Category category in CategoryCollection)
				{
					category.PropertyChanged += item_PropertyChanged;
				}

				// Additions and removals go through ListChanged; added items are also hooked through
				// Added, so later edits on them still update the totals.
				CategoryCollection.Added += CategoryCollection_Added;
				CategoryCollection.ListChanged += CategoryCollection_ListChanged;
			}
		}

		private void CategoryCollection_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Edits to existing items arrive through item_PropertyChanged instead, so only
			// additions and deletions matter here.
			if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemDeleted)
			{
				OnPropertyChanged("CategoryGroup.Amount");
				OnPropertyChanged("CategoryGroup.Spent");
				OnPropertyChanged("CategoryGroup.Remaining");
			}
		}

		private void CategoryCollection_Added(object sender, AddedEventArgs e)
		{
			e.Entity.PropertyChanged += item_PropertyChanged;
		}

		private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
				OnPropertyChanged("CategoryGroup.Amount");
				OnPropertyChanged("CategoryGroup.Spent");
				OnPropertyChanged("CategoryGroup.Remaining");
		}

		/// <summary>
		/// Use to set the inactive flag as a boolean.
		/// </summary>
		public bool InActive
		{
			get { return Entity.IsBitSet(this.Flags, (int)CategoryGroupFlags.InActive); }
			set
			{
				// The guard is required because ToggleBit flips the bit rather than setting it, so
				// setting true twice would otherwise clear it.
				if (this.InActive != value)
				{
					this.Flags = Entity.ToggleBit(this.Flags, (int)CategoryGroupFlags.InActive);
					OnPropertyChanged("CategoryGroup.InActive");
				}
			}
		}
		#endregion

		#region Flags
		private enum CategoryGroupFlags
		{
			InActive = 0x01,
		}
		#endregion

	}
}
