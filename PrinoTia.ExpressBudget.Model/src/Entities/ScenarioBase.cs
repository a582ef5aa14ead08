/*
 * Base for the Scenario entity, a row with ScenarioId, BudgetId, Name and Flags stored in a nested
 * ScenarioData object. Related Budget, Debt and Payment data is loaded lazily through
 * ServiceLocator providers. Setters write into entityData and raise property-change notices unless
 * a database operation is in progress. When backupData is set, it is the baseline that IsChanged
 * compares against. Clone copies the data object, Validate checks Name, PerformEndEdit hands the
 * entity to the scenario provider's Save or DeepSave, and the static getters forward to that
 * provider.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	/// <summary>
	/// Represents a row of the 'Scenario' table.
	/// </summary>
	/// <remarks>
	/// To get a strongly typed collection of <see cref="ScenarioCollection"/>,
	/// use the <see cref="GetAll()"/> method.
	/// </remarks>
	[Serializable]
	public abstract class ScenarioBase : Entity
	{
		/// <summary>
		/// Starting with backupData null makes IsChanged report every field as changed until a
		/// backup exists.
		/// </summary>
		public ScenarioBase()
		{
			entityData = new Scenario.ScenarioData();
			backupData = null;
		}

		[Browsable(false)]
		[XmlIgnore]
		public static string TableName
		{
			get { return "Scenario"; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public static string PrimaryKeyColumn
		{
			get { return columns.PrimaryKey; }
		}

		public override string GetTableName()
		{
			return TableName;
		}

		public override string GetPrimaryKeyColumn()
		{
			return columns.PrimaryKey;
		}

		[XmlIgnore]
		[Browsable(false)]
		public static Scenario.ScenarioColumns Columns
		{
			get { return columns; }
		}

        /// <summary>
        /// The setter ignores any value that is not a ScenarioData, leaving the current data
        /// unchanged. BackupData below follows the same rule.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
		protected override IEntityData EntityData
		{
			get { return entityData; }
			set
			{
				if (value is Scenario.ScenarioData)
				{
					entityData = value as Scenario.ScenarioData;
				}
			}
		}

        [Browsable(false)]
        [Bindable(false)]
        protected override IEntityData BackupData
		{
			get { return backupData; }
			set
			{
				if (value is Scenario.ScenarioData)
                {
                    backupData = value as Scenario.ScenarioData;
                }
			}
		}

		#region Data Properties
        
        /// <summary>
        /// Maps to ScenarioId. Convert.ToInt32 turns null into 0 and throws for values that cannot
        /// convert.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
		public override object PrimaryKey
		{
			get { return this.ScenarioId; }
			set { this.ScenarioId = System.Convert.ToInt32(value); }
		}

		/// <summary>
		/// The early return on an equal value means no notification is raised when nothing changes.
		/// Every setter here follows this pattern.
		/// </summary>
		[ReadOnly(false)]
        [Bindable(true)]
        [Description("")]
		public virtual int ScenarioId
		{
			get
			{
				return entityData.ScenarioId;
			}
			
			set
			{
				if (entityData.ScenarioId == value)
				{
					return;
				}
				
				entityData.ScenarioId = value;
                if (!IsDbOperating)
                    OnPropertyChanged(Scenario.Columns.ScenarioId);
			}
		}

        [Description("")]
        [Bindable(true)]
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
                    OnPropertyChanged(Scenario.Columns.BudgetId);
			}
		}

        /// <summary>
        /// The getter returns the stored name trimmed, and the setter compares trimmed text. If the
        /// stored name is "Home", assigning " Home " returns early and the stored value stays
        /// "Home". A whitespace-only stored name reads as empty, so the setter falls back to a raw
        /// comparison.
        /// </summary>
        [Description("")]
        [Bindable(true)]
        public virtual string Name
		{
			get
			{
                if (!string.IsNullOrEmpty(entityData.Name))
                {
                    return entityData.Name.Trim();
                }
                    
                return entityData.Name;
			}
			
			set
			{
                if (!string.IsNullOrEmpty(this.Name) && !string.IsNullOrEmpty(value))
                {
                    if (entityData.Name.Trim().Equals(value.Trim()))
                    {
                        return;
                    }
                }
                else if (entityData.Name == value)
                {
                    return;
                }
				
				entityData.Name = value;
                if (!IsDbOperating)
                    OnPropertyChanged(Scenario.Columns.Name);
			}
		}

        [Bindable(true)]
        [Description("")]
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
                    OnPropertyChanged(Scenario.Columns.Flags);
            }
        }

        /// <summary>
        /// Gets or sets the Budget for the BudgetId column which is mapped to the 'Budget' table.
        /// </summary>
        [Browsable(false)]
        [Bindable(true)]
        public virtual Budget BudgetIdSource
        {
            // Fetched on first read when lazy loading is on. If the provider returns null, the
            // field stays null and the next read fetches again. An explicitly assigned value is
            // returned as-is.
            get
            {
                if (LazyLoadEnabled && budgetIdSource == null)
                {
                    budgetIdSource = ServiceLocator.Instance.BudgetProvider.GetByPrimaryKey(BudgetId);
                }
                return budgetIdSource;
            }
            set { budgetIdSource = value; }
        }

        /// <summary>
        /// On first read, fetches the debts by ScenarioId through the setter, which marks them
        /// Loaded, and points each child back at this scenario. During a database operation, or
        /// with lazy loading off, an empty collection is created instead and is not marked Loaded.
        /// Assigning null makes the next read load again.
        /// </summary>
        public virtual DebtCollection DebtCollection
        {
            get
            {
                if (this.debtCollection == null)
                {
                    if (!IsDbOperating && LazyLoadEnabled)
                    {
                        this.DebtCollection = ServiceLocator.Instance.DebtProvider.GetByScenarioId(this.ScenarioId);
                        foreach (Debt child in debtCollection)
                        {
                            child.ScenarioIdSource = this as Scenario;
                        }
                    }
                    else
                    {
                        this.debtCollection = new DebtCollection();
                    }
                }
                return this.debtCollection;
            }
            set
            {
                debtCollection = value;
                if (debtCollection != null)
                    debtCollection.Loaded = true;
            }
        }

        /// <summary>
        /// Same lazy-load pattern as DebtCollection, applied to payments.
        /// </summary>
        public virtual PaymentCollection PaymentCollection
        {
            get
            {
                if (this.paymentCollection == null)
                {
                    if (!IsDbOperating && LazyLoadEnabled)
                    {
                        this.PaymentCollection = ServiceLocator.Instance.PaymentProvider.GetByScenarioId(this.ScenarioId);
                        foreach (Payment child in paymentCollection)
                        {
                            child.ScenarioIdSource = this as Scenario;
                        }
                    }
                    else
                    {
                        this.paymentCollection = new PaymentCollection();
                    }
                }
                return this.paymentCollection;
            }
            set
            {
                paymentCollection = value;
                if (paymentCollection != null)
                    paymentCollection.Loaded = true;
            }
        }

		/// <summary>
		/// Uses reflection on ScenarioData's public fields, so propertyName must be a field name
		/// such as "Name", not a Columns string such as "Scenario.Name". An unknown name makes
		/// GetField return null, and the call throws. Boxed values are compared with Equals, so
		/// equal ints count as unchanged. Without a backup, the result is always true.
		/// </summary>
		public virtual bool IsChanged(string propertyName)
		{
			if (this.backupData != null)
			{
				Type t = typeof(Scenario.ScenarioData);
				
				object currentValue = t.GetField(propertyName).GetValue(this.entityData);
				object backupValue = t.GetField(propertyName).GetValue(this.backupData);
	
				if (currentValue == null && backupValue == null)
				{
					return false;
				}
				else if (currentValue == null && backupValue != null)
				{
					return true;
				}
				else if (currentValue != null && backupValue == null)
				{
					return true;
				}
				else if (currentValue.Equals(backupValue))
				{
					return false;
				}
				else
				{
					return true;
				}
			}

			return true;
		}

		public virtual bool Equals(ScenarioBase toObject)
		{
			if (toObject == null)
			{
				return false;
			}

			return ScenarioBase.Equals(this, toObject);
		}

		/// <summary>
		/// Two nulls are equal and one null is not. Otherwise only the four data fields are
		/// compared, not references or related collections. Name is read through the trimming
		/// getter, so "A " equals "A".
		/// </summary>
		public static bool Equals(ScenarioBase objA, ScenarioBase objB)
		{
			if (objA == null && objB == null)
			{
				return true;
			}
			else if (objA == null ^ objB == null)
			{
				return false;
			}

			bool success = true;
			
			if (objA.ScenarioId != objB.ScenarioId) success = false;
			if (objA.BudgetId != objB.BudgetId) success = false;
			if (objA.Name != objB.Name) success = false;
			if (objA.Flags != objB.Flags) success = false;
			
			return success;
		}

		/// <summary>
		/// Builds a new Scenario around a copy of the data; related collections and sources are not
		/// copied. With cloneAsNew false, AcceptChanges is called on the copy. With cloneAsNew
		/// true, the copy gets ScenarioId -1, so cloning scenario 7 gives -1 with the same
		/// BudgetId, Name and Flags.
		/// </summary>
		public override IEntity Clone(bool cloneAsNew)
		{
            Scenario newEntity = new Scenario();

			newEntity.EntityData = entityData.Clone() as Scenario.ScenarioData;

			if (!cloneAsNew)
			{
                newEntity.AcceptChanges();
			}
			else
			{
				newEntity.ScenarioId = -1;
			}

			return newEntity;
		}

		/// <summary>
		/// Resets the data to defaults: ids and Flags become 0, and Name becomes empty.
		/// </summary>
		protected override void ReInitialize()
		{
			entityData = new Scenario.ScenarioData();
		}

		/// <summary>
		/// The provider save runs before the base EndEdit step. deep selects DeepSave instead of
		/// Save.
		/// </summary>
		protected override void PerformEndEdit(ITransactionManager transaction, bool deep)
		{
			if (deep)
			{
				ServiceLocator.Instance.ScenarioProvider.DeepSave(transaction, this as Scenario);
			}
			else
			{
				ServiceLocator.Instance.ScenarioProvider.Save(transaction, this as Scenario);
			}

			base.PerformEndEdit(transaction, deep);
		}

		/// <summary>
		/// Signals failure by throwing, never by returning false. Name is read trimmed, so a
		/// whitespace-only name fails as empty, and "  x  " passes with length 1. A 51-character
		/// name fails the length check.
		/// </summary>
		public override bool Validate(ITransactionManager transaction)
		{
		    if (string.IsNullOrEmpty(this.Name))
		    {
		    	throw new InvalidOperationException(string.Format(Properties.Resources.ValidationNotNull, "Name"));
            }

            if (!string.IsNullOrEmpty(this.Name) && this.Name.Length > 50)
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.ValidationStringMaxLength, "Name", 50));
            }

            return true;
		}

		/// <summary>
		/// The first line is the type name, followed by one "- Field: value" line per column.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{5}{4}- ScenarioId: {0}{4}- BudgetId: {1}{4}- Name: {2}{4}- Flags: {3}{4}", ScenarioId, BudgetId, Name, Flags, Environment.NewLine, GetType());
		}

		#endregion
		
		#region Source Foreign Key Property

		private Budget budgetIdSource;

		#endregion

		#region Custom Methods

		public static ScenarioCollection GetAll(ITransactionManager transaction)
		{
			return ServiceLocator.Instance.ScenarioProvider.GetAll(transaction);
		}
		
		/// <summary>
		/// The overloads without a transaction pass null to the provider.
		/// </summary>
		public static ScenarioCollection GetAll()
		{
            return GetAll(null);
		}

		public static Scenario GetByPrimaryKey(object primaryKey)
		{
            return GetByPrimaryKey(null, primaryKey);
		}

		public static Scenario GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
		{
            return ServiceLocator.Instance.ScenarioProvider.GetByPrimaryKey(transaction, primaryKey);
		}

		public static ScenarioCollection GetByBudgetId(int budgetId)
		{
            return GetByBudgetId(null, budgetId);
		}

		public static ScenarioCollection GetByBudgetId(ITransactionManager transaction, int budgetId)
		{
            return ServiceLocator.Instance.ScenarioProvider.GetByBudgetId(transaction, budgetId);
		}

		#endregion

		#region Member Variables
		
        private DebtCollection debtCollection;
        private PaymentCollection paymentCollection;

		private Scenario.ScenarioData entityData;
		private Scenario.ScenarioData backupData;
		/// <summary>
		/// One static instance is shared by all scenarios. It only builds column strings.
		/// </summary>
		private static Scenario.ScenarioColumns columns = new Scenario.ScenarioColumns();

		#endregion

		#region ScenarioColumns Struct

        /// <summary>
        /// Each value is qualified with the table name, for example "Scenario.Name". PrimaryKey and
        /// ScenarioId return the same string.
        /// </summary>
        public struct ScenarioColumns
        {
            public string AllColumns
            {
                get { return TableName + ".*"; }
            }

            public string PrimaryKey
            {
                get { return TableName + ".ScenarioId"; }
            }
            
		    public string ScenarioId
		    {
			    get { return TableName + ".ScenarioId"; }
		    }

		    public string BudgetId
		    {
			    get { return TableName + ".BudgetId"; }
		    }

		    public string Name
		    {
			    get { return TableName + ".Name"; }
		    }

            public string Flags
            {
                get { return TableName + ".Flags"; }
            }
        }
        #endregion
		
		#region ScenarioData Class
		
        /// <summary>
        /// This class holds all the underlying data values for the Scenario
        /// class.  The purpose of this class is to facilitate
        /// passing the data around, so if you wish to add more data
        /// fields to the Entity, you can simply regenerate the class
        /// and this class will have anything new you added to the database.
        /// </summary>
		[Serializable]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal class ScenarioData : IEntityData, ICloneable
		{
			public int ScenarioId;
			public int BudgetId;
			/// <summary>
			/// Name starts as an empty string rather than null.
			/// </summary>
			public string Name = string.Empty;
			public int Flags;
		
			/// <summary>
			/// Copies the four fields one by one. The Name string is shared between copies, which
			/// is fine because strings are immutable.
			/// </summary>
			public object Clone()
			{
				Scenario.ScenarioData data = new Scenario.ScenarioData();

				data.ScenarioId = this.ScenarioId;
				data.BudgetId = this.BudgetId;
				data.Name = this.Name;
				data.Flags = this.Flags;
		
				return data;
			}
		}
		#endregion
	}
}
