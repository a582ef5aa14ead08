#region
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

using PrinoTia.ExpressBudget.Model.Providers;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Properties;
#endregion

namespace PrinoTia.ExpressBudget.Model.Entities
{	
	///<summary>
	/// An object representation of the 'Category' table.
	///</summary>
	[Serializable()]
	public abstract class CategoryBase : Base.Entity
	{		
		#region Column Structure
		/// <summary>
		/// Internal static structure which hold this entity's columns names used in the data layer.
		/// This structure also statically embodies the names of this entity to be used by reflection 
		/// in callbacks such as GetProperties. This struct can also be used to generate Dynamic queries.
		/// </summary>
		public struct CategoryColumns 
		{ 
			///<summary>
			/// Formats this table's name and all columns in standard SQL format. 
			///</summary>
			public string AllColumns { get { return TableName  + ".*"; } }

			///<summary>
			/// Formats this table's primary key in standard SQL format. 
			///</summary>
			public string PrimaryKey { get { return TableName + ".CategoryId"; } }
			///<summary>
			/// CategoryId : 
			///</summary>
			public string CategoryId { get { return TableName  + ".CategoryId"; } } 

			///<summary>
			/// CategoryGroupId : 
			///</summary>
			public string CategoryGroupId { get { return TableName  + ".CategoryGroupId"; } } 

			///<summary>
			/// BudgetId : 
			///</summary>
			public string BudgetId { get { return TableName  + ".BudgetId"; } } 

			///<summary>
			/// Description : 
			///</summary>
			public string Description { get { return TableName  + ".Description"; } } 

			///<summary>
			/// SortOrder : 
			///</summary>
			public string SortOrder { get { return TableName  + ".SortOrder"; } } 

			///<summary>
			/// Amount : 
			///</summary>
			public string Amount { get { return TableName  + ".Amount"; } } 

			///<summary>
			/// Flags : 
			///</summary>
			public string Flags { get { return TableName  + ".Flags"; } } 
		}
		#endregion Column Structure
		/// <summary>
		/// One shared instance serves every entity; the struct holds no state, so sharing it has no
		/// side effects.
		/// </summary>
		private static CategoryColumns columns = new CategoryColumns();

		#region Data Structure
		/// <summary>
		/// Raw field store behind the public properties; IsChanged reads these fields by name
		/// through reflection, so field names must match the property names.
		/// </summary>
		[Serializable(), EditorBrowsable(EditorBrowsableState.Never) ]
		internal class CategoryData : IEntityData, ICloneable
		{		
			public int CategoryId = 0;
			public int CategoryGroupId = 0;
			public int BudgetId = 0;
			public string Description = String.Empty;
			public int SortOrder = 0;
			public decimal Amount = 0.0m;
			public int Flags = 0;

			#region ICloneable members
			/// <summary>
			/// A memberwise copy is enough because every field is a value type or an immutable
			/// string; the backup and the clone never share mutable state.
			/// </summary>
			public object Clone()
			{
				return new CategoryData
				{
				    CategoryId = CategoryId,
				    CategoryGroupId = CategoryGroupId,
				    BudgetId = BudgetId,
				    Description = Description,
				    SortOrder = SortOrder,
				    Amount = Amount,
				    Flags = Flags
				};
			}
			#endregion
		}
		#endregion Data Structure
		
		#region Data Members
		/// <summary>
		/// entityData is the live state and backupData the snapshot kept for reverting; backupData
		/// stays null until a backup is taken.
		/// </summary>
		CategoryData entityData;
		CategoryData backupData;
		/// <summary>
		/// Cached parent objects, filled on first access when lazy loading is on; setting the id
		/// property does not clear these caches.
		/// </summary>
		private CategoryGroup categoryGroupIdSource;
		private Budget budgetIdSource;
	    private DebitCollection debitCollection;
	    private TransferCollection transferCollection;
		#endregion

		#region Constructors
		/// <summary>
		/// A new entity starts with zeroed ids and an empty description, and with no backup, so
		/// IsChanged reports every property as changed.
		/// </summary>
		public CategoryBase()
		{
			entityData = new CategoryData();
			backupData = null;
		}
		#endregion

		#region Static Table Properties
		///<summary>
		/// The name of this table in the database: [Category]
		///</summary>
		[XmlIgnore()]
		[Browsable(false)]
		public static string TableName 
		{
			get { return "Category"; }
		}

		///<summary>
		/// The primary key column name of this table [CategoryId] is defined in an internal structure.
		/// It can be quickly referenced via this property: PrimaryKey. 
		///</summary>
		[Browsable(false), XmlIgnore()]
		public static string PrimaryKeyColumn
		{
			get { return columns.PrimaryKey; }
		}

		/// <summary>
		/// Method which returns this table's name. Same as the static property. @See TableName
		/// </summary>
		public override string GetTableName()
		{
			return TableName;
		}

		/// <summary>
		/// Method returns the column name for this entity's primary key. Same as the static property. 
		/// @See PrimaryKeyColumn In the case of joins, the columns may not be unique. For custom queries
		/// the DataLoaderBuilder must be used to extend the process for aliasing and name reconciliation.
		/// </summary>
		public override string GetPrimaryKeyColumn()
		{
			return columns.PrimaryKey;
		}

		/// <summary>
		/// Accesses the internal columns structure for this table
		/// </summary>
		[XmlIgnore(), Browsable(false)]
		public static CategoryColumns Columns
		{
			get{ return columns; }	
		}
		#endregion

		#region Base Entity Implemented Properties
		/// <summary>
		/// Overloaded method EntityData returns the entity's actual data. 
		/// </summary>
		[Browsable(false), Bindable(false)]
		protected override IEntityData EntityData
		{
			get { return this.entityData; }
			// A value of any other data type is ignored without an error, leaving the current data
			// in place.
			set { if(value is CategoryData) entityData = value as CategoryData ; }
		}

		/// <summary>
		/// Overloaded method BackupData returns the entity's data which is reverted to in case 
		/// changes are rejected. 
		/// </summary>
		[Browsable(false), Bindable(false)]
		protected override IEntityData BackupData
		{
		  get { return this.backupData; }
		  // As with EntityData, a value of the wrong type is dropped without an error.
		  set { if(value is CategoryData) backupData = value as CategoryData ; }
		}

		/// <summary>
		/// Overloaded method humans can tell the update execution to use the PrimaryKey property in the base class.
		/// </summary>
		[Browsable(false), Bindable(false)]
		public override object PrimaryKey
		{
            get { return CategoryId; }
			// Convert.ToInt32 accepts boxed numbers and numeric strings; a value that is not
			// numeric throws here, not in the data layer.
			set { CategoryId = Convert.ToInt32(value); }
		}

		#endregion

		#region Public Properties
		///<summary>
		/// CategoryId : 
		///</summary>

		[Description(""), ReadOnly(false), Bindable(true)]
		public virtual int CategoryId 
		{
			get{ return entityData.CategoryId; }
			set { 
			  // Skipping equal values stops PropertyChanged from firing when nothing changed, so
			  // bound views do not refresh for no reason.
			  if(entityData.CategoryId == value) return;
			  entityData.CategoryId = value;
			  // No notification is raised while the data layer is filling or saving the entity, so
			  // loading from the database does not mark it as edited.
			  if(!IsDbOperating) OnPropertyChanged(Columns.CategoryId);
			}
		}

		///<summary>
		/// CategoryGroupId : 
		///</summary>

		[Description(""), Bindable(true)]
		public virtual int CategoryGroupId 
		{
			get{ return entityData.CategoryGroupId; }
			set { 
			  if(entityData.CategoryGroupId == value) return;
			  entityData.CategoryGroupId = value;
			  if(!IsDbOperating) OnPropertyChanged(Columns.CategoryGroupId);
			}
		}

		///<summary>
		/// BudgetId : 
		///</summary>

		[Description(""), Bindable(true)]
		public virtual int BudgetId 
		{
			get{ return entityData.BudgetId; }
			set { 
			  if(entityData.BudgetId == value) return;
			  entityData.BudgetId = value;
			  if(!IsDbOperating) OnPropertyChanged(Columns.BudgetId);
			}
		}

		///<summary>
		/// Description : 
		///</summary>

		[Description(""), Bindable(true)]
		public virtual string Description 
		{
			// Values are stored untrimmed but read trimmed; a null or empty value is returned as
			// it is.
			get{ return (!string.IsNullOrEmpty(entityData.Description))? entityData.Description.Trim() : entityData.Description; }
			set { 
			  bool bChanged = true;
			  // The check reads the trimmed getter; a non-empty value that is all whitespace reads
			  // as empty and falls through to the exact comparison below.
			  if(!string.IsNullOrEmpty(Description) && !string.IsNullOrEmpty(value))
			        bChanged = !entityData.Description.Trim().Equals(value.Trim());
			  else bChanged = !(entityData.Description == value);
			  if(!bChanged) return;
			  // The untrimmed value is stored, so Validate sees the trimmed length but the saved
			  // column keeps the padding.
			  entityData.Description = value;
			  if(!IsDbOperating) OnPropertyChanged(Columns.Description);
			}
		}

		///<summary>
		/// SortOrder : 
		///</summary>

		[Description(""), Bindable(true)]
		public virtual int SortOrder 
		{
			get{ return entityData.SortOrder; }
			set { 
			  if(entityData.SortOrder == value) return;
			  entityData.SortOrder = value;
			  if(!IsDbOperating) OnPropertyChanged(Columns.SortOrder);
			}
		}

		///<summary>
		/// Amount : 
		///</summary>

		[Description(""), Bindable(true)]
		public virtual decimal Amount 
		{
			get{ return entityData.Amount; }
			set { 
			  if(entityData.Amount == value) return;
			  entityData.Amount = value;
			  if(!IsDbOperating) OnPropertyChanged(Columns.Amount);
			}
		}

		///<summary>
		/// Flags : 
		///</summary>

		[Description(""), Bindable(true)]
		public virtual int Flags 
		{
			get{ return entityData.Flags; }
			set { 
			  if(entityData.Flags == value) return;
			  entityData.Flags = value;
			  if(!IsDbOperating) OnPropertyChanged(Columns.Flags);
			}
		}

		///<summary>
		/// CategoryGroup: 
		///</summary>
	    [Bindable(true), Browsable(false)]
		public virtual CategoryGroup CategoryGroupIdSource
		{
			get
			{
				// Loaded once and then cached; with lazy loading off this returns null unless a
				// value was assigned.
				if (LazyLoadEnabled && categoryGroupIdSource == null)
					categoryGroupIdSource = ServiceLocator.Instance.CategoryGroupProvider.GetByPrimaryKey(CategoryGroupId);
				return categoryGroupIdSource;
			}
			set { categoryGroupIdSource = value; }
		}

		///<summary>
		/// Budget: 
		///</summary>
	    [Bindable(true), Browsable(false)]
		public virtual Budget BudgetIdSource
		{
			get
			{
				// Same caching rule as CategoryGroupIdSource: with lazy loading off, null unless
				// assigned.
				if (LazyLoadEnabled && budgetIdSource == null)
					budgetIdSource = ServiceLocator.Instance.BudgetProvider.GetByPrimaryKey(BudgetId);
				return budgetIdSource;
			}
			set { budgetIdSource = value; }
		}

        public virtual DebitCollection DebitCollection
        {
            get
            {
                // A collection is loaded from the provider only outside database work with lazy
                // loading on; otherwise an empty one is cached, and a later getter call will not
                // reload it.
                if (this.debitCollection == null)
                {
                    if (!IsDbOperating && LazyLoadEnabled)
                    {
                        // The assignment goes through the setter, so Loaded is set and overrides
                        // in Category can attach their handlers.
                        DebitCollection = ServiceLocator.Instance.DebitProvider.GetByCategoryId(CategoryId);
                        // Back-references point each debit at this category so that it does not
                        // lazy-load its own copy of the parent.
                        foreach (Debit entity in debitCollection)
                            entity.CategoryIdSource = this as Category;
                    }
                    else
                        this.debitCollection = new DebitCollection();
                }

                return this.debitCollection;
            }
            set
            {
                this.debitCollection = value;
                // Loaded marks the collection as filled, which Category's override checks before
                // querying again.
                if (this.debitCollection != null) this.debitCollection.Loaded = true;
            }
        }

        public virtual TransferCollection TransferCollection
        {
            get
            {
                if (this.transferCollection == null)
                {
                    if (!IsDbOperating && LazyLoadEnabled)
                    {
                        // Only transfers whose DueToId is this category are loaded here; Category
                        // overrides this to take transfers in both directions.
                        TransferCollection = ServiceLocator.Instance.TransferProvider.GetByDueToId(CategoryId);
                        foreach (Transfer transfer in transferCollection)
                            transfer.DueToIdSource = this as Category;
                    }
                    else
                        this.transferCollection = new TransferCollection();
                }

                return this.transferCollection;
            }
            set
            {
                this.transferCollection = value;
                if (this.transferCollection != null) this.transferCollection.Loaded = true;
            }
        }

		#endregion
		
		#region Change Property
		///<summary>
		/// Querys the entity to find if a value has been 'dirtied' i.e. backed up and changed but not accepted 
		/// Uses reflection and the Columns struct. Input is based on property name and not column name.
		///</summary>
		public virtual bool IsChanged(string propertyName)
		{		
			// With no backup, every property counts as changed, which covers new and not yet
			// edited entities.
			if(backupData != null)
			{
				Type t = typeof(CategoryData);
				// The argument must be an exact field name of CategoryData; any other name makes
				// GetField return null, and this line throws a NullReferenceException.
				object currentValue = t.GetField(propertyName).GetValue(entityData);
				object oldValue = t.GetField(propertyName).GetValue(backupData);
				if(currentValue == null && oldValue == null) return false;
				if(currentValue == null && oldValue != null) return true;
				if(currentValue != null && oldValue == null) return true; 
				// Values are boxed, so Equals compares by value; an int 5 and a boxed 5 are equal.
				if ((currentValue).Equals(oldValue))
					return false;
				return true;
			}
			return true;
		}
		#endregion

		#region ToString Operations
		public override string ToString()
		{
			// Index 8 is the runtime type and 7 the newline, so the output starts with the type
			// name followed by one "- Name: value" line per column.
			return String.Format(CultureInfo.InvariantCulture, "{8}{7}- CategoryId: {0}{7}- CategoryGroupId: {1}{7}- BudgetId: {2}{7}- Description: {3}{7}- SortOrder: {4}{7}- Amount: {5}{7}- Flags: {6}{7}"
			,CategoryId
			,CategoryGroupId
			,BudgetId
			,Description
			,SortOrder
			,Amount
			,Flags
			,Environment.NewLine
			,this.GetType());
		}
		#endregion

		#region Equality Operations
		public virtual bool Equals( CategoryBase toObject )
		{
		    if (toObject == null) return false;
		    // This calls the static CategoryBase.Equals through the derived type name, comparing
		    // field by field rather than by reference.
		    return Category.Equals(this, toObject);
		}

		public static bool Equals(CategoryBase objA, CategoryBase objB)
		{		
			if(objA == null && objB == null) return true;
			// The XOR is true when exactly one side is null.
			if(objA == null ^ objB == null) return false;
		    bool toReturn = true;
			if(objA.CategoryId != objB.CategoryId) toReturn = false;
			if(objA.CategoryGroupId != objB.CategoryGroupId) toReturn = false;
			if(objA.BudgetId != objB.BudgetId) toReturn = false;
			// Description is compared through the trimmed getter, so values that differ only in
			// padding are equal.
			if(objA.Description != objB.Description) toReturn = false;
			if(objA.SortOrder != objB.SortOrder) toReturn = false;
			if(objA.Amount != objB.Amount) toReturn = false;
			if(objA.Flags != objB.Flags) toReturn = false;
			return toReturn;
		}
		#endregion

		#region Utility Methods
		/// Take the current entity data and returns a clone as a new entity acceptable to perform "Save".
		/// The new entity's CancelChanges method calls Reinitialize which offers the same behavior. 
		public override IEntity Clone(bool cloneAsNew)
		{
		    // Cloning the data keeps the copy from sharing state with this entity.
		    var clone = new Category { EntityData = entityData.Clone() as CategoryData };

			// An accepted clone looks unchanged, matching the source; a clone made as new gets id
			// -1 so the provider treats it as a new row.
			if(!cloneAsNew) clone.AcceptChanges();
			else clone.CategoryId = -1;
            
			return clone;
		}
		
		/// <summary>
		/// Overloaded method allows us to Reinitialize our entity to default values quickly.
		/// </summary>
		protected override void ReInitialize()
		{
			// Only the live data is reset; the backup and the cached related objects are kept.
			entityData = new CategoryData();
		}
		
		/// <summary>
		/// Overloaded method to handle deep save execution on our behalf. 
		/// Generated based on one-(multi) (true)parent, or one many to (false)parent. 
		/// Non-deep save is first, non-destructive (updates only if dirty) shallow update for the Entity.
		/// </summary>
		protected override void PerformEndEdit(ITransactionManager transaction, bool deep)
		{
		    // A deep save goes to the provider with the related records; otherwise only this row
		    // is saved. The base call comes last and runs after the provider has saved.
		    if(deep) ServiceLocator.Instance.CategoryProvider.DeepSave( transaction, (this as Category));
			else ServiceLocator.Instance.CategoryProvider.Save(transaction, (this as Category));
		    base.PerformEndEdit(transaction,deep);
		}

        /// <summary>
        /// Validates the entity object before transaction update.
        /// </summary>
        public override bool Validate(ITransactionManager transaction)
        {
            // The check reads the trimmed getter, so a description that is only spaces fails as
            // empty, and the 50-character limit applies to trimmed text.
            if (string.IsNullOrEmpty(this.Description))
                throw new InvalidOperationException(string.Format(Resources.ValidationNotNull, "Description"));
            if(!string.IsNullOrEmpty(this.Description) && this.Description.Length > 50)
                throw new InvalidOperationException(string.Format(Resources.ValidationStringMaxLength, "Description", 50));

            return true;
        }
		#endregion
        
        #region Static Method Wrappers
		public static CategoryCollection GetAll(ITransactionManager transaction)
		{
			return ServiceLocator.Instance.CategoryProvider.GetAll(transaction);
		}
        
        public static CategoryCollection GetAll()
		{
			// A null transaction makes the provider run outside any caller transaction.
			return GetAll(null);
		}

		public static Category GetByPrimaryKey(object primaryKey)
		{
			return GetByPrimaryKey(null, primaryKey);
		}


		public static Category GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
		{
			return ServiceLocator.Instance.CategoryProvider.GetByPrimaryKey(transaction, primaryKey);
		}
				
		public static CategoryCollection GetByCategoryGroupId(int categoryGroupId)
		{
			return GetByCategoryGroupId( null, categoryGroupId);
		}

		public static CategoryCollection GetByCategoryGroupId(ITransactionManager transaction, int categoryGroupId)
		{
			return ServiceLocator.Instance.CategoryProvider.GetByCategoryGroupId(transaction, categoryGroupId);
		}

		public static CategoryCollection GetByBudgetId(int budgetId)
		{
			return GetByBudgetId( null, budgetId);
		}

		public static CategoryCollection GetByBudgetId(ITransactionManager transaction, int budgetId)
		{
			return ServiceLocator.Instance.CategoryProvider.GetByBudgetId(transaction, budgetId);
		}


		#endregion

	}
}
