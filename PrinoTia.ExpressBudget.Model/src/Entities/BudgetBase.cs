using System;
using System.ComponentModel;
using System.Xml.Serialization;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Properties;
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	#region BudgetBase
	
	/// <summary>
	/// This class is the base class for the <see cref="Budget"/> class.
	/// </summary>
	[Serializable]
	public abstract class BudgetBase : Entity
	{
				
		#region Data Property
		/// <summary>
		/// entityData holds the current field values; backupData holds the values to compare
		/// against for change tracking and stays null until a backup is taken, which IsChanged
		/// treats as "everything changed".
		/// </summary>
		private BudgetData entityData;
		private BudgetData backupData;

		/// <summary>
		/// Initializes a new instance of the <see cref="BudgetBase"/> class.
		/// </summary>
		public BudgetBase()
		{
			// Starts with an empty Name, zero amounts and zero ids, so every property getter works
			// on a new instance before any load.
			entityData = new BudgetData();
			backupData = null;
		}
		#endregion
	
		#region Query Related Property
		/// <summary>
		///	Represents the name of the DataSource that this Entity maps to.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public static string TableName
		{
			get { return "Budget"; }
		}
		
		/// <summary>
		///	Represents the name of the DataSource that stores the PrimaryKey of this Entity.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public static string PrimaryKeyColumn
		{
			// Same value as Columns.PrimaryKey, so the key column is always qualified with the
			// table name, for example "Budget.BudgetId".
			get { return columns.PrimaryKey; }
		}

		/// <summary>
		/// Gets the name of the DataSource that this Entity maps to.
		/// </summary>
		public override string GetTableName()
		{
			return BudgetBase.TableName;
		}
		
		/// <summary>
		///	Gets the name of the DataSource that stores the PrimaryKey of this Entity.
		/// </summary>
		public override string GetPrimaryKeyColumn()
		{
			return columns.PrimaryKey;
		}
			
		#endregion
		
		#region Columns Struct
		/// <summary>
		/// Represents the columns in the Budget table.
		/// </summary>
		[XmlIgnore, Browsable(false)] 
		public static BudgetColumns Columns
		{
			get { return columns;}
		}
		
		/// <summary>
		/// A struct with only computed getters, so one shared static instance is enough and holds
		/// no state.
		/// </summary>
		private static BudgetColumns columns = new BudgetColumns();
		
		/// <summary>
		/// Represents the columns in the 'Budget' table. 
		/// </summary>
		public struct BudgetColumns
		{
			/// <summary>
			/// Gets a string that represents all columns in the 'Budget' table.   
			/// </summary>
			public string AllColumns
			{
				get { return BudgetBase.TableName + ".*"; }
			}
			/// <summary>
			/// Gets a string that represents the name of the column that represent the PrimaryKey of the 'Budget' table. 
			/// </summary>
			public string PrimaryKey
			{
				get { return BudgetBase.TableName + ".BudgetId"; }
			}
			
			/// <summary>
			/// Gets the name of the BudgetId column.
			/// </summary>
			/// <value>The database column name.</value>
			public string BudgetId
			{
				get { return BudgetBase.TableName + ".BudgetId"; }
			}
			/// <summary>
			/// Gets the name of the Name column.
			/// </summary>
			/// <value>The database column name.</value>
			public string Name
			{
				get { return BudgetBase.TableName + ".Name"; }
			}
			/// <summary>
			/// Gets the name of the MonthlyIncome column.
			/// </summary>
			/// <value>The database column name.</value>
			public string MonthlyIncome
			{
				get { return BudgetBase.TableName + ".MonthlyIncome"; }
			}
			/// <summary>
			/// Gets the name of the YearlyIncreaseRate column.
			/// </summary>
			/// <value>The database column name.</value>
			public string YearlyIncreaseRate
			{
				get { return BudgetBase.TableName + ".YearlyIncreaseRate"; }
			}
			/// <summary>
			/// Gets the name of the Flags column.
			/// </summary>
			/// <value>The database column name.</value>
			public string Flags
			{
				get { return BudgetBase.TableName + ".Flags"; }
			}
		}
		#endregion
		
		#region EntityData property
		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		[Browsable(false), Bindable(false)]
		protected override IEntityData EntityData
		{
			get { return this.entityData; }
			set
			{
				// Values of any other data type are silently ignored, so this entity can never end
				// up holding another entity's data class.
				if (value is BudgetData)
				{
					this.entityData = value as BudgetData;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the data that has changes
		/// </summary>
		/// <value>The data backup.</value>
		[Browsable(false), Bindable(false)]
		protected override IEntityData BackupData
		{
			get { return this.backupData; }
			set
			{
				// As with EntityData, only a BudgetData is accepted; anything else, including
				// null, leaves the old backup in place.
				if (value is BudgetData)
				{
					this.backupData = value as BudgetData;
				}
			}
		}
		#endregion
		
		#region Primary Key
		/// <summary>
		/// Gets or sets the Primary Key.
		/// </summary>
		/// <value><see cref="int"/>&gt; Primary Key.</value>
		[Browsable(false), Bindable(false)]
		public override object PrimaryKey
		{
			get { return this.BudgetId; }
			// Convert.ToInt32 accepts any convertible key, such as a boxed long or a numeric
			// string, and throws for values outside the int range.
			set	{ this.BudgetId = Convert.ToInt32(value); }
		}
		#endregion
		
		#region Properties
		
		[Bindable(true), ReadOnly(false)]
		[Description("")]
		public virtual int BudgetId
		{
			get { return this.entityData.BudgetId; }
			set
			{
				// Returning early on an equal value keeps PropertyChanged from firing when nothing
				// changed.
				if (this.entityData.BudgetId == value) return;
				
				this.entityData.BudgetId = value;
				// While the provider is filling the entity (IsDbOperating), no change notification
				// is raised, so loading does not look like a user edit.
				if (!this.IsDbOperating) OnPropertyChanged(Columns.BudgetId);
			}
		}
		
		[Bindable(true)]
		[Description("")]
		public virtual string Name
		{
			get
			{
				if (!String.IsNullOrEmpty(this.entityData.Name))
				{	
					// Handle trailing spaces introduced by RDBMS.
					return this.entityData.Name.Trim();
				}
				else
				{
					// Return whatever it is without trimming no matter what it is
					// (A null, 0 length string, a string with all spaces
					// or a non-empty string)
					return this.entityData.Name; 
				}
			}
			set
			{	
				// This checks the trimmed getter, while the compare below uses the raw field. Both
				// are non-empty together only when the stored name is non-empty.
				if (!String.IsNullOrEmpty(this.Name) && !String.IsNullOrEmpty(value))
				{
					// Handle trailing spaces introduced by RDBMS.
					if (this.entityData.Name.Trim().Equals(value.Trim())) return;
				}
				else
				{
					// Null and empty stay distinct here, so setting "" over null still counts as a
					// change and raises the event.
					if (this.entityData.Name == value) return;
				}

				// The value is stored untrimmed; trimming only happens on read and in the
				// comparison.
				this.entityData.Name = value;
				if (!this.IsDbOperating) OnPropertyChanged(Columns.Name);
			}
		}
		
		[Bindable(true)]
		[Description("")]
		public virtual decimal MonthlyIncome
		{
			get { return this.entityData.MonthlyIncome; }
			set
			{
				if (this.entityData.MonthlyIncome == value) return;
				
				this.entityData.MonthlyIncome = value;
				if (!this.IsDbOperating) OnPropertyChanged(Columns.MonthlyIncome);
			}
		}
		
		[Bindable(true)]
		[Description("")]
		public virtual decimal YearlyIncreaseRate
		{
			get { return this.entityData.YearlyIncreaseRate; }
			set
			{
				if (this.entityData.YearlyIncreaseRate == value) return;
				
				this.entityData.YearlyIncreaseRate = value;
				if (!this.IsDbOperating) OnPropertyChanged(Columns.YearlyIncreaseRate);
			}
		}
		
		[Bindable(true)]
		[Description("")]
		public virtual int Flags
		{
			get { return this.entityData.Flags; }
			set
			{
				if (this.entityData.Flags == value) return;
				
				this.entityData.Flags = value;
				if (!this.IsDbOperating) OnPropertyChanged(Columns.Flags);
			}
		}
		#endregion

		#region Collections

		private CategoryGroupCollection categoryGroupCollection;
		private CategoryCollection categoryCollection;
		private ScenarioCollection scenarioCollection;
		private DebitCollection debitCollection;

		/// <summary>
		/// Gets the <see cref="CategoryGroupCollection" /> collection of
		/// <see cref="CategoryGroup" /> objects
		/// related to this <see cref="Budget" />
		/// </summary>
		public virtual CategoryGroupCollection CategoryGroupCollection
		{
			get
			{
				if (categoryGroupCollection == null)
				{
					// The provider is only called when lazy loading is on and no database
					// operation is in progress; otherwise an empty collection stands in until one
					// is assigned.
					if (!this.IsDbOperating && this.LazyLoadEnabled)
					{
						// The load goes through the setter so that Loaded is set and any override
						// (as in Budget) can attach its handlers.
						this.CategoryGroupCollection = ServiceLocator.Instance.CategoryGroupProvider.GetByBudgetId(this.BudgetId);
						foreach(CategoryGroup item in categoryGroupCollection)
						{
							// Each child gets a back reference to this budget, so the child does
							// not load its parent again.
							item.BudgetIdSource = this as Budget;
						}
					}
					else
					{
						#region CategoryGroup Provider
						categoryGroupCollection = new CategoryGroupCollection();
						#endregion

					}
				}
				return categoryGroupCollection;
			}
			set
			{
				categoryGroupCollection = value;
				// Marks an assigned collection as loaded so the lazy path will not replace it
				// later. An assigned null makes the next get reload.
				if (categoryGroupCollection != null) {categoryGroupCollection.Loaded = true; }
			}
		}

		/// <summary>
		/// Gets the <see cref="CategoryCollection" /> collection of
		/// <see cref="Category" /> objects
		/// related to this <see cref="Budget" />
		/// </summary>
		public virtual CategoryCollection CategoryCollection
		{
			get
			{
				if (categoryCollection == null)
				{
					if (!this.IsDbOperating && this.LazyLoadEnabled)
					{
						this.CategoryCollection = ServiceLocator.Instance.CategoryProvider.GetByBudgetId(this.BudgetId);
						foreach(Category item in categoryCollection)
						{
							item.BudgetIdSource = this as Budget;
						}
					}
					else
					{
						#region Category Provider
						categoryCollection = new CategoryCollection();
						#endregion

					}
				}
				return categoryCollection;
			}
			set
			{
				categoryCollection = value;
				if (categoryCollection != null) {categoryCollection.Loaded = true; }
			}
		}

		/// <summary>
		/// Gets the <see cref="ScenarioCollection" /> collection of
		/// <see cref="Scenario" /> objects
		/// related to this <see cref="Budget" />
		/// </summary>
		public virtual ScenarioCollection ScenarioCollection
		{
			get
			{
				if (scenarioCollection == null)
				{
					if (!this.IsDbOperating && this.LazyLoadEnabled)
					{
						this.ScenarioCollection = ServiceLocator.Instance.ScenarioProvider.GetByBudgetId(this.BudgetId);
						foreach(Scenario item in scenarioCollection)
						{
							item.BudgetIdSource = this as Budget;
						}
					}
					else
					{
						#region Scenario Provider
						scenarioCollection = new ScenarioCollection();
						#endregion

					}
				}
				return scenarioCollection;
			}
			set
			{
				scenarioCollection = value;
				if (scenarioCollection != null) {scenarioCollection.Loaded = true; }
			}
		}

		/// <summary>
		/// Gets the <see cref="DebitCollection" /> collection of
		/// <see cref="Debit" /> objects
		/// related to this <see cref="Budget" />
		/// </summary>
		public virtual DebitCollection DebitCollection
		{
			get
			{
				if (debitCollection == null)
				{
					if (!this.IsDbOperating && this.LazyLoadEnabled)
					{
						this.DebitCollection = ServiceLocator.Instance.DebitProvider.GetByBudgetId(this.BudgetId);
						foreach(Debit item in debitCollection)
						{
							item.BudgetIdSource = this as Budget;
						}
					}
					else
					{
						#region Debit Provider
						debitCollection = new DebitCollection();
						#endregion

					}
				}
				return debitCollection;
			}
			set
			{
				debitCollection = value;
				if (debitCollection != null) {debitCollection.Loaded = true; }
			}
		}
		#endregion

		#region IsChanged Method
		
		#region IsChanged(string propertyName)

		/// <summary>
		/// Determines whether this entity changed using the property name.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		public virtual bool IsChanged(string propertyName)
		{
 			if (this.backupData != null)
 			{
 				// use reflection
 				Type t = typeof(BudgetData);
				// propertyName must match a public field of BudgetData exactly, for example
				// "MonthlyIncome". Any other name gives a null FieldInfo and the next line throws.
				System.Reflection.FieldInfo fi = t.GetField(propertyName);
				object currentValue = fi.GetValue(this.entityData);
				object backupValue = fi.GetValue(this.backupData);
				
				if (currentValue == null && backupValue == null) return false;
				if (currentValue == null && backupValue != null) return true;
				if (currentValue != null && backupValue == null) return true;
                if (currentValue.Equals(backupValue)) return false;
            }
			// With no backup, or when the values differ, the property is reported as changed.
			return true;
		}
		#endregion

		#endregion
		
		#region Equals Methods
		/// <summary>
		/// Determines whether the specified <see cref="Budget"/> instances are considered equal.
		/// </summary>
		/// <param name="toObject">The <see cref="Budget"/> instance to compare to.</param>
		/// <returns>Returns True if Equals, False otherwise.</returns>
		public virtual bool Equals(BudgetBase toObject)
		{
			if(toObject == null) return false;
			return BudgetBase.Equals(this, toObject);
		}
		
		/// <summary>
		/// Determines whether the specified <see cref="Budget"/> instances are considered equal.
		/// </summary>
		/// <param name="objA">The first <see cref="Budget"/> instance to compare.</param>
		/// <param name="objB">The second <see cref="Budget"/> instance to compare.</param>
		/// <returns>Returns True if Equals, False otherwise.</returns>
		public static bool Equals(BudgetBase objA, BudgetBase objB)
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(objA, objB)) return true;

			// If one is null, but not both, return false.
			if ((objA == null) || (objB == null)) return false; 
						
			bool equal = true;
			// Every field is compared without returning early, so the result is true only when all
			// five match. Name uses the trimmed getter on both sides.
			if (objA.BudgetId != objB.BudgetId) equal = false;
			if (objA.Name != objB.Name) equal = false;
			if (objA.MonthlyIncome != objB.MonthlyIncome) equal = false;
			if (objA.YearlyIncreaseRate != objB.YearlyIncreaseRate) equal = false;
			if (objA.Flags != objB.Flags) equal = false;
			
			return equal;
		}
		#endregion

		#region Clone Methods
		public override IEntity Clone(bool cloneAsNew)
		{
			// Only the scalar data is copied. The collections of the clone start unloaded and
			// lazy-load on their own.
			Budget budgetClone = new Budget();

			// Clone the Data from this instance
			// NOTE: this is a deep copy (all but parent and child objects)
			budgetClone.EntityData = this.entityData.Clone() as BudgetData;
			
			// A copy that keeps its identity is marked unchanged. A copy made as new gets BudgetId
			// -1, which also raises a change for that field.
			if (!cloneAsNew)
			{
				// Mark all data as unchanged.
				budgetClone.AcceptChanges();
			}
			else
			{
				// Mark the corresponding property as changed.
				budgetClone.BudgetId = -1;
			}
			return budgetClone;
		}
		#endregion

		#region ReInitialize Methods

		
		/// <summary>
		/// Reinitializes the entity.
		/// </summary>
		protected override void ReInitialize()
		{
			#region New Entity
			// Reinitialize the state of this instance.
			this.entityData = new BudgetData();
			#endregion
		}
		
		#endregion
		
		#region EndEdit Methods
		/// <summary>
		/// Performs the EndEdit action/functionality/behavior.
		/// </summary>
		/// <param name="transaction">The transaction to use to perform the end edit.</param>
		/// <param name="deep">Performs save shallow/deep</param>
		protected override void PerformEndEdit(ITransactionManager transaction, bool deep)
		{
			// DeepSave also passes the related collections to the provider. Save writes only this
			// row.
			if (deep)
				ServiceLocator.Instance.BudgetProvider.DeepSave(transaction, this as Budget);
			else
				ServiceLocator.Instance.BudgetProvider.Save(transaction, this as Budget);

			// The base is called after the provider save, so its end-edit work runs only once the
			// save has returned without throwing.
			base.PerformEndEdit(transaction, deep);
		}
		#endregion
		#region Validate Method

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		/// <returns>true or false</returns>
		public override bool Validate(ITransactionManager transaction)
		{
			// Checks use the trimmed Name, so a name of only spaces fails as empty and trailing
			// spaces do not count toward the 50-character limit.
			if(String.IsNullOrEmpty(this.Name))
				throw new InvalidOperationException(String.Format(Resources.ValidationNotNull, "Name"));
			
			if(!String.IsNullOrEmpty(this.Name) && this.Name.Length > 50)
				throw new InvalidOperationException(String.Format(Resources.ValidationStringMaxLength, "Name", 50));
			
			
			return true;
		}
		#endregion
		#region ToString Method


		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Budget"/>.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current <see cref="Budget"/>.</returns>
		public override string ToString()
		{
			// Invariant culture keeps decimal output stable, for example 1500.50 and never
			// 1500,50. Argument {6} is the runtime type and {5} the line break.
			return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{6}{5}- BudgetId: {0}{5}- Name: {1}{5}- MonthlyIncome: {2}{5}- YearlyIncreaseRate: {3}{5}- Flags: {4}{5}", BudgetId, Name, MonthlyIncome, YearlyIncreaseRate, Flags, System.Environment.NewLine, this.GetType());
		}
		#endregion

		#region GetAll Methods
		
		/// <summary>
		/// Gets All Budgets as a <see cref="BudgetCollection"/> instance.
		/// </summary>
		/// <param name="transaction">The transaction to use to get the <see cref="BudgetCollection"/> instance.</param>
		/// <returns>A <see cref="BudgetCollection"/> instance.</returns>
		public static BudgetCollection GetAll(ITransactionManager transaction)
		{
			return ServiceLocator.Instance.BudgetProvider.GetAll(transaction);
		}
		
		/// <summary>
		/// Gets All Budgets as a <see cref="BudgetCollection"/> instance.
		/// </summary>
		/// <returns>A <see cref="BudgetCollection"/> instance.</returns>
		public static BudgetCollection GetAll()
		{
			// A null transaction lets the provider choose its own connection handling.
			return GetAll(null);
		}
				
		#endregion

		#region GetByPrimaryKey(primarykey) Method
		
		/// <summary>
		/// Gets a Budget instance.
		/// </summary>
		/// <param name="primaryKey">The primary key of the Budget.</param>
		/// <returns>An instance of the Budget class.</returns>
		public static Budget GetByPrimaryKey(object primaryKey)
		{
			return GetByPrimaryKey(null, primaryKey);
		}

		/// <summary>
		/// Gets a Budget instance.
		/// </summary>
		/// <param name="transaction">The System.Transactions transaction to use.</param>
		/// <param name="primaryKey">The primary key of the Budget.</param>
		/// <returns>An instance of the Budget class.</returns>
		public static Budget GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
		{
			return ServiceLocator.Instance.BudgetProvider.GetByPrimaryKey(transaction, primaryKey);
		}
		#endregion

		#region Data Class

		/// <summary>
		/// This object holds the actual data for the Budget object.
		/// </summary>
		[Serializable]
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		internal class BudgetData : IEntityData, ICloneable
		{
			#region BudgetData Fields
			/// <summary>
			/// Name starts empty, not null, so Validate rejects a new budget until a name is set.
			/// </summary>
			public string  Name = String.Empty;
			public decimal  MonthlyIncome = 0.0m;
			public decimal  YearlyIncreaseRate = 0.0m;
			#endregion
		
			public int BudgetId;
			public int Flags;

			#region ICloneable Members
			/// <summary>
			/// Every field is a value type or an immutable string, so this member-by-member copy is
			/// independent of the source.
			/// </summary>
			public object Clone()
			{
				BudgetData data = new BudgetData();
				data.BudgetId = this.BudgetId;
				data.Name = this.Name;
				data.MonthlyIncome = this.MonthlyIncome;
				data.YearlyIncreaseRate = this.YearlyIncreaseRate;
				data.Flags = this.Flags;
				return data;
			}
			#endregion
		}
		#endregion
	}
	#endregion

}
