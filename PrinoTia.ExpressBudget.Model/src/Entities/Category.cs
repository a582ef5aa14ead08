/*
 * Category adds derived figures and display text on top of the generated base: Spent, Transfers,
 * Remaining, names taken from the category group, and two booleans packed into Flags. The
 * overridden collection setters subscribe to each item's PropertyChanged event and to the
 * collection's Added and ListChanged events, so amount changes, additions and deletions raise
 * Category.Spent and Category.Remaining. The transfer getter loads transfers by category id
 * instead of the base's due-to query, and links each transfer back to this object.
 */
using System.ComponentModel;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	[System.Serializable()]
    public class Category : CategoryBase
    {
        #region Private Enums
        /// <summary>
        /// These are bit masks inside the Flags column, so each member needs its own power of two.
        /// </summary>
        private enum CategoryFlags 
        {
            InActive = 1,
		    EnableDebitDescription = 2
        }
        #endregion

		#region Public Properties
        public decimal Spent
        {
            get { return this.DebitCollection.TotalAmount; }
        }

        public decimal Transfers
        {
            get
            {
                // Reading TransferCollection can trigger the lazy load below, and the collection
                // works out this category's total from its id.
                return TransferCollection.GetTotalAmount(this.CategoryId);
            }
        }

        public decimal Remaining
        {
            get
            {
                // Example: Amount 500, debits totalling 320 and transfers totalling 50 give 500 -
                // 320 + 50 = 230.
                return this.Amount - Spent + Transfers;
            }
        }

        public string FullCategoryName
        {
            get
            {
				// CategoryGroupIdSource must be non-null here, either assigned or loaded through
				// the group provider while lazy loading is on.
				return CategoryGroupIdSource.Description + " - " + Description;
            }
        }

        public string CategoryGroupDescription
        {
            get
            {
				return CategoryGroupIdSource.Description;
            }
        }

        public override TransferCollection TransferCollection
        {
            get
            {
                // Lazy loading is switched off during the load so the base getter only returns or
                // creates the backing collection instead of running its due-to query.
                if (!IsDbOperating && LazyLoadEnabled)
                {
                    base.LazyLoadEnabled = false;

                    try
                    {
                        if (!base.TransferCollection.Loaded)
                        {
                            // Transfers whose DueToId matches are linked through DueToIdSource and
                            // the rest through DueFromIdSource, so both sides point to this
                            // object.
                            TransferCollection loaded = ServiceLocator.Instance.TransferProvider.GetByCategoryId(CategoryId);
                            foreach (Transfer transfer in loaded)
                            {
                                if (transfer.DueToId == CategoryId) transfer.DueToIdSource = this;
                                else transfer.DueFromIdSource = this;
                            }
                            // The assignment goes through this class's setter, so the base marks
                            // the collection Loaded, which stops later reads from querying again,
                            // and the change handlers are wired.
                            TransferCollection = loaded;
                        }
                    }
                    finally
                    {
                        // This is restored to true without reading its earlier value, also when
                        // the load throws.
                        base.LazyLoadEnabled = true;
                    }
                }

                return base.TransferCollection;
            }
            set
            {
                base.TransferCollection = value;
                foreach (Transfer transfer in TransferCollection) 
                    transfer.PropertyChanged += item_PropertyChanged;
                TransferCollection.Added += Collection_Added;
                TransferCollection.ListChanged += Collection_ListChanged;
            }
        }

        public override DebitCollection DebitCollection
        {
            get
            {
                return base.DebitCollection;
            }
            set
            {
                base.DebitCollection = value;
                foreach (Debit item in DebitCollection) item.PropertyChanged += item_PropertyChanged;
	            DebitCollection.Added += Collection_Added;
                DebitCollection.ListChanged += Collection_ListChanged;
            }
        }

        private void Collection_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Additions and deletions change totals here; an added item is also subscribed to, so
            // later changes to its amount raise them too.
            if (e.ListChangedType == ListChangedType.ItemAdded || e.ListChangedType == ListChangedType.ItemDeleted)
            {
                OnPropertyChanged("Category.Spent");
                OnPropertyChanged("Category.Remaining");
            }
        }

        private void Collection_Added(object sender, AddedEventArgs e)
        {
            e.Entity.PropertyChanged += item_PropertyChanged;
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names use the Table.Column form produced by the Columns structs, for example
            // Category.Amount.
            if (e.PropertyName == "Debit.Amount" || e.PropertyName == "Transfer.Amount")
            {
                OnPropertyChanged("Category.Spent");
                OnPropertyChanged("Category.Remaining");
            }
        }

        public bool InActive
        {
            get { return IsBitSet(this.Flags, (int)CategoryFlags.InActive); }
            set
            {
                // The toggle runs only when the requested state differs from the current bit, and
                // the Flags setter raises its own notification first unless a DB operation is
                // running.
                if (InActive != value)
                {
                    this.Flags = ToggleBit(this.Flags, (int)CategoryFlags.InActive);
                    OnPropertyChanged("Category.InActive");
                }
            }
        }

		public bool EnableDebitDescription
        {
	        get { return IsBitSet(this.Flags, (int)CategoryFlags.EnableDebitDescription); }
            set
            {
                if (EnableDebitDescription != value)
                {
                    this.Flags = ToggleBit(this.Flags, (int)CategoryFlags.EnableDebitDescription);
                    OnPropertyChanged("Category.EnableDebitDescription");
                }
            }
        }
 		#endregion
    }
}
