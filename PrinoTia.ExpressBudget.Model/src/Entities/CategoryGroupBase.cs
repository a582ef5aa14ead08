using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Globalization;
using PrinoTia.ExpressBudget.Model.Properties;
using PrinoTia.ExpressBudget.Model.Providers;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;


namespace PrinoTia.ExpressBudget.Model.Entities
{
	#region CategoryGroupBase
	/// <summary>
	/// Base for CategoryGroup: same container and backup scheme as other entities, plus lazy
	/// collections of child categories and debits keyed by CategoryGroupId.
	/// </summary>
	[Serializable]
	public abstract class CategoryGroupBase : Entity
	{
		#region CategoryGroupColumns
		/// <summary>
		/// Represents the columns within the database table [CategoryGroup] and its related entities.
		/// </summary>
		public struct CategoryGroupColumns
		{
			#region Public Container Properties
			
			/// <summary>
			/// Represents the SQL statement to select all columns / properties.
			/// </summary>
			public string AllColumns
			{
				get
				{
					return CategoryGroupBase.TableName + ".*";
				}
			}
			
			/// <summary>
			/// Represents the primary key column / property.
			/// </summary>
			public string PrimaryKey
			{
				get
				{
					// Yields "CategoryGroup.CategoryGroupId"; the same string is used both as the
					// key column and as the change notification name.
					return CategoryGroupBase.TableName + ".CategoryGroupId";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string CategoryGroupId
			{
				get
				{
					return CategoryGroupBase.TableName + ".CategoryGroupId";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string BudgetId
			{
				get
				{
					return CategoryGroupBase.TableName + ".BudgetId";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string Description
			{
				get
				{
					return CategoryGroupBase.TableName + ".Description";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string SortOrder
			{
				get
				{
					return CategoryGroupBase.TableName + ".SortOrder";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string Flags
			{
				get
				{
					return CategoryGroupBase.TableName + ".Flags";
				}
			}
			#endregion
		
		}
		#endregion


		#region Constructors

		/// <summary>
		/// Creates a new <b>CategoryGroupBase</b> instance.
		/// </summary>
		public CategoryGroupBase()
		{
			entityData = new CategoryGroupData();
			// No backup yet, so IsChanged reports every property as changed until one is taken.
			backupData = null;
		}

		#endregion


		#region Public Properties
		
		/// <summary>
		/// Represents the table name from the database.
		/// </summary>
		[Browsable(false), XmlIgnore]
		public static string TableName
		{
			get
			{
				return "CategoryGroup";
			}
		}
		
		/// <summary>
		/// Represents the primary key column name from the database.
		/// </summary>
		[Browsable(false), XmlIgnore]
		public static string PrimaryKeyColumn
		{
			get
			{
				return columns.PrimaryKey;
			}
		}
		#endregion


		#region Overrides entity
		/// <summary>
		/// Gets the entity DAL table name (This method is required by several abstract classes - e.g. Entity base, EntityProvider).
		/// </summary>
		/// <returns>The name of the table as a <see cref="string" />.</returns>
		public override string GetTableName()
		{
			return TableName;
		}

		/// <summary>
		/// Gets the entity DAL primary key name (This method is required by several abstract classes - e.g. Entity base, EntityProvider).
		/// </summary>
		/// <returns>The name of the primary key column as a <see cref="string" />.</returns>
		public override string GetPrimaryKeyColumn()
		{
			return columns.PrimaryKey;
		}
		#endregion
		#region Columns
		
		private static CategoryGroupColumns columns = new CategoryGroupColumns();
		
		/// <summary>
		/// Represents the columns within the database table [CategoryGroup] and its related entities.
		/// </summary>
		[Browsable(false), XmlIgnore]
		public static CategoryGroupColumns Columns
		{
			get
			{
				return columns;
			}
		}
		#endregion


		#region EntityData
		
		/// <summary>
		/// Represents the container that holds the current entity data.
		/// </summary>
		[Serializable, EditorBrowsable(EditorBrowsableState.Never)]
		internal class CategoryGroupData : IEntityData, ICloneable
		{
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int CategoryGroupId;
			
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int BudgetId;
			
			/// <summary>
			/// Starts empty rather than null, yet Validate still rejects it until a description is
			/// set.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public string Description = string.Empty;
			
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int SortOrder;
			
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int Flags;
		
			/// <summary>
			/// Returns a copy of itself.
			/// </summary>
			public object Clone() 
			{
				CategoryGroupData copy = new CategoryGroupData();
				 			
				copy.CategoryGroupId = this.CategoryGroupId;
				copy.BudgetId = this.BudgetId;
				copy.Description = this.Description;
				copy.SortOrder = this.SortOrder;
				copy.Flags = this.Flags;
				
				return copy;
			}
		}
		
		private CategoryGroupData entityData;
		private CategoryGroupData backupData;

		/// <summary>
		/// Provides access to the entity data container.
		/// </summary>
		[Bindable(false), Browsable(false)]
		protected override IEntityData EntityData
		{
			get { return entityData; }
			// A value of another container type is silently ignored.
			set { if (value is CategoryGroupData) { entityData = value as CategoryGroupData; } }
		}
		
		/// <summary>
		/// Provides access to the entity data backup container.
		/// </summary>
		[Bindable(false), Browsable(false)]
		protected override IEntityData BackupData
		{
			get { return backupData; }
			set { if (value is CategoryGroupData) { backupData = value as CategoryGroupData; } }
		}		
		#endregion
		
		#region PrimaryKey
		/// <summary>
		/// Holds the primary key property of the entity.
		/// </summary>
		[Bindable(false), Browsable(false)]
		public override object PrimaryKey
		{
			get { return CategoryGroupId; }
			// The value must be convertible to Int32, or Convert throws.
			set { CategoryGroupId = System.Convert.ToInt32(value); }
		}
		#endregion

		#region Public Properties
		
				
		/// <summary>
		/// Gets or sets the <c>CategoryGroupId</c> property. 
		/// </summary>
		[Bindable(true), ReadOnly(false), Description("")]
		public virtual int CategoryGroupId
		{
			get
			{
				return entityData.CategoryGroupId;
			}
			
			set
			{
				if (entityData.CategoryGroupId == value)
				{
					return;
				}
				
				entityData.CategoryGroupId = value;
				
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.CategoryGroupId);
				}
			}
		}
		
		[Bindable(true), Description("")]
		public virtual int BudgetId
		{
			get
			{
				return entityData.BudgetId;
			}
			
			set
			{
				if (entityData.BudgetId == value)
				{
					return;
				}
				
				entityData.BudgetId = value;
				
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.BudgetId);
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the <c>Description</c> property. 
		/// </summary>
		/// <remarks>
		/// Data Type: <b>String</b> - The length should not exceed <b>50</b> characters.<br/>
		/// Allows Nulls: false - No Default Value.
		/// </remarks>
		[Bindable(true), Description("")]
		public virtual string Description
		{
			get
			{
				if (!string.IsNullOrEmpty(entityData.Description))
				{
					return entityData.Description.Trim();
				}
				return entityData.Description;
			}
			
			set
			{
				// Descriptions differing only in surrounding whitespace are treated as unchanged
				// and raise no event; otherwise plain equality decides.
				if (!string.IsNullOrEmpty(Description) && !string.IsNullOrEmpty(value))
				{
					if (entityData.Description.Trim().Equals(value.Trim()))
					{
						return;
					}
				}
				else if (entityData.Description == value)
				{
					return;
				}
				
				entityData.Description = value;
				
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.Description);
				}
			}
		}
		
		[Bindable(true), Description("")]
		public virtual int SortOrder
		{
			get
			{
				return entityData.SortOrder;
			}
			
			set
			{
				if (entityData.SortOrder == value)
				{
					return;
				}
				
				entityData.SortOrder = value;
				
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.SortOrder);
				}
			}
		}

		[Bindable(true), Description("")]
		public virtual int Flags
		{
			get
			{
				return entityData.Flags;
			}
			
			set
			{
				if (entityData.Flags == value)
				{
					return;
				}
				
				entityData.Flags = value;
				
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.Flags);
				}
			}
		}		
		#endregion Public Properties

		#region Source Properties
		
				
		private Budget budgetIdSource;
		
		/// <summary>
		/// 	Represents the <see cref="Budget"/> entity corresponding to the <see cref="BudgetId"/> property.
		/// </summary>
		[Bindable(true), Browsable(false)]
		public virtual Budget BudgetIdSource
		{
			get
			{
				// Only fetched when lazy loading is on and nothing is cached; a null lookup result
				// causes a fresh lookup on every read.
				if (this.LazyLoadEnabled && budgetIdSource == null)
				{
					budgetIdSource = ServiceLocator.Instance.BudgetProvider.GetByPrimaryKey(this.BudgetId);
				}
				return budgetIdSource;
			}
			set
			{
				budgetIdSource = value;
			}
		}	

		#endregion Source Properties


		#region Target Properties

				

		private CategoryCollection categoryCollection;
		
		/// <summary>
		/// 	Represents a collection of <see cref="Category"/> objects
		/// 	related by the foreign key column <c>CategoryGroupId</c>.
		/// </summary>
		public virtual CategoryCollection CategoryCollection
		{
			get
			{
				if (categoryCollection == null)
				{
					// During a database operation or with lazy loading off, an empty collection is
					// cached instead, so later reads do not load from the database until the
					// property is set again.
					if (!IsDbOperating && LazyLoadEnabled)
					{
						// Assigning through the property rather than the field marks the
						// collection as loaded and, in CategoryGroup, wires its change handlers.
						this.CategoryCollection = ServiceLocator.Instance.CategoryProvider.GetByCategoryGroupId(this.CategoryGroupId);
						
						for (int ctr = 0; ctr < categoryCollection.Count; ctr++)
						{
							// Each child gets this group as its parent reference, so reading a
							// child's parent does not trigger a further lookup.
							categoryCollection[ctr].CategoryGroupIdSource = this as CategoryGroup;
						}
					}
					else
					{
						// This empty collection is stored in the field directly, so it is not
						// marked as loaded.
						categoryCollection = new CategoryCollection();
					}
				}
				return categoryCollection;
			}
			set
			{
				categoryCollection = value;
				if (categoryCollection != null)
				{
                    // Set for every non-null assignment, including caller-supplied lists, so the
                    // collection reports itself as loaded.
                    categoryCollection.Loaded = true;
				}
			}
		}


		private DebitCollection debitCollection;
		
		/// <summary>
		/// 	Represents a collection of <see cref="Debit"/> objects
		/// 	related by the foreign key column <c>CategoryGroupId</c>.
		/// </summary>
		public virtual DebitCollection DebitCollection
		{
			get
			{
				if (debitCollection == null)
				{
					if (!IsDbOperating && LazyLoadEnabled)
					{
						// Goes through the property setter so the loaded flag is set before
						// children are linked back.
						this.DebitCollection = ServiceLocator.Instance.DebitProvider.GetByCategoryGroupId(this.CategoryGroupId);
						
						for (int ctr = 0; ctr < debitCollection.Count; ctr++)
						{
							// Links each debit back to this group, sparing a lookup by
							// CategoryGroupId later.
							debitCollection[ctr].CategoryGroupIdSource = this as CategoryGroup;
						}
					}
					else
					{
						debitCollection = new DebitCollection();
					}
				}
				return debitCollection;
			}
			set
			{
				debitCollection = value;
				if (debitCollection != null)
				{
                    debitCollection.Loaded = true;
				}
			}
		}
		#endregion

		#region Methods


		/// <summary>
		/// Determines whether the specific property was changed.
		/// </summary>
		public virtual bool IsChanged(string propertyName)
		{
			if (backupData != null)
			{
				Type dataType = typeof(CategoryGroupData);

				// Expects a CategoryGroupData field name such as "SortOrder"; any other name
				// returns null and GetValue then throws.
				System.Reflection.FieldInfo info = dataType.GetField(propertyName);

				object currentValue = info.GetValue(entityData);
				object backupValue = info.GetValue(backupData);

				if (currentValue == null && backupValue == null) return false;
				if (currentValue == null && backupValue != null) return true;
				if (!(currentValue == null) && backupValue == null) return true;
				if (currentValue.Equals(backupValue)) return false;

				return true;
			}

			return true;
		}


		/// <summary>
		/// Determines whether <b>this</b> instance has the same property values as the supplied <see cref="CategoryGroup"/> instance.
		/// </summary>
		/// <param name="toObject">The object to compare to <b>this</b> instance.</param>
		/// <returns>
		/// <c>true</c> if the objects are equal in value; otherwise <c>false</c>.
		/// </returns>
		public virtual bool Equals(CategoryGroupBase toObject)
		{
			if (toObject == null)
			{
				return false;
			}

			return Equals(this, toObject);
		}


		/// <summary>
		/// Determines whether the 2 <see cref="CategoryGroup"/> instances have the same property values.
		/// </summary>
		/// <param name="objA">The first <see cref="CategoryGroup"/> instance to compare.</param>
		/// <param name="objB">The second <see cref="CategoryGroup"/> instance to compare.</param>
		/// <returns>
		/// <c>true</c> if the objects are equal in value; otherwise <c>false</c>.
		/// </returns>
		public static bool Equals(CategoryGroupBase objA, CategoryGroupBase objB)
		{
			if (objA == null && objB == null)
			{
				return true;
			}

			if ((objA == null && objB != null) || (objA != null && objB == null))
			{
				return false;
			}


			bool eq = true;

			if (objA.CategoryGroupId != objB.CategoryGroupId) eq = false;
			if (objA.BudgetId != objB.BudgetId) eq = false;
			// Compares trimmed descriptions with ordinal string equality; null equals only null.
			if (objA.Description != objB.Description) eq = false;
			if (objA.SortOrder != objB.SortOrder) eq = false;
			if (objA.Flags != objB.Flags) eq = false;
			return eq;
		}


		/// <summary>
		/// Returns a copy of <b>this</b> instance.
		/// </summary>
		/// <param name="cloneAsNew">
		/// If <c>true</c> the cloned entity will be marked as a new entity.<br/>
		/// If <c>false</c> the cloned entity will be marked as an existing entity.
		/// </param>
		/// <returns>A copy of <b>this</b> instance as an <see cref="IEntity"/>.</returns>
		public override IEntity Clone(bool cloneAsNew)
		{
			CategoryGroup entity = new CategoryGroup();
			// Only scalar data is copied; the category and debit collections and the parent budget
			// are not.
			entity.EntityData = this.entityData.Clone() as CategoryGroupData;

			if (!cloneAsNew)
			{
				entity.AcceptChanges();
			}
			else
			{
				// -1 marks the copy as new so saving does not overwrite the source row.
				entity.CategoryGroupId = -1;
			}
			
			return entity;
		}


		/// <summary>
		/// Raises the <c>EndEdit</c> event on the entity, and depending on the specified
		/// parameter, performs a deep Datbase Save as well or a regular save.
		/// </summary>
		/// <param name="transaction">Provides the database transaction object.</param>
		/// <param name="deep">Performs a deep datbase save if set to <c>true</c>. Otherwise performs a regular database save.</param>
		protected override void PerformEndEdit(ITransactionManager transaction, bool deep)
		{
			if (deep)
			{
				// Deep save goes through the provider and may also cover the child collections;
				// the base EndEdit runs only after a save that did not throw.
				ServiceLocator.Instance.CategoryGroupProvider.DeepSave(transaction, (CategoryGroup)this);
			}
			else
			{
				ServiceLocator.Instance.CategoryGroupProvider.Save(transaction, (CategoryGroup)this);
			}
			
			base.PerformEndEdit(transaction, deep);
		}


		/// <exclude />
		protected override void ReInitialize()
		{
			entityData = new CategoryGroupData();
		}


		/// <summary>
		/// Validates all properties that are mapped to the current entity for you.
		/// </summary>
		/// <param name="transaction">Information about the current database state.</param>
		/// <returns>A value indicating whether the property values are valid.</returns>
		/// <exception cref="System.InvalidOperationException">A required value was not supplied.</exception>
		/// <exception cref="System.InvalidOperationException">A value specified is greater than the maximum length of the database column.</exception>
		public override bool Validate(ITransactionManager transaction)
		{	
					
			// A description is required here: null, empty, or whitespace only (trimmed to empty by
			// the getter) all throw.
			if (string.IsNullOrEmpty(this.Description))
			{
				throw new InvalidOperationException(string.Format(Resources.ValidationNotNull, "Description"));
			}

		
				// Length is measured after trimming, so up to 50 visible characters pass whatever
				// the surrounding whitespace.
				if (!string.IsNullOrEmpty(this.Description) && this.Description.Length > 50)
				{
					throw new InvalidOperationException(string.Format(Resources.ValidationStringMaxLength, "Description", 50));
				}

			return true;
		}
		
		
		#endregion


		#region Static Methods



		/// <summary>
		/// Returns a collection of all <see cref="CategoryGroup"/> instances found in the database.
		/// </summary>
		/// <returns>A collection of <see cref="CategoryGroup"/> instances.</returns>
		public static CategoryGroupCollection GetAll()
		{
			return GetAll(null);
		}


		/// <summary>
		/// Returns a collection of all <see cref="CategoryGroup"/> instances found in the database using the default TransactionManager from ServiceLocator, or bubbling in an incoming TransactionManager if included
		/// </summary>
		/// <returns>A collection of <see cref="CategoryGroup"/> instances.</returns>
		public static CategoryGroupCollection GetAll(ITransactionManager transaction)
		{
			return ServiceLocator.Instance.CategoryGroupProvider.GetAll(transaction);
		}
		
	
		/// <summary>
		/// Returns the <see cref="CategoryGroup"/> instance from the data source
		/// using the specified primary key value.
		/// </summary>
		/// <param name="primaryKey">The unique identifier of the <see cref="CategoryGroup"/>.</param>
		/// <returns>An instance of the <see cref="CategoryGroup"/>.</returns>
		public static CategoryGroup GetByPrimaryKey(object primaryKey)
		{
			return GetByPrimaryKey(null, primaryKey);
		}
		
		/// <summary>
		/// Returns the <see cref="CategoryGroup"/> instance from the data source
		/// using the specified primary key value and incoming TransactionManager info.
		/// </summary>
		/// <param name="primaryKey">The unique identifier of the <see cref="CategoryGroup"/>.</param>
		/// <returns>An instance of the <see cref="CategoryGroup"/>.</returns>
		public static CategoryGroup GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
		{
			return ServiceLocator.Instance.CategoryGroupProvider.GetByPrimaryKey(transaction, primaryKey);
		}
		
	
		/// <summary>
		/// Returns a collection of <see cref="CategoryGroup"/> instances referenced by the <see cref="BudgetId"/> property.
		/// </summary>
		/// <param name="budgetId">The foreign key property referenced by the entity.</param>
		/// <returns>A collection of <see cref="CategoryGroup"/> instances.</returns>
		public static CategoryGroupCollection GetByBudgetId(int budgetId)
		{
			return GetByBudgetId(null, budgetId);
		}

		/// <summary>
		/// Returns a collection of <see cref="CategoryGroup"/> instances referenced by the <see cref="BudgetId"/> property.
		/// using the specified incoming TransactionManager info.
		/// </summary>
		/// <param name="budgetId">The foreign key property referenced by the entity.</param>
		/// <returns>A collection of <see cref="CategoryGroup"/> instances.</returns>
		public static CategoryGroupCollection GetByBudgetId(ITransactionManager transaction, int budgetId)
		{
			return ServiceLocator.Instance.CategoryGroupProvider.GetByBudgetId(transaction, budgetId);
		}
		
		
		
		#endregion
		
		#region MiscMethods
		/// <summary>
		/// Converts the current entity to a readable string.
		/// </summary>
		/// <returns>String representing the <see cref="CategoryGroup"/> instance.</returns>
		public override string ToString()
		{
			// The invariant culture keeps the output the same on every machine; {6} is the runtime
			// type name that opens the text.
			return
				string.Format(CultureInfo.InvariantCulture,
					"{6}{5}- CategoryGroupId: {0}{5}- BudgetId: {1}{5}- Description: {2}{5}- SortOrder: {3}{5}- Flags: {4}{5}",
					this.CategoryGroupId,
					this.BudgetId,
					this.Description,
					this.SortOrder,
					this.Flags,
					Environment.NewLine,
					this.GetType()
					);
		}
		#endregion
	}
	#endregion
}
