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
	#region PaymentBase
	/// <summary>
	/// Base for Payment: values live in a swappable PaymentData container so a backup copy can be
	/// kept and compared field by field in IsChanged, and Clone copies the container, not the
	/// entity.
	/// </summary>
	[Serializable]
	public abstract class PaymentBase : Entity
	{
		#region PaymentColumns
		/// <summary>
		/// Represents the columns within the database table [Payment] and its related entities.
		/// </summary>
		public struct PaymentColumns
		{
			#region Public Container Properties
			
			/// <summary>
			/// Represents the SQL statement to select all columns / properties.
			/// </summary>
			public string AllColumns
			{
				get
				{
					// Every column name is prefixed with the table name, so each value has the
					// form "Payment.Xxx"; the same strings are raised as property names in change
					// notifications.
					return PaymentBase.TableName + ".*";
				}
			}
			
			/// <summary>
			/// Represents the primary key column / property.
			/// </summary>
			public string PrimaryKey
			{
				get
				{
					return PaymentBase.TableName + ".PaymentId";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string PaymentId
			{
				get
				{
					return PaymentBase.TableName + ".PaymentId";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string ScenarioId
			{
				get
				{
					return PaymentBase.TableName + ".ScenarioId";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string Description
			{
				get
				{
					return PaymentBase.TableName + ".Description";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string Amount
			{
				get
				{
					return PaymentBase.TableName + ".Amount";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string StartDate
			{
				get
				{
					return PaymentBase.TableName + ".StartDate";
				}
			}
			
			/// <summary>
			/// Represents the database table column / entity property.
			/// </summary>
			public string Flags
			{
				get
				{
					return PaymentBase.TableName + ".Flags";
				}
			}
			#endregion
		
		}
		#endregion


		#region Constructors

		/// <summary>
		/// Creates a new <b>PaymentBase</b> instance.
		/// </summary>
		public PaymentBase()
		{
			// A fresh instance starts with no backup, so IsChanged reports every property as
			// changed until a backup is taken.
			entityData = new PaymentData();
			backupData = null;
		}

		#endregion


		#region Public Properties
		
		/// <summary>
		/// Represents the table name from the database.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public static string TableName
		{
			get
			{
				return "Payment";
			}
		}
		
		/// <summary>
		/// Represents the primary key column name from the database.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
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
		
		/// <summary>
		/// One shared struct instance serves all entities; its getters only build strings, so
		/// sharing it holds no state.
		/// </summary>
		private static PaymentColumns columns = new PaymentColumns();
		
		/// <summary>
		/// Represents the columns within the database table [Payment] and its related entities.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public static PaymentColumns Columns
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
		internal class PaymentData : IEntityData, ICloneable
		{
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int PaymentId;
			
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int ScenarioId;
			
			[EditorBrowsable(EditorBrowsableState.Never)]
			public string Description;
			
			[EditorBrowsable(EditorBrowsableState.Never)]
			public decimal Amount = (decimal) 0.0;
			
			/// <summary>
			/// DateTime.MinValue marks a start date that has not been set yet, as DateTime cannot
			/// be null.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public DateTime StartDate = DateTime.MinValue;
			
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int Flags;
		
			/// <summary>
			/// Returns a copy of itself.
			/// </summary>
			public object Clone() 
			{
				PaymentData copy = new PaymentData();
				 			
				copy.PaymentId = this.PaymentId;
				copy.ScenarioId = this.ScenarioId;
				copy.Description = this.Description;
				copy.Amount = this.Amount;
				copy.StartDate = this.StartDate;
				copy.Flags = this.Flags;
				
				return copy;
			}
		}
		
		private PaymentData entityData;
		private PaymentData backupData;

		/// <summary>
		/// Provides access to the entity data container.
		/// </summary>
		[Bindable(false), Browsable(false)]
		protected override IEntityData EntityData
		{
			get { return entityData; }
			// A container of any other type is ignored without error, so the previous data stays
			// in place.
			set { if (value is PaymentData) { entityData = value as PaymentData; } }
		}
		
		/// <summary>
		/// Provides access to the entity data backup container.
		/// </summary>
		[Bindable(false), Browsable(false)]
		protected override IEntityData BackupData
		{
			get { return backupData; }
			set { if (value is PaymentData) { backupData = value as PaymentData; } }
		}		
		#endregion
		
		#region PrimaryKey
		/// <summary>
		/// Holds the primary key property of the entity.
		/// </summary>
		[Bindable(false), Browsable(false)]
		public override object PrimaryKey
		{
			get { return PaymentId; }
			// Convert.ToInt32 accepts boxed numbers or numeric strings; a value that cannot be
			// converted throws here.
			set { PaymentId = System.Convert.ToInt32(value); }
		}
		#endregion

		#region Public Properties
		
				
		/// <summary>
		/// Gets or sets the <c>PaymentId</c> property. 
		/// </summary>
		[Bindable(true), ReadOnly(false), Description("")]
		public virtual int PaymentId
		{
			get
			{
				return entityData.PaymentId;
			}
			
			set
			{
				if (entityData.PaymentId == value)
				{
					return;
				}
				
				entityData.PaymentId = value;
				
				// Loads from the database fill properties with IsDbOperating set, so they raise no
				// change events.
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.PaymentId);
				}
			}
		}
		
		[Bindable(true), Description("")]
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
				{
					OnPropertyChanged(Columns.ScenarioId);
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the <c>Description</c> property. 
		/// </summary>
		/// <remarks>
		/// Data Type: <b>String</b> - The length should not exceed <b>50</b> characters.
		/// </remarks>
		[Bindable(true), Description("")]
		public virtual string Description
		{
			get
			{
				// Stored text is kept untrimmed; only the getter trims, so Validate measures the
				// trimmed length.
				if (!string.IsNullOrEmpty(entityData.Description))
				{
					return entityData.Description.Trim();
				}
				return entityData.Description;
			}
			
			set
			{
				// Two non-empty values that differ only in leading or trailing whitespace count as
				// equal and leave the stored text and events untouched; if either side is null or
				// empty, plain equality decides.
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
		public virtual decimal Amount
		{
			get
			{
				return entityData.Amount;
			}
			
			set
			{
				if (entityData.Amount == value)
				{
					return;
				}
				
				entityData.Amount = value;
				
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.Amount);
				}
			}
		}
		
		[Bindable(true), Description("")]
		public virtual DateTime StartDate
		{
			get
			{
				return entityData.StartDate;
			}
			
			set
			{
				if (entityData.StartDate == value)
				{
					return;
				}
				
				entityData.StartDate = value;
				
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.StartDate);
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
		
				
		private Scenario scenarioIdSource;
		
		/// <summary>
		/// 	Represents the <see cref="Scenario"/> entity corresponding to the <see cref="ScenarioId"/> property.
		/// </summary>
		[Bindable(true), Browsable(false)]
		public virtual Scenario ScenarioIdSource
		{
			get
			{
				// Loaded once on first read when lazy loading is on; a null result is not cached,
				// so each read retries the lookup.
				if (this.LazyLoadEnabled && scenarioIdSource == null)
				{
					scenarioIdSource = ServiceLocator.Instance.ScenarioProvider.GetByPrimaryKey(this.ScenarioId);
				}
				return scenarioIdSource;
			}
			set
			{
				scenarioIdSource = value;
			}
		}	

		#endregion Source Properties

		#region Methods


		/// <summary>
		/// Determines whether the specific property was changed.
		/// </summary>
		public virtual bool IsChanged(string propertyName)
		{
			if (backupData != null)
			{
				Type dataType = typeof(PaymentData);

				// propertyName must match a PaymentData field name such as "Amount", not a column
				// string like "Payment.Amount"; an unknown name gives null here and the next line
				// throws.
				System.Reflection.FieldInfo info = dataType.GetField(propertyName);

				object currentValue = info.GetValue(entityData);
				object backupValue = info.GetValue(backupData);

				if (currentValue == null && backupValue == null) return false;
				if (currentValue == null && backupValue != null) return true;
				if (!(currentValue == null) && backupValue == null) return true;
				// Values are boxed, so Equals compares by value; for example 5.0m and 5.00m are
				// equal.
				if (currentValue.Equals(backupValue)) return false;

				return true;
			}

			// Without a backup there is nothing to compare against, so every property counts as
			// changed.
			return true;
		}


		/// <summary>
		/// Determines whether <b>this</b> instance has the same property values as the supplied <see cref="Payment"/> instance.
		/// </summary>
		/// <param name="toObject">The object to compare to <b>this</b> instance.</param>
		/// <returns>
		/// <c>true</c> if the objects are equal in value; otherwise <c>false</c>.
		/// </returns>
		public virtual bool Equals(PaymentBase toObject)
		{
			if (toObject == null)
			{
				return false;
			}

			return Equals(this, toObject);
		}


		/// <summary>
		/// Determines whether the 2 <see cref="Payment"/> instances have the same property values.
		/// </summary>
		/// <param name="objA">The first <see cref="Payment"/> instance to compare.</param>
		/// <param name="objB">The second <see cref="Payment"/> instance to compare.</param>
		/// <returns>
		/// <c>true</c> if the objects are equal in value; otherwise <c>false</c>.
		/// </returns>
		public static bool Equals(PaymentBase objA, PaymentBase objB)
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

			if (objA.PaymentId != objB.PaymentId) eq = false;
			if (objA.ScenarioId != objB.ScenarioId) eq = false;

			// Compares the trimmed descriptions; null equals only null. An empty string and null
			// differ.
			if (objA.Description != null && objB.Description != null)
			{
				if (objA.Description != objB.Description) eq = false;
			}
			else if ((objA.Description == null) ^ (objB.Description == null))
			{
				eq = false;
			}

			if (objA.Amount != objB.Amount) eq = false;
			if (objA.StartDate != objB.StartDate) eq = false;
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
			Payment entity = new Payment();
			// The data container is copied, but the loaded scenario reference is not carried over.
			entity.EntityData = this.entityData.Clone() as PaymentData;

			if (!cloneAsNew)
			{
				entity.AcceptChanges();
			}
			else
			{
				// -1 marks the copy as not yet stored, so a save does not target the source row.
				entity.PaymentId = -1;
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
				// DeepSave goes through the provider, which may also save related entities; the
				// base call runs only after the save returns, so a failed save skips it.
				ServiceLocator.Instance.PaymentProvider.DeepSave(transaction, (Payment)this);
			}
			else
			{
				ServiceLocator.Instance.PaymentProvider.Save(transaction, (Payment)this);
			}
			
			base.PerformEndEdit(transaction, deep);
		}


		/// <exclude />
		protected override void ReInitialize()
		{
			entityData = new PaymentData();
		}


		/// <summary>
		/// Validates all properties that are mapped to the current entity for you.
		/// </summary>
		/// <param name="transaction">Information about the current database state.</param>
		/// <returns>A value indicating whether the property values are valid.</returns>
		/// <exception cref="System.InvalidOperationException">A value specified is greater than the maximum length of the database column.</exception>
		public override bool Validate(ITransactionManager transaction)
		{	
		
				// The trimmed length is checked, so 52 characters with two trailing spaces pass as
				// 50. Null and empty descriptions are allowed here.
				if (!string.IsNullOrEmpty(this.Description) && this.Description.Length > 50)
				{
					throw new InvalidOperationException(string.Format(Resources.ValidationStringMaxLength, "Description", 50));
				}

			return true;
		}
		
		
		#endregion


		#region Static Methods



		/// <summary>
		/// Returns a collection of all <see cref="Payment"/> instances found in the database.
		/// </summary>
		/// <returns>A collection of <see cref="Payment"/> instances.</returns>
		public static PaymentCollection GetAll()
		{
			// A null transaction leaves the provider to use its default transaction handling.
			return GetAll(null);
		}


		/// <summary>
		/// Returns a collection of all <see cref="Payment"/> instances found in the database using the default TransactionManager from ServiceLocator, or bubbling in an incoming TransactionManager if included
		/// </summary>
		/// <returns>A collection of <see cref="Payment"/> instances.</returns>
		public static PaymentCollection GetAll(ITransactionManager transaction)
		{
			return ServiceLocator.Instance.PaymentProvider.GetAll(transaction);
		}
		
	
		/// <summary>
		/// Returns the <see cref="Payment"/> instance from the data source
		/// using the specified primary key value.
		/// </summary>
		/// <param name="primaryKey">The unique identifier of the <see cref="Payment"/>.</param>
		/// <returns>An instance of the <see cref="Payment"/>.</returns>
		public static Payment GetByPrimaryKey(object primaryKey)
		{
			return GetByPrimaryKey(null, primaryKey);
		}
		
		/// <summary>
		/// Returns the <see cref="Payment"/> instance from the data source
		/// using the specified primary key value and incoming TransactionManager info.
		/// </summary>
		/// <param name="primaryKey">The unique identifier of the <see cref="Payment"/>.</param>
		/// <returns>An instance of the <see cref="Payment"/>.</returns>
		public static Payment GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
		{
			return ServiceLocator.Instance.PaymentProvider.GetByPrimaryKey(transaction, primaryKey);
		}
		
	
		/// <summary>
		/// Returns a collection of <see cref="Payment"/> instances referenced by the <see cref="ScenarioId"/> property.
		/// </summary>
		/// <param name="scenarioId">The foreign key property referenced by the entity.</param>
		/// <returns>A collection of <see cref="Payment"/> instances.</returns>
		public static PaymentCollection GetByScenarioId(int scenarioId)
		{
			return GetByScenarioId(null, scenarioId);
		}

		/// <summary>
		/// Returns a collection of <see cref="Payment"/> instances referenced by the <see cref="ScenarioId"/> property.
		/// using the specified incoming TransactionManager info.
		/// </summary>
		/// <param name="scenarioId">The foreign key property referenced by the entity.</param>
		/// <returns>A collection of <see cref="Payment"/> instances.</returns>
		public static PaymentCollection GetByScenarioId(ITransactionManager transaction, int scenarioId)
		{
			return ServiceLocator.Instance.PaymentProvider.GetByScenarioId(transaction, scenarioId);
		}
		
		
		
		#endregion
		
		#region MiscMethods
		/// <summary>
		/// Converts the current entity to a readable string.
		/// </summary>
		/// <returns>String representing the <see cref="Payment"/> instance.</returns>
		public override string ToString()
		{
			// Formatted with the invariant culture so the Amount and StartDate text does not
			// depend on the machine's locale.
			return
				string.Format(CultureInfo.InvariantCulture,
					"{7}{6}- PaymentId: {0}{6}- ScenarioId: {1}{6}- Description: {2}{6}- Amount: {3}{6}- StartDate: {4}{6}- Flags: {5}{6}",
					this.PaymentId,
					this.ScenarioId,
					this.Description == null ? string.Empty : this.Description.ToString(),
					this.Amount,
					this.StartDate,
					this.Flags,
					Environment.NewLine,
					this.GetType()
					);
		}
		#endregion
	}
	#endregion
}
