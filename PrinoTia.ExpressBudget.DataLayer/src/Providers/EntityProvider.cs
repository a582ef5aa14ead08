/*
 * Generic base for table-backed data access. A derived provider supplies the table name, the key
 * column, insert and update query builders and a reader-to-collection Fill, and this class turns
 * them into get, delete and save operations. Reads go through CreateSelectQuery and GetList, which
 * runs the query, hands the reader to Fill and closes it; writes go through ExecuteNonQuery or
 * ExecuteScalar. Save dispatches on the entity's EntityState, and both Insert and Update lead into
 * InsertOrUpdate, which again chooses by state and accepts changes only after a successful write.
 * Overloads without an ITransactionManager pass null, so the helpers run directly on the database
 * instead of inside a transaction.
 */
using System;
using System.Data;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;
using QuateRa.Databases;
using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    public abstract partial class EntityProvider<EntityType, CollectionType> : IEntityProvider<EntityType, CollectionType>
        where EntityType : Entity
        where CollectionType : EntityList<EntityType>, new()
    {
        private EntityProvider() { }

        /// <summary>
        /// Both values are stored as given and are read back only in GetDatabase, so they must name
        /// a connection and a database kind that DatabaseFactory accepts.
        /// </summary>
        protected EntityProvider(string connectionString, string databaseType)
        {
            this.databaseType = databaseType;
            this.connectionString = connectionString;
        }

        private string connectionString = string.Empty;
        /// <summary>
        /// Settable after construction; because GetDatabase reads it on every call, a new value
        /// applies from the next database operation on.
        /// </summary>
        public string ConnectionString
        {
            get { return this.connectionString; }
            set { this.connectionString = value; }
        }

        private string databaseType = string.Empty;
        protected string DatabaseType
        {
            get { return this.databaseType; }
        }

        private string tableName = string.Empty;

        #region Abstract Members
        /// <summary>
        /// The table name.
        /// </summary>
        protected abstract string TableName { get; }

        /// <summary>
        /// The primary key column name.
        /// </summary>
        protected abstract string PrimaryKeyColumn { get; }

        /// <summary>
        /// Saves the entity and its nested entities.
        /// </summary>
        public abstract bool DeepSave(ITransactionManager transaction, EntityType entity);
        #endregion

        #region Get methods
        /// <summary>
        /// Returns all records.
        /// </summary>
        public virtual CollectionType GetAll()
        {
            return this.GetAll(null);
        }

        /// <summary>
        /// Returns all records.
        /// </summary>
        public virtual CollectionType GetAll(ITransactionManager transaction)
        {
            // Selects every column of TableName with no condition, so the result holds one entity
            // per row that Fill reads; an empty table gives an empty collection, not null.
            return this.GetList(transaction, this.CreateSelectQuery(true));
        }

        /// <summary>
        /// Gets an entity object by primary key.
        /// </summary>
        public EntityType GetByPrimaryKey(object primaryKey)
        {
            return this.GetByPrimaryKey(null, primaryKey);
        }

        /// <summary>
        /// Gets an entity object by primary key.
        /// </summary>
        public virtual EntityType GetByPrimaryKey(ITransactionManager transaction, object primaryKey)
        {
            ISelectQuery selectQuery = this.CreateSelectQuery(true);
            // The key is compared as text: Convert.ToString turns 42 into "42", and a null key
            // becomes an empty string.
            selectQuery.Where.AddCondition(this.PrimaryKeyColumn, ComparisonOperator.Equal, Convert.ToString(primaryKey));

            CollectionType entities = this.GetList(transaction, selectQuery);

            // One matching row returns that entity, no row returns null, and more than one row
            // makes ExtractPrimaryEntity throw NotSupportedException.
            return this.ExtractPrimaryEntity(entities);
        }
        #endregion

        #region Delete methods
        /// <summary>
        /// Deletes an entity collection.
        /// </summary>
        protected int Delete(CollectionType entityCollection)
        {
            return this.Delete(null, entityCollection);
        }

        /// <summary>
        /// Deletes an Entity from database.
        /// </summary>
        protected bool Delete(EntityType entity)
        {
            // Only the entity's PrimaryKey is used; a null entity throws NullReferenceException
            // here before any query is built.
            return this.Delete(entity.PrimaryKey);
        }

        /// <summary>
        /// Deletes an Entity from database.
        /// </summary>
        protected bool Delete(ITransactionManager transaction, EntityType entity)
        {
            return this.Delete(transaction, entity.PrimaryKey);
        }

        /// <summary>
        /// Deletes an Entity from database by primary key.
        /// </summary>
        protected bool Delete(object primaryKey)
        {
            return this.Delete(null, primaryKey);
        }

        /// <summary>
        /// Deletes an Entity from database by primary key.
        /// </summary>
        protected virtual bool Delete(ITransactionManager transaction, object primaryKey)
        {
            // Targets the rows whose PrimaryKeyColumn equals the key text; the result is true when
            // at least one row was affected and false when none matched.
            DeleteQuery deleteQuery = new DeleteQuery();
            deleteQuery.Table = this.TableName;
            deleteQuery.Where.AddCondition(this.PrimaryKeyColumn, ComparisonOperator.Equal, Convert.ToString(primaryKey));

            return this.ExecuteNonQuery(transaction, deleteQuery);
        }

        /// <summary>
        /// Deletes all records from the table.
        /// </summary>
        public bool DeleteAll()
        {
            return this.DeleteAll(null);
        }

        /// <summary>
        /// Deletes all records from the table.
        /// </summary>
        public virtual bool DeleteAll(ITransactionManager transaction)
        {
            // No Where condition is added, so the delete covers the whole table; on a table that
            // is already empty ExecuteNonQuery reports zero rows and this returns false.
            DeleteQuery deleteQuery = new DeleteQuery();
            deleteQuery.Table = TableName;

            return this.ExecuteNonQuery(transaction, deleteQuery);
        }
        #endregion

        #region Modify methods
        /// <summary>
        /// Inserts an entity collection.
        /// </summary>
        protected int Insert(CollectionType entityCollection)
        {
            return this.Insert(null, entityCollection);
        }

        /// <summary>
        /// Adds an Entity to database.
        /// </summary>
        protected bool Insert(EntityType entity)
        {
            return this.Insert(null, entity);
        }

        /// <summary>
        /// Adds an Entity to database.
        /// </summary>
        protected virtual bool Insert(ITransactionManager transaction, EntityType entity)
        {
            // Insert does not force an INSERT: InsertOrUpdate picks by EntityState, so an entity
            // whose state is Changed would be updated through this path.
            return this.InsertOrUpdate(transaction, entity);
        }

        /// <summary>
        /// Updates an entity collection.
        /// </summary>
        protected int Update(CollectionType entityCollection)
        {
            return this.Update(null, entityCollection);
        }

        /// <summary>
        /// Updates an Entity in database.
        /// </summary>
        protected bool Update(EntityType entity)
        {
            return this.Update(null, entity);
        }

        /// <summary>
        /// Updates an Entity in database.
        /// </summary>
        protected virtual bool Update(ITransactionManager transaction, EntityType entity)
        {
            // Likewise, an entity still marked Added is inserted rather than updated through this
            // path.
            return this.InsertOrUpdate(transaction, entity);
        }

        /// <summary>
        /// Saves an Entity to database.
        /// </summary>
        /// <param name="entity"></param>
        public void Save(EntityType entity)
        {
            this.Save(null, entity);
        }

        /// <summary>
        /// Saves an Entity to database.
        /// </summary>
        /// <param name="entity"></param>
        public void Save(ITransactionManager transaction, EntityType entity)
        {
            // A null entity is ignored without error, unlike TransferProviderBase.DeepSave, which
            // throws for null.
            if (entity == null)
            {
                return;
            }

            // Validation runs with the same transaction as the write; a false result skips the
            // write, and the caller gets no signal of it because Save returns nothing.
            if (!entity.Validate(transaction))
            {
                return;
            }

            // Only the Added, Changed and Deleted states touch the database; any other state
            // leaves the entity as it is.
            switch (entity.EntityState)
            {
                case EntityState.Added:
                    this.Insert(transaction, entity);
                    break;
                case EntityState.Changed:
                    this.Update(transaction, entity);
                    break;
                case EntityState.Deleted:
                    this.Delete(transaction, entity);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Saves a collection of Entities to database.
        /// </summary>
        /// <param name="entityCollection"></param>
        public void Save(CollectionType entityCollection)
        {
            this.Save(null, entityCollection);
        }

        /// <summary>
        /// Saves an Entity and its nested entities to database.
        /// </summary>
        /// <param name="entity"></param>
        public bool DeepSave(EntityType entity)
        {
            return this.DeepSave(null, entity);
        }

        /// <summary>
        /// Saves a collection of entities and their nested entities to database.
        /// </summary>
        /// <param name="entityCollection"></param>
        public bool DeepSave(CollectionType entityCollection)
        {
            return this.DeepSave(null, entityCollection);
        }
        #endregion

        /// <summary>
        /// With allColumns true the query selects every column; with false only the table is set
        /// and column selection is left as SelectQuery provides it.
        /// </summary>
        protected ISelectQuery CreateSelectQuery(bool allColumns)
        {
            ISelectQuery selectQuery = new SelectQuery();
            selectQuery.Tables.Add(this.TableName);

            if (allColumns)
            {
                selectQuery.SelectAllColumns = true;
            }

            return selectQuery;
        }

        protected abstract IUpdateQuery GetUpdateQuery(EntityType entity);

        protected abstract IInsertQuery GetInsertQuery(EntityType entity);

        protected abstract void Fill(IDataReader reader, CollectionType entities);

        /// <summary>
        /// Joins the table name and suffix with leading and middle underscores: a table named
        /// Account with suffix Insert gives "_Account_Insert".
        /// </summary>
        protected string GetProcedureName(string procedureSuffix)
        {
            return "_" + this.TableName + "_" + procedureSuffix;
        }

        protected EntityType ExtractPrimaryEntity(EntityList<EntityType> entities)
        {
            // Count 1 yields that element, count 0 yields default (null, since EntityType is an
            // Entity class), and any larger count falls through to the exception.
            if (entities.Count == 1)
            {
                return entities[0];
            }
            else if (entities.Count == 0)
            {
                return default(EntityType);
            }

            throw new NotSupportedException("Cannot find the unique instance of the class.");
        }

        /// <summary>
        /// Runs a stored procedure with positional parameter values and fills a fresh collection,
        /// created through the new() constraint, from the rows via Fill.
        /// </summary>
        protected CollectionType GetList(ITransactionManager transaction, string storedProcedureName, params object[] parameterValues)
        {
            IDatabase database = this.GetDatabase();

            IDataReader reader = null;

            CollectionType entities = new CollectionType();

            // Fill the entity
            try
            {
                // With a transaction manager the command joins its Transaction; without one it
                // runs on its own.
                if (transaction != null)
                {
                    reader = database.ExecuteDataReader(transaction.Transaction, storedProcedureName, parameterValues);
                }
                else
                {
                    reader = database.ExecuteDataReader(storedProcedureName, parameterValues);
                }

                this.Fill(reader, entities);
            }
            finally
            {
                // The reader is closed even when Fill throws; it is still null if execution itself
                // failed, hence the check.
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return entities;
        }

        /// <summary>
        /// Same flow as the stored-procedure overload, but the command comes from a query object;
        /// GetAll, GetByPrimaryKey and the Transfer lookups use this one.
        /// </summary>
        protected CollectionType GetList(ITransactionManager transaction, ISelectQuery query)
        {
            IDatabase database = this.GetDatabase();

            IDataReader reader = null;

            CollectionType entities = new CollectionType();

            // Fill the entity
            try
            {
                if (transaction != null)
                {
                    reader = database.ExecuteDataReader(transaction.Transaction, query);
                }
                else
                {
                    reader = database.ExecuteDataReader(query);
                }

                this.Fill(reader, entities);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return entities;
        }

        protected bool ExecuteNonQuery(
            ITransactionManager transaction,
            string storedProcedureName,
            params object[] parameterValues)
        {
            IDatabase database = this.GetDatabase();

            int affectedRows = 0;

            if (transaction != null)
            {
                affectedRows = database.ExecuteNonQuery(transaction.Transaction, storedProcedureName, parameterValues);
            }
            else
            {
                affectedRows = database.ExecuteNonQuery(storedProcedureName, parameterValues);
            }

            // Zero affected rows gives false; any other count converts to true through
            // Convert.ToBoolean, so both 3 and -1 give true.
            if (affectedRows == 0)
            {
                return false;
            }

            return Convert.ToBoolean(affectedRows);
        }

        protected bool ExecuteNonQuery(
            ITransactionManager transaction,
            IQuery query)
        {
            IDatabase database = this.GetDatabase();

            int affectedRows = 0;

            if (transaction != null)
            {
                affectedRows = database.ExecuteNonQuery(transaction.Transaction, query);
            }
            else
            {
                affectedRows = database.ExecuteNonQuery(query);
            }

            if (affectedRows == 0)
            {
                return false;
            }

            return Convert.ToBoolean(affectedRows);
        }

        /// <summary>
        /// Returns the raw scalar object from the database call, with no conversion applied.
        /// </summary>
        protected object ExecuteScalar(
            ITransactionManager transaction,
            string storedProcedureName,
            params object[] parameterValues)
        {
            IDatabase database = this.GetDatabase();

            object result = null;

            if (transaction != null)
            {
                result = database.ExecuteScalar(transaction.Transaction, storedProcedureName, parameterValues);
            }
            else
            {
                result = database.ExecuteScalar(storedProcedureName, parameterValues);
            }

            return result;
        }

        /// <summary>
        /// Query-object counterpart of the stored-procedure overload; PerformInsert uses it to get
        /// the generated key back.
        /// </summary>
        protected object ExecuteScalar(
            ITransactionManager transaction,
            IQuery query)
        {
            IDatabase database = this.GetDatabase();

            object result = null;

            if (transaction != null)
            {
                result = database.ExecuteScalar(transaction.Transaction, query);
            }
            else
            {
                result = database.ExecuteScalar(query);
            }

            return result;
        }

        /// <summary>
        /// Saves an Entity to database, either by inserting a new record or updating an existing record.
        /// </summary>
        /// <param name="entity"></param>
        protected virtual bool InsertOrUpdate(ITransactionManager transaction, EntityType entity)
        {
            bool saved;
            // The choice depends only on EntityState: Added inserts, and every other state,
            // Deleted included, goes to the update path.
            if (entity.EntityState == EntityState.Added)
            {
                saved = this.PerformInsert(transaction, entity);
            }
            else
            {
                saved = this.PerformUpdate(transaction, entity);
            }

            // Changes are accepted only when the insert or update wrote its row, so an entity
            // that was not stored keeps its state and the result says so.
            if (saved)
            {
                entity.AcceptChanges();
            }

            return saved;
        }

        private bool PerformUpdate(ITransactionManager transaction, EntityType entity)
        {
            IUpdateQuery updateQuery = this.GetUpdateQuery(entity);

            // An entity with no changed columns needs no statement; returning true lets
            // InsertOrUpdate accept changes without touching the database.
            if (updateQuery.Updates.Count == 0)
            {
                return true;
            }

            return this.ExecuteNonQuery(transaction, this.GetUpdateQuery(entity));
        }

        private bool PerformInsert(ITransactionManager transaction, EntityType entity)
        {
            // The insert runs as a scalar so the database can hand back the new key; a non-null
            // result is stored in entity.PrimaryKey and counts as success.
            object primaryKey = this.ExecuteScalar(transaction, this.GetInsertQuery(entity));

            if (primaryKey != null)
            {
                entity.PrimaryKey = primaryKey;

                return true;
            }

            return false;
        }

        protected IDatabase GetDatabase()
        {
            // Reads ConnectionString and DatabaseType at call time, so every helper above uses
            // their current values.
            return DatabaseFactory.GetDatabase(this.ConnectionString, this.DatabaseType);
        }
    }
}
