using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Globalization;

using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Providers;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Properties;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	/// <summary>
	/// This object represents the properties and methods of a Debt.
	/// </summary>
	[Serializable()]
	public abstract class DebtBase : Entity
	{
		#region Columns Struct

		/// <summary>
		/// Builds table-qualified column names such as "Debt.Principal"; the property setters raise
		/// these strings as change names.
		/// </summary>
		public struct DebtColumns
		{
			public string AllColumns
			{
				get
				{
					return TableName + ".*";
				}
			}

			public string PrimaryKey
			{ get { return TableName + "." + "DebtId"; } }

			public string DebtId
			{ get { return TableName + "." + "DebtId"; } }

			public string ScenarioId
			{ get { return TableName + "." + "ScenarioId"; } }

			public string Description
			{ get { return TableName + "." + "Description"; } }

			public string Principal
			{ get { return TableName + "." + "Principal"; } }

			public string Rate
			{ get { return TableName + "." + "Rate"; } }

			public string Payment
			{ get { return TableName + "." + "Payment"; } }

			public string Flags
			{ get { return TableName + "." + "Flags"; } }

		}

		#endregion

		#region EntityData class

		/// <summary>
		/// This class holds all of the data for this class.
		/// </summary>
		[Serializable()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal class DebtData : IEntityData, ICloneable
		{
			/// <summary>
			/// Field names here must match the property names, because IsChanged finds fields by
			/// reflection.
			/// </summary>
			public int DebtId;
			public int ScenarioId;
			public string Description = string.Empty;
			public decimal Principal = 0.0m;
			public decimal Rate = 0.0m;
			public decimal Payment = 0.0m;
			public int Flags;

			#region ICloneable Members

			public object Clone()
			{
				DebtData clone = new DebtData();
				clone.DebtId = DebtId;
				clone.ScenarioId = ScenarioId;

				clone.Description = Description;
				clone.Principal = Principal;
				clone.Rate = Rate;
				clone.Payment = Payment;
				clone.Flags = Flags;

				return clone;
			}

			#endregion
		}

		#endregion


		#region Variable Declarations
		/// <summary>
		/// backupData stays null until a snapshot is taken; while it is null, IsChanged reports
		/// every field as changed.
		/// </summary>
		private DebtData entityData;
		private DebtData backupData;

		// foreign entities
		private Scenario scenarioIdSource = null;
		#endregion

		#region Constructors

		public DebtBase()
		{
			entityData = new DebtData();
			backupData = null;
		}

		#endregion

		#region static Properties and Properties

		[Browsable(false)]
		[XmlIgnore]
		public static string TableName
		{
			get { return "Debt"; }
		}

		/// <summary>
		/// Gets the name of the primary key column.
		/// </summary>
		/// <value>The name of the primary key column.</value>
		[Browsable(false)]
		[XmlIgnore()]
		public static string PrimaryKeyColumn
		{
			get { return columns.PrimaryKey; }
		}

		/// <summary>
		/// Creates and returns the tablename of this object.
		/// </summary>
		/// <returns>The tablename of this instance.</returns>
		public override string GetTableName()
		{
			return DebtBase.TableName;
		}

		/// <summary>
		/// Creates and returns the name of the primary key column for this object.
		/// </summary>
		/// <returns>The name of the primary key column for this instance.</returns>
		public override string GetPrimaryKeyColumn()
		{
			return DebtBase.columns.PrimaryKey;
		}

		#region Columns Struct
		private static DebtColumns columns = new DebtColumns();

		[Browsable(false)]
		[XmlIgnore()]
		public static DebtColumns Columns
		{
			get
			{
				return columns;
			}
		}
		#endregion

		[Bindable(false)]
		[Browsable(false)]
		protected override IEntityData EntityData
		{
			get
			{
				return entityData;
			}
			set
			{
				// Values of any other type are ignored without an error, leaving the current data
				// in place.
				if (value is DebtData)
				{
					entityData = value as DebtData;
				}
			}
		}

		[Browsable(false)]
		[Bindable(false)]
		protected override IEntityData BackupData
		{
			get
			{
				return backupData;
			}
			set
			{
				if (value is DebtData)
				{
					backupData = value as DebtData;
				}
			}
		}

		/// <summary>
		/// Retrieves the primary key value of this instance.  You can also set the primary
		/// key value.
		/// </summary>
		/// <value>The primary key value of this <see cref="Debt"/> instance.</value>
		[Browsable(false)]
		[Bindable(false)]
		public override object PrimaryKey
		{
			get { return DebtId; }
			// Convert.ToInt32 throws on values it cannot convert, and truncates nothing silently
			// only for integral input.
			set { DebtId = Convert.ToInt32(value); }
		}

		#region EntityColumn Properties

		[Description("")]
		[ReadOnly(false)]
		[Bindable(true)]
		public virtual int DebtId
		{
			get
			{
				return entityData.DebtId;
			}
			set
			{
				if (entityData.DebtId == value)
				{
					return;
				}
				entityData.DebtId = value;

				// Change notifications are held back while the database layer fills the entity.
				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.DebtId);
				}

			}
		}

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
				{
					OnPropertyChanged(Columns.ScenarioId);
				}

			}
		}

		[Description("")]
		[Bindable(true)]
		public virtual string Description
		{
			get
			{
				// The getter trims, but the stored value keeps its whitespace.
				if (!string.IsNullOrEmpty(entityData.Description))
				{
					return entityData.Description.Trim();
				}
				else
				{
					return entityData.Description;
				}
			}
			set
			{
				// Values that differ only in surrounding whitespace count as unchanged, so no
				// notification is raised.
				if (!string.IsNullOrEmpty(this.Description) && !string.IsNullOrEmpty(value))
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

		[Bindable(true)]
		[Description("")]
		public virtual decimal Principal
		{
			get
			{
				return entityData.Principal;
			}
			set
			{
				if (entityData.Principal == value)
				{
					return;
				}
				entityData.Principal = value;

				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.Principal);
				}

			}
		}

		[Bindable(true)]
		[Description("")]
		public virtual decimal Rate
		{
			get
			{
				return entityData.Rate;
			}
			set
			{
				if (entityData.Rate == value)
				{
					return;
				}
				entityData.Rate = value;

				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.Rate);
				}

			}
		}

		[Description("")]
		[Bindable(true)]
		public virtual decimal Payment
		{
			get
			{
				return entityData.Payment;
			}
			set
			{
				if (entityData.Payment == value)
				{
					return;
				}
				entityData.Payment = value;

				if (!IsDbOperating)
				{
					OnPropertyChanged(Columns.Payment);
				}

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
				{
					OnPropertyChanged(Columns.Flags);
				}

			}
		}

		#endregion

		#region Foreign Key Properties

		[Browsable(false)]
		[Bindable(true)]
		public virtual Scenario ScenarioIdSource
		{
			get
			{
				// Loads the scenario at most once; after a successful load it is cached until the
				// setter replaces it.
				if (LazyLoadEnabled
				&& scenarioIdSource == null)
				{
					scenarioIdSource = ServiceLocator.Instance.ScenarioProvider.GetByPrimaryKey(ScenarioId);
				}

				return scenarioIdSource;
			}
			set
			{
				// Setting the source does not change ScenarioId; callers keep the two in step
				// themselves.
				scenarioIdSource = value;
			}
		}

		#endregion

		#endregion
		#region IsDirty, IsChanged

		/// <summary>
		/// Determines if the specified property has been changed.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <returns>true if this instance is changed the specified property; otherwise, false.</returns>
		public virtual bool IsChanged(string propertyName)
		{
			// Without a snapshot there is nothing to compare, so every property counts as changed.
			if (backupData != null)
			{
				Type t = typeof(DebtData);
				// GetField returns null for an unknown name, which makes this throw
				// NullReferenceException.
				object currentValue = t.GetField(propertyName).GetValue(entityData);
				object backupValue = t.GetField(propertyName).GetValue(backupData);

				if (currentValue == null && backupValue == null)
				{
					return false;
				}

				if ((currentValue == null && backupValue != null)
				|| (currentValue != null && backupValue == null))
				{
					return true;
				}

				if (currentValue.Equals(backupValue) == false)
				{
					return true;
				}

				return false;
			}

			return true;
		}

		#endregion

		#region "Equals methods"

		/// <summary>
		/// Determines whether the specified <see cref="Debt"/> is equal to this instance.
		/// </summary>
		/// <param name="toObject">The <see cref="Debt"/> to compare with to the current instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="Debt"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool Equals(DebtBase toObject)
		{
			if (toObject == null)
			{
				return false;
			}

			// Compares field by field rather than by reference.
			return Equals(this, toObject);
		}

		/// <summary>
		/// Determines whether the specified <see cref="Debt"/> instances are considered equal.
		/// </summary>
		/// <param name="objA">The first <see cref="Debt"/> to compare.</param>
		/// <param name="objB">The second <see cref="Debt"/> to compare.</param>
		/// <returns>
		/// 	<c>true</c> if both instances are equal; otherwise, <c>false</c>.
		/// </returns>
		public static bool Equals(DebtBase objA, DebtBase objB)
		{
			if (objA == null && objB == null)
			{
				return true;
			}
			else if ((objA == null && objB != null)
			|| (objA != null && objB == null))
			{
				return false;
			}

			bool equals = true;


			// Every field is checked even after a mismatch; the result is false if any one
			// differs.
			if (objA.DebtId != objB.DebtId)
			{
				equals = false;
			}


			if (objA.ScenarioId != objB.ScenarioId)
			{
				equals = false;
			}

			// Compares the trimmed getter values, so whitespace differences don't count.
			if (objA.Description != objB.Description)
			{
				equals = false;
			}

			if (objA.Principal != objB.Principal)
			{
				equals = false;
			}

			if (objA.Rate != objB.Rate)
			{
				equals = false;
			}

			if (objA.Payment != objB.Payment)
			{
				equals = false;
			}

			if (objA.Flags != objB.Flags)
			{
				equals = false;
			}

			return equals;
		}

		#endregion

		/// <summary>
		/// Creates an exact copy of this <see cref="Debt"/> object.
		/// </summary>
		/// <param name="cloneAsNew">
		/// True to mark the clone as new, otherwise false.
		/// </param>
		/// <returns>The cloned object.</returns>
		public override IEntity Clone(bool cloneAsNew)
		{
			Debt clone = new Debt();

			// deep copy the entity data.
			clone.EntityData = entityData.Clone() as DebtData;

			if (!cloneAsNew)
			{
				// Marks the copy as unchanged so it matches the loaded state of the original.
				clone.AcceptChanges();
			}
			else
			{
				// -1 marks the clone as new, separate from any stored row.
				clone.DebtId = -1;
			}

			return clone;
		}

		protected override void ReInitialize()
		{
			entityData = new DebtData();
		}

		protected override void PerformEndEdit(ITransactionManager transaction, bool deep)
		{
			if (deep)
			{
				// A deep save also passes along related entities; a plain save writes only this
				// row.
				ServiceLocator.Instance.DebtProvider.DeepSave(transaction, this as Debt);
			}
			else
			{
				ServiceLocator.Instance.DebtProvider.Save(transaction, this as Debt);
			}

			// The base call runs after the save, so it sees the persisted state.
			base.PerformEndEdit(transaction, deep);
		}


		/// <summary>
		/// This method will validate all of the data in the class.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Use this method to validate the data of the class to ensure it's safe to
		/// save to the database.
		/// </para>
		/// </remarks>
		public override bool Validate(ITransactionManager transaction)
		{

			// The length check uses the trimmed value from the getter, so trailing spaces don't
			// count toward the 50.
			if (string.IsNullOrEmpty(this.Description))
			{
				throw new InvalidOperationException(string.Format(Resources.ValidationNotNull, "Description"));
			}
			if (!string.IsNullOrEmpty(this.Description) && this.Description.Length > 50)
			{
				throw new InvalidOperationException(string.Format(Resources.ValidationStringMaxLength, "Description", 50));
			}

			return true;
		}

		public override string ToString()
		{
			// Arguments 7 and 8 are the line break and the type name, which brackets each field on
			// its own line.
			return string.Format(CultureInfo.InvariantCulture, "{8}{7}- DebtId: {0}{7}- ScenarioId: {1}{7}- Description: {2}{7}- Principal: {3}{7}- Rate: {4}{7}- Payment: {5}{7}- Flags: {6}{7}", this.DebtId, this.ScenarioId, this.Description, this.Principal, this.Rate, this.Payment, this.Flags, Environment.NewLine, this.GetType());
		}


		#region "Static convenience methods"

		/// <summary>
		/// Gets all the objects within the <see cref="Debt"/> repository.
		/// </summary>
		/// <returns>An <see cref="DebtCollection"/> containing all the Debt objects.</returns>
		public static DebtCollection GetAll(ITransactionManager transaction)
		{
			return ServiceLocator.Instance.DebtProvider.GetAll(transaction);
		}

		/// <summary>
		/// Gets all the objects within the <see cref="Debt"/> repository.
		/// </summary>
		/// <returns>An <see cref="DebtCollection"/> containing all the Debt objects.</returns>
		public static DebtCollection GetAll()
		{
			// A null transaction lets the provider work outside any transaction.
			return GetAll(null);
		}

		/// <summary>
		/// Gets an <see cref="Debt"/> object from the repository based on its primaryKey.
		/// </summary>
		/// <param name="primaryKey">The primary key of the object to load.</param>
		/// <returns>An <see cref="Debt"/> object from the database.</returns>
		public static Debt GetByPrimaryKey(object primaryKey)
		{
			return GetByPrimaryKey(null, primaryKey);
		}

		/// <summary>
		/// Gets an <see cref="Debt"/> object from the repository based on its primaryKey.
		/// </summary>
		/// <param name="primaryKey">The primary key of the object to load.</param>
		/// <returns>An <see cref="Debt"/> object from the database.</returns>
		public static Debt GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
		{
			return ServiceLocator.Instance.DebtProvider.GetByPrimaryKey(transaction, primaryKey);
		}

		/// <summary>
		/// Gets a collection of Debt objects based upon its ScenarioId key.
		/// </summary>
		public static DebtCollection GetByScenarioId(int scenarioId)
		{
			return GetByScenarioId(null, scenarioId);
		}

		/// <summary>
		/// Gets a collection of Debt objects based upon its ScenarioId key.
		/// </summary>
		public static DebtCollection GetByScenarioId(ITransactionManager transaction, int scenarioId)
		{
			return ServiceLocator.Instance.DebtProvider.GetByScenarioId(transaction, scenarioId);
		}

		#endregion
	}
}
