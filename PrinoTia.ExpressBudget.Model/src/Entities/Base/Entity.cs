namespace PrinoTia.ExpressBudget.Model.Entities.Base
{
	using System.ComponentModel;

	using PrinoTia.ExpressBudget.Model.Providers;

	/// <summary>
	/// This abstract class serves as the base class for all business layer classes.
	/// </summary>
	public abstract class Entity : IEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// New entities start as Added until a load or AcceptChanges marks them Unchanged.
		/// </summary>
		private EntityState entityState = EntityState.Added;

		private object parentCollection;

		private bool isDbOperating;

		private bool isEditing;

		private bool lazyLoadEnabled = true;

		/// <summary>
		/// Gets the entity data.
		/// </summary>
		/// <value>The entity data.</value>
		[Bindable(false), Browsable(false)]
		protected abstract IEntityData EntityData { get; set; }

		/// <summary>
		/// Gets the backup data.
		/// </summary>
		/// <value>The backup data.</value>
		[Bindable(false), Browsable(false)]
		protected abstract IEntityData BackupData { get; set; }

		/// <summary>
		/// Returns the PrimaryKey for entity implementing IEntity
		/// </summary>
		/// <value>The primary key.</value>
		[Bindable(false), Browsable(false)]
		public abstract object PrimaryKey { get; set; }

		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <returns></returns>
		public abstract string GetTableName();

		/// <summary>
		/// Gets the primary key column.
		/// </summary>
		/// <returns></returns>
		public abstract string GetPrimaryKeyColumn();

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <param name="cloneAsNew">if set to <c>true</c> [clone as new].</param>
		/// <returns></returns>
		public abstract IEntity Clone(bool cloneAsNew);

		/// <summary>
		/// Validates the specified transaction.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		/// <returns></returns>
		public abstract bool Validate(ITransactionManager transaction);

		/// <summary>
		/// Reinitializes this instance.
		/// </summary>
		protected abstract void ReInitialize();

		/// <summary>
		/// Gets or sets the state of the entity.
		/// </summary>
		/// <value>The state of the entity.</value>
		[Bindable(false), Browsable(false)]
		public virtual EntityState EntityState
		{
			get
			{
				return this.entityState;
			}
			set
			{
				this.entityState = value;
			}
		}

		/// <summary>
		/// Gets or sets the parent collection.
		/// </summary>
		/// <value>The parent collection.</value>
		[Bindable(false), Browsable(false)]
		public virtual object ParentCollection
		{
			get
			{
				return this.parentCollection;
			}
			set
			{
				this.parentCollection = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is db operating.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is db operating; otherwise, <c>false</c>.
		/// </value>
		[Bindable(false), Browsable(false)]
		public virtual bool IsDbOperating
		{
			get
			{
				return this.isDbOperating;
			}
			set
			{
				this.isDbOperating = value;
			}
		}

		/// <summary>
		/// Gets the value indicating whether this object is being edited.
		/// </summary>
		/// <value><c>true</c> is the object is being edited; otherwise, <c>false</c>.</value>
		[Bindable(false), Browsable(false)]
		public virtual bool IsEditing
		{
			get
			{
				return this.isEditing;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [lazy load enabled].
		/// </summary>
		/// <value><c>true</c> if [lazy load enabled]; otherwise, <c>false</c>.</value>
		[Bindable(false), Browsable(false)]
		public virtual bool LazyLoadEnabled
		{
			get
			{
				return this.lazyLoadEnabled;
			}
			set
			{
				this.lazyLoadEnabled = value;
			}
		}

		/// <summary>
		/// This event occurs when the property of this object changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// The state is moved to Changed before listeners are notified, so handlers already see
			// the new state.
			this.OnPropertyChanged();
			this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Called when [property changed].
		/// </summary>
		protected virtual void OnPropertyChanged()
		{
			// Only Unchanged moves to Changed; Added and Deleted are left as they are.
			if (this.EntityState == EntityState.Unchanged)
			{
				this.EntityState = EntityState.Changed;
			}
		}

		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{

			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		/// <summary>
		/// This method validates the business object.
		/// </summary>
		public virtual bool Validate()
		{
			return this.Validate(null);
		}

		/// <summary>
		/// This method cancels changes and reverts object back to the original state.
		/// </summary>
		public virtual void CancelChanges()
		{
			// Only changed entities are reverted; with no backup (never accepted) the data is
			// reset to defaults via ReInitialize, and the state is left as it was.
			if (this.EntityState == EntityState.Changed)
			{
				if (this.BackupData != null)
				{
					this.EntityData = this.BackupData.Clone() as IEntityData;
					this.EntityState = EntityState.Unchanged;
				}
				else
				{
					this.ReInitialize();
				}
			}
		}

		/// <summary>
		/// Performs the begin edit function.
		/// </summary>
		protected virtual void PerformBeginEdit()
		{

		}

		/// <summary>
		/// Performs the cancel edit function.
		/// </summary>
		protected virtual void PerformCancelEdit()
		{
			this.CancelChanges();
		}

		/// <summary>
		/// Performs the end edit function.
		/// </summary>
		/// <param name="transaction">The transaction to use when performing the operation.</param>
		/// <param name="deep">A value indicating whether to preform a deep save if applicable.</param>
		protected virtual void PerformEndEdit(ITransactionManager transaction, bool deep)
		{
		}

		/// <summary>
		/// This method syncs the value of the backupData instance variable to the entityData instance variable
		/// </summary>
		public virtual void AcceptChanges()
		{
			// A deleted entity stays Deleted; every other state becomes Unchanged. The current
			// data is copied as the new baseline.
			if (this.EntityState != EntityState.Deleted)
			{
				this.EntityState = EntityState.Unchanged;
			}

			this.BackupData = this.EntityData.Clone() as IEntityData;
		}

		/// <summary>
		/// Equivilent to calling the BeginEdit method on a DataRow object.  Tells the object to prepare for editing
		/// </summary>
		public virtual void BeginEdit()
		{
			this.isEditing = true;
			this.PerformBeginEdit();
		}

		/// <summary>
		/// CancelEdit - rejects any changes made since the call to BeginEdit
		/// </summary>
		public virtual void CancelEdit()
		{
			if (this.isEditing)
			{
				this.PerformCancelEdit();
				this.isEditing = false;
			}
		}

		/// <summary>
		/// EndEdit - applies any changes made since the call to BeginEdit
		/// </summary>
		public virtual void EndEdit(ITransactionManager transaction, bool deep, bool force)
		{
			// Saving happens only after BeginEdit or when forced; unchanged entities are skipped
			// unless a deep save is asked for.
			if (this.isEditing || force)
			{
				if (this.EntityState != EntityState.Unchanged || deep)
				{
					// Calls the parameterless Validate, so the given transaction is not passed to
					// validation; a failed check skips the save silently.
					if (this.Validate())
					{
						this.PerformEndEdit(transaction, deep);
					}
				}

				// Edit mode ends even when validation fails or nothing was saved.
				this.isEditing = false;
			}
		}

		/// <summary>
		/// Ends the edit.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		/// <param name="deep">if set to <c>true</c> [deep].</param>
		public virtual void EndEdit(ITransactionManager transaction, bool deep)
		{
			this.EndEdit(transaction, deep, false);
		}

		/// <summary>
		/// Ends the edit.
		/// </summary>
		public virtual void EndEdit(bool deep)
		{
			this.EndEdit(null, deep, false);
		}

		/// <summary>
		/// Ends the edit.
		/// </summary>
		public virtual void EndEdit()
		{
			this.EndEdit(null, false, false);
		}

		/// <summary>
		/// Deletes this instance.
		/// </summary>
		public virtual void Delete()
		{
			this.Delete(null);
		}

		/// <summary>
		/// Deletes this instance.
		/// </summary>
		/// <param name="transaction">The transaction to use when deleting.</param>
		public virtual void Delete(ITransactionManager transaction)
		{
			// Edit mode is opened first so EndEdit will act on the Deleted state without being
			// forced.
			this.BeginEdit();
			this.EntityState = EntityState.Deleted;
			this.EndEdit(transaction, false);
		}

		/// <summary>
		/// Determines whether the specified property value bit is set.
		/// </summary>
		/// <param name="propertyValue">The property value.</param>
		/// <param name="bitValue">The bit value.</param>
		/// <returns>
		/// 	<c>true</c> if the specified property value is bit set; otherwise, <c>false</c>.
		/// </returns>
		protected static bool IsBitSet(int propertyValue, int bitValue)
		{
			// True only when every bit in bitValue is set; for 6 and 4 the result is true, for 6
			// and 5 it is false.
			if ((propertyValue & bitValue) != bitValue)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Toggles the bit.
		/// </summary>
		/// <param name="propertyValue">The property value.</param>
		/// <param name="bitValue">The bit value.</param>
		/// <returns></returns>
		public static int ToggleBit(int propertyValue, int bitValue)
		{
			// XOR flips just the given bits: 6 toggled with 2 gives 4, and toggling again gives 6.
			return propertyValue ^ bitValue;
		}
	}
}
