namespace PrinoTia.ExpressBudget.Model.Entities
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using System.Xml.Serialization;

	using PrinoTia.ExpressBudget.Model.Entities.Base;
	using PrinoTia.ExpressBudget.Model.Entities.Collections;
	using PrinoTia.ExpressBudget.Model.Providers;

	/// <summary>
	/// Base class for the Transfer entity.
	/// </summary>
	[Serializable]
	public abstract class TransferBase : Entity
	{
		private TransferData entityData;

		private TransferData backupData = null;

		private Category dueToIdSource;

		private Category dueFromIdSource;

		/// <summary>
		/// Create a new instance of the <see cref="TransferBase"/> class.
		/// </summary>
		public TransferBase()
		{
			this.entityData = new TransferData();
			this.backupData = null;
		}

		/// <summary>
		/// Gets the name of the database table associated with this type of object.
		/// </summary>
		/// <value>The name of the table.</value>
		[Browsable(false), XmlIgnore()]
		public static string TableName
		{
			get
			{
				return "Transfer";
			}
		}

		/// <summary>
		/// Gets the primary key column.
		/// </summary>
		/// <value>The primary key column.</value>
		[Browsable(false), XmlIgnore()]
		public static string PrimaryKeyColumn
		{
			get
			{
					return columns.PrimaryKey;
			}
		}


		/// <summary>
		/// This method gets the name of the database table associated with this type of object.
		/// </summary>
		public override string GetTableName()
		{
			return TransferBase.TableName;
		}

		/// <summary>
		/// This method gets the primary key column.
		/// </summary>
		public override string GetPrimaryKeyColumn()
		{
			return TransferBase.Columns.PrimaryKey;
		}

		/// <summary>
		/// Gets the columns.
		/// </summary>
		/// <value>The columns.</value>
		[Browsable(false), XmlIgnore()]
		public static TransferColumns Columns
		{
			get
			{
				return columns;
			}
		}
		
		private static TransferColumns columns = new TransferColumns();

		/// <summary>
		/// Describes TransferColumns
		/// </summary>
		public struct TransferColumns
		{
			/// <summary>
			/// Represents all columns('*').
			/// </summary>
			public string AllColumns
			{
				get {return TransferBase.TableName + ".*";}
			}
			/// <summary>
			/// Represents the primary key column.
			/// </summary>
			public string PrimaryKey
			{
				get {return TransferBase.TableName + ".TransferId";}
			}
			/// <summary>
			/// Represents the TransferId column.
			/// </summary>
			public string TransferId
			{
				get {return TransferBase.TableName + ".TransferId";}
			}
			/// <summary>
			/// Represents the DueToId column.
			/// </summary>
			public string DueToId
			{
				get {return TransferBase.TableName + ".DueToId";}
			}
			/// <summary>
			/// Represents the DueFromId column.
			/// </summary>
			public string DueFromId
			{
				get {return TransferBase.TableName + ".DueFromId";}
			}
			/// <summary>
			/// Represents the Date column.
			/// </summary>
			public string Date
			{
				get {return TransferBase.TableName + ".Date";}
			}
			/// <summary>
			/// Represents the Amount column.
			/// </summary>
			public string Amount
			{
				get {return TransferBase.TableName + ".Amount";}
			}
			
			/// <summary>
			/// Represents the Flags column.
			/// </summary>
			public string Flags
			{
				get {return TransferBase.TableName + ".Flags";}
			}
		}

		/// <summary>
		/// Gets the entity data.
		/// </summary>
		/// <value>The entity data.</value>
		[Bindable(false), Browsable(false)]
		protected override IEntityData EntityData
		{
			get
			{
				return this.entityData;
			}

			set
			{
				// Values of any other type, null included, are ignored and the current data kept.
				if (value is TransferData)
				{
					this.entityData = value as TransferData;
				}
			}
		}

		/// <summary>
		/// Gets the backup data.
		/// </summary>
		/// <value>The backup data.</value>
		[Bindable(false), Browsable(false)]
		protected override IEntityData BackupData
		{
			get
			{
				return this.backupData;
			}

			set
			{
				if (value is TransferData)
				{
					this.backupData = value as TransferData;
				}
			}
		}

		/// <summary>
		/// Returns the PrimaryKey for entity implementing IEntity
		/// </summary>
		/// <value>The primary key.</value>
		[Bindable(false), Browsable(false)]
		public override object PrimaryKey
		{
			get
			{
				return this.TransferId;
			}

			set
			{
				// Convert.ToInt32 throws for values that cannot convert; null gives 0.
				this.TransferId = Convert.ToInt32(value);
			}
		}

		/// <summary>
		/// Gets or sets TransferId
		/// </summary>
		[Bindable(true), ReadOnly(false), Description("")]
		public virtual int TransferId 
		{
			get
			{
				return this.entityData.TransferId;
			}
			set
			{
				// Setting the same value raises no change and leaves the state Unchanged.
				if (this.entityData.TransferId == value) 
					return;
			
				this.entityData.TransferId = value;
				
				// Values set during a database load raise no change, so loaded entities are not
				// marked Changed.
				if (!this.IsDbOperating)
				{
					this.OnPropertyChanged(Columns.TransferId);
				}
			}
		}

		/// <summary>
		/// Gets or sets DueToId
		/// </summary>
		[Bindable(true), Description("")]
		public virtual int DueToId 
		{
			get
			{
				return this.entityData.DueToId;
			}
			set
			{
				if (this.entityData.DueToId == value) 
					return;
			
				this.entityData.DueToId = value;
				
				if (!this.IsDbOperating)
				{
					this.OnPropertyChanged(Columns.DueToId);
				}
			}
		}

		/// <summary>
		/// Gets or sets DueFromId
		/// </summary>
		[Bindable(true), Description("")]
		public virtual int DueFromId 
		{
			get
			{
				return this.entityData.DueFromId;
			}
			set
			{
				if (this.entityData.DueFromId == value) 
					return;
			
				this.entityData.DueFromId = value;
				
				if (!this.IsDbOperating)
				{
					this.OnPropertyChanged(Columns.DueFromId);
				}
			}
		}

		/// <summary>
		/// Gets or sets Date
		/// </summary>
		[Bindable(true), Description("")]
		public virtual DateTime Date 
		{
			get
			{
				return this.entityData.Date;
			}
			set
			{
				if (this.entityData.Date == value) 
					return;
			
				this.entityData.Date = value;
				
				if (!this.IsDbOperating)
				{
					this.OnPropertyChanged(Columns.Date);
				}
			}
		}

		/// <summary>
		/// Gets or sets Amount
		/// </summary>
		[Bindable(true), Description("")]
		public virtual decimal Amount 
		{
			get
			{
				return this.entityData.Amount;
			}
			set
			{
				if (this.entityData.Amount == value) 
					return;
			
				this.entityData.Amount = value;
				
				if (!this.IsDbOperating)
				{
					this.OnPropertyChanged(Columns.Amount);
				}
			}
		}

		/// <summary>
		/// Gets or sets Flags
		/// </summary>
		[Bindable(true), Description("")]
		public virtual int Flags 
		{
			get
			{
				return this.entityData.Flags;
			}
			set
			{
				if (this.entityData.Flags == value) 
					return;
			
				this.entityData.Flags = value;
				
				if (!this.IsDbOperating)
				{
					this.OnPropertyChanged(Columns.Flags);
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the DueToIdSource.
		/// </summary>
		[Bindable(true), Browsable(false)]
		public virtual Category DueToIdSource
		{
			get
			{
				// Loads the category by DueToId on first read and caches it; a later DueToId
				// change does not reload it.
				if (this.LazyLoadEnabled && this.dueToIdSource == null)
				{
					this.dueToIdSource = ServiceLocator.Instance.CategoryProvider.GetByPrimaryKey(this.DueToId);
				}
				
				return this.dueToIdSource;				
			}
			set
			{
				this.dueToIdSource = value;
			}
		}

		/// <summary>
		/// Gets or sets the DueFromIdSource.
		/// </summary>
		[Bindable(true), Browsable(false)]
		public virtual Category DueFromIdSource
		{
			get
			{
				// Loads by DueFromId on first read and caches it; changing DueFromId leaves the
				// cached category in place.
				if (this.LazyLoadEnabled && this.dueFromIdSource == null)
				{
					this.dueFromIdSource = ServiceLocator.Instance.CategoryProvider.GetByPrimaryKey(this.DueFromId);
				}
				
				return this.dueFromIdSource;				
			}
			set
			{
				this.dueFromIdSource = value;
			}
		}
		
		/// <summary>
		/// Determines whether the specified property changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>
		/// 	<c>true</c> if the specified property name changed; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool IsChanged(string propertyName)
		{
			if (this.backupData != null)
			{
				Type typeMetaData = typeof(TransferData);
				// The property name must match a TransferData field such as "Amount"; a column
				// name like "Transfer.Amount" gives a null field and throws.
				object memberValue = typeMetaData.GetField(propertyName).GetValue(this.entityData);
				object backUpMemberValue = typeMetaData.GetField(propertyName).GetValue(this.backupData);

				if (memberValue == null && backUpMemberValue == null)
				{
					return false;
				}

				if ((memberValue == null && backUpMemberValue != null) || (memberValue != null && backUpMemberValue == null) || (!memberValue.Equals(backUpMemberValue)))
				{
					return true;
				}
			
				return false;
			}
			
			// With no accepted baseline every property counts as changed.
			return true;
		}

		/// <summary>
		/// This method compares this object against the passed in instance of this object
		/// </summary>
		/// <param name="toObject">The object to compare against.</param>
		/// <returns></returns>
		public virtual bool Equals(TransferBase toObject)
		{
			if (toObject == null)
			{
				return false;
			}

			return TransferBase.Equals(this, toObject);
		}
		
		/// <summary>
		/// Determines whether the specified obj a is equal.
		/// </summary>
		/// <param name="objA">The obj A.</param>
		/// <param name="objB">The obj B.</param>
		/// <returns>
		/// 	<c>true</c> if the specified obj a is equal; otherwise, <c>false</c>.
		/// </returns>
		public static bool Equals(TransferBase objA, TransferBase objB)
		{
			if (objA == null && objB == null)
			{
				return true;
			}

			if ((objA == null && objB != null) || (objA != null && objB == null))
			{
				return false;
			}

			// All six stored values must match; the cached category objects are not compared.
			bool result = true;

			if (objA.TransferId != objB.TransferId)
			{
				result = false;
			}

			if (objA.DueToId != objB.DueToId)
			{
				result = false;
			}

			if (objA.DueFromId != objB.DueFromId)
			{
				result = false;
			}

			if (objA.Date != objB.Date)
			{
				result = false;
			}

			if (objA.Amount != objB.Amount)
			{
				result = false;
			}

			if (objA.Flags != objB.Flags)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <param name="cloneAsNew">if set to <c>true</c> [clone as new].</param>
		/// <returns>
		/// A clone of the original object.
		/// </returns>
		public override IEntity Clone(bool cloneAsNew)
		{
			Transfer clonedResult = new Transfer();
			// Only the data is copied; cached categories, state and parent list are not.
			clonedResult.EntityData = this.entityData.Clone() as TransferData;
			
			if(!cloneAsNew)
			{
				// A plain clone is marked Unchanged with its own baseline.
				clonedResult.AcceptChanges();
			}
			else
			{
				// A clone as new stays Added and gets -1 as its key so it is not taken for the
				// source row.
				clonedResult.TransferId = -1;
			}
			
			return clonedResult;
		}

		/// <summary>
		/// Reinitializes this instance.
		/// </summary>
		protected override void ReInitialize()
		{
			this.entityData = new TransferData();
		}

		/// <summary>
		/// This method saves the business object.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		/// <param name="deep">if set to <c>true</c> [deep].</param>
		protected override void PerformEndEdit(ITransactionManager transaction, bool deep)
		{
			if (deep)
			{
				// Deep saves go through DeepSave, plain ones through Save, both in the caller's
				// transaction.
				ServiceLocator.Instance.TransferProvider.DeepSave(transaction, this as Transfer);
			}
			else
			{
				ServiceLocator.Instance.TransferProvider.Save(transaction, this as Transfer);
			}
			
			base.PerformEndEdit(transaction, deep);
		}

		/// <summary>
		/// This method validates the business object.
		/// </summary>
		public override bool Validate(ITransactionManager transaction)
		{
			return true;
		}
		
		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </returns>
		public override string ToString()
		{
			// Placeholder 6 is the line break and 7 the type name, so the output starts with the
			// type and lists one field per line.
			return string.Format(CultureInfo.InvariantCulture, "{7}{6}- TransferId: {0}{6}- DueToId: {1}{6}- DueFromId: {2}{6}- Date: {3}{6}- Amount: {4}{6}- Flags: {5}{6}", this.TransferId, this.DueToId, this.DueFromId, this.Date, this.Amount, this.Flags, Environment.NewLine, this.GetType());
		}

		/// <summary>
		/// Retrieves all Transfers from the database.
		/// </summary>
		/// <param name="transaction">The transaction to use during this operation.</param>
		/// <returns>A collection of type <see cref="TransferCollection"/> containing all Transfer object in the database.</returns>
		public static TransferCollection GetAll(ITransactionManager transaction)
		{
			return ServiceLocator.Instance.TransferProvider.GetAll(transaction);
		}

		/// <summary>
		/// Retrieves all Transfers from the database.
		/// </summary>
		/// <returns>A collection of type <see cref="TransferCollection"/> containing all Transfer object in the database.</returns>
		public static TransferCollection GetAll()
		{
			return Transfer.GetAll(null);
		}	

		/// <summary>
		/// Retrieves a single Transfer entity from the database.
		/// </summary>
		/// <param name="primaryKey">The primary key for the database.</param>
		/// <returns>A single instance of an Transfer entity.</returns>
		public static Transfer GetByPrimaryKey(object primaryKey)
		{
			return Transfer.GetByPrimaryKey(null, primaryKey);
		}
		
		/// <summary>
		/// Retrieves a single Transfer entity from the database.
		/// </summary>
		/// <param name="transaction">The transaction to use during this operation.</param>
		/// <param name="primaryKey">The primary key for the database.</param>
		/// <returns>A single instance of an Transfer entity.</returns>
		public static Transfer GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
		{
			return ServiceLocator.Instance.TransferProvider.GetByPrimaryKey(transaction, primaryKey);
		}

		/// <summary>
		/// Retrieves all entities from the database with the specified value.
		/// </summary>
		/// <returns>A collection of type <see cref="TransferCollection"/> containing all Transfer objects in the database that match the specified criteria.</returns>
		public static TransferCollection GetByDueToId(int dueToId)
		{
			return TransferBase.GetByDueToId(null, dueToId);
		}

		/// <summary>
		/// Retrieves all entities from the database with the specified value.
		/// </summary>
		/// <param name="transaction">The transaction to use during this operation.</param>
		/// <returns>A collection of type <see cref="TransferCollection"/> containing all Transfer objects in the database that match the specified criteria.</returns>
		public static TransferCollection GetByDueToId(ITransactionManager transaction, int dueToId)
		{
			return ServiceLocator.Instance.TransferProvider.GetByDueToId(transaction, dueToId);
		}
		
		
		/// <summary>
		/// Retrieves all entities from the database with the specified value.
		/// </summary>
		/// <returns>A collection of type <see cref="TransferCollection"/> containing all Transfer objects in the database that match the specified criteria.</returns>
		public static TransferCollection GetByDueFromId(int dueFromId)
		{
			return TransferBase.GetByDueFromId(null, dueFromId);
		}

		/// <summary>
		/// Retrieves all entities from the database with the specified value.
		/// </summary>
		/// <param name="transaction">The transaction to use during this operation.</param>
		/// <returns>A collection of type <see cref="TransferCollection"/> containing all Transfer objects in the database that match the specified criteria.</returns>
		public static TransferCollection GetByDueFromId(ITransactionManager transaction, int dueFromId)
		{
			return ServiceLocator.Instance.TransferProvider.GetByDueFromId(transaction, dueFromId);
		}

		/// <summary>
		/// This method is used for holding property values for the Transfer's properties.
		/// </summary>
		[Serializable]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal class TransferData : IEntityData, ICloneable
		{
			public int TransferId = 0;
			public int DueToId = 0;
			public int DueFromId = 0;
			/// <summary>
			/// Unset dates stay at DateTime.MinValue.
			/// </summary>
			public DateTime Date = DateTime.MinValue;
			public decimal Amount = 0.0m;
			public int Flags = 0;
			

			/// <summary>
			/// Clones this instance.
			/// </summary>
			/// <returns></returns>									
			public object Clone()																										
			{
				// Every field is a value type, so this copy shares nothing with the source.
				return new TransferData()
					{
						TransferId = this.TransferId, 
						DueToId = this.DueToId, 
						DueFromId = this.DueFromId, 
						Date = this.Date, 
						Amount = this.Amount, 
						Flags = this.Flags, 
					};				
			}
		}
	}
}
