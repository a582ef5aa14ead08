using System.ComponentModel;
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.Model.Entities.Base
{
	/// <summary>
	/// Describes the state of an entity.
	/// </summary>
	public enum EntityState
	{
		/// <summary>
		/// Unchanged is the default value of the enum, 0.
		/// </summary>
		Unchanged, Added, Changed, Deleted
	}

	/// <summary>
	/// Entity Interface
	/// </summary>
	public interface IEntity : INotifyPropertyChanged
	{
        #region Properties
        /// <summary>
        /// Pointer to the parent's object key.
        /// </summary>
        object PrimaryKey { get; set; }

        /// <summary>
        /// Returns the Table Name
        /// </summary>
        string GetTableName();

        /// <summary>
        /// Returns the column which is the table's PK
        /// </summary>
        string GetPrimaryKeyColumn();

        /// <summary>
        /// Query, set the entities state for caching purposes.
        /// </summary>
        EntityState EntityState { get; set; }

        /// <summary>
        /// Sets the entities list for caching purposes
        /// </summary>
        object ParentCollection { get; set; }
        
        /// <summary>
        /// When an entity is either getting DAL item or is updating/inserting/deleting data.
        /// </summary>
        bool IsDbOperating { get; set; }
  
        /// <summary>
        /// Is within BeginEdit and EndEdit
        /// </summary>
        bool IsEditing { get; }

        /// <summary>
        /// Should the entity use lazy loading to populate itself with children and parents.
        /// </summary>
        bool LazyLoadEnabled { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Validates the entity object before update.
        /// </summary>
        bool Validate();

        /// <summary>
        /// Validates the entity object before transaction update.
        /// </summary>
        bool Validate(ITransactionManager transaction);

        /// <summary>
        /// Sets the IsDirty flag to false so the entity is said to not contain 'changes'
        /// </summary>
        void CancelChanges();
        
        /// <summary>
        /// Sets the IsDirty flag to false so the entity is said to not contain 'changes'
        /// </summary>
        void AcceptChanges();

        /// <summary>
        /// Resets the entity's backup and prepares the entity for DB sync operations.
        /// </summary>
        void BeginEdit();

        /// <summary>
        /// Same as BeginEdit, but allows a transaction and deep loading to be passed to the entity.<br/><br/>
        /// If Deep is set to true, the entity will persist to the database even if dirty flag is not set.<br/>
        /// This is helpful in one-one, one-many relationships where no attached IDs have been sent to the entity.
        /// </summary>
        void EndEdit(ITransactionManager transaction, bool deep, bool force);

        /// <summary>
        /// Same as BeginEdit, but allows a transaction and deep loading to be passed to the entity.<br/><br/>
        /// If Deep is set to true, the entity will persist to the database even if dirty flag is not set.<br/>
        /// This is helpful in one-one, one-many relationships where no attached IDs have been sent to the entity.
        /// </summary>
        void EndEdit(ITransactionManager transaction, bool deep);

        /// <summary>
        /// Same as BeginEdit, but allows deep loading to be passed to the entity.<br/><br/>
        /// If Deep is set to true, the entity will persist to the database even if dirty flag is not set.<br/>
        /// This is helpful in one-one, one-many relationships where no attached IDs have been sent to the entity.
        /// </summary>
        void EndEdit(bool deep);

        /// <summary>
        /// Same as BeginEdit, but does not attempt to commit to DB, uses the providers registered with the
        /// ServiceLocator to store the information. Can be used for offline storage and updated later.
        /// </summary>
        void EndEdit();

        /// <summary>
        /// Resets the entity to initial state and sets the IsEditing flag to false.
        /// </summary>
        void CancelEdit();

        /// <summary>
        /// Delete the entity.
        /// </summary>
        void Delete();

        /// <summary>
        /// Delete the entity within a transaction.
        /// </summary>
        void Delete(ITransactionManager transaction);

	    /// <summary>
        /// Returns a clone of the entity, if group is true, a lazy load entity graph will be included.
        /// </summary>
        /// <param name="cloneAsNew">true if clone non-blank ids.</param>  
        IEntity Clone(bool cloneAsNew);
        #endregion
    }
}
