/*
 * Maps CategoryGroup entities to and from their table. It reads rows into collections, builds
 * insert and update queries from entity values, and fetches groups filtered by budget id. The
 * overrides give the base EntityProvider the table name and primary key column. DeepSave saves a
 * group and its Category and Debit child collections inside one transaction. It opens and ends
 * that transaction itself only when the caller passes none.
 */
#region

using System;
using System.Data;
using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;

#endregion

namespace PrinoTia.ExpressBudget.DataLayer.Providers {
    public abstract class CategoryGroupProviderBase : EntityProvider<CategoryGroup, CategoryGroupCollection>, ICategoryGroupProviderBase {
        #region fields

        #endregion

        #region methods

        public CategoryGroupProviderBase(string connectionString, string databaseType) : base(connectionString, databaseType) {
        }

        /// <summary>
        /// Delegates to the transactional overload with a null transaction manager.
        /// </summary>
        public virtual CategoryGroupCollection GetByBudgetId(int budgetId) {
            return GetByBudgetId(null, budgetId);
        }

        public virtual CategoryGroupCollection GetByBudgetId(ITransactionManager transaction, int budgetId) {
            ISelectQuery query = CreateSelectQuery(true);
            // The budget id is passed as its string form, so 7 becomes "7" and is matched with
            // equality.
            query.Where.AddCondition(Model.Entities.CategoryGroupBase.Columns.BudgetId, ComparisonOperator.Equal, Convert.ToString(budgetId));
            return GetList(transaction, query);
        }

        #endregion

        #region properties

        protected override string PrimaryKeyColumn {
            get { return Model.Entities.CategoryGroupBase.Columns.PrimaryKey; }
        }

        protected override string TableName {
            get { return Model.Entities.CategoryGroupBase.TableName; }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Only properties that IsChanged reports are written. If only Description changed, the
        /// update has a single column; if nothing changed, Updates stays empty. The row is always
        /// targeted by CategoryGroupId.
        /// </summary>
        protected override IUpdateQuery GetUpdateQuery(CategoryGroup entity) {
            IUpdateQuery result = new UpdateQuery();
            result.Table = TableName;
            if (entity.IsChanged("BudgetId")) {
                result.Updates.Add(new ColumnUpdate(Model.Entities.CategoryGroupBase.Columns.BudgetId, Convert.ToString(entity.BudgetId), DbType.Int32, false));
            }
            if (entity.IsChanged("Description")) {
                result.Updates.Add(new ColumnUpdate(Model.Entities.CategoryGroupBase.Columns.Description, Convert.ToString(entity.Description), DbType.AnsiString, false));
            }
            if (entity.IsChanged("SortOrder")) {
                result.Updates.Add(new ColumnUpdate(Model.Entities.CategoryGroupBase.Columns.SortOrder, Convert.ToString(entity.SortOrder), DbType.Int32, false));
            }
            if (entity.IsChanged("Flags")) {
                result.Updates.Add(new ColumnUpdate(Model.Entities.CategoryGroupBase.Columns.Flags, Convert.ToString(entity.Flags), DbType.Int32, false));
            }
            result.Where.AddCondition(Model.Entities.CategoryGroupBase.Columns.CategoryGroupId, ComparisonOperator.Equal, Convert.ToString(entity.CategoryGroupId));
            return result;
        }

        /// <summary>
        /// Every insert writes all four data columns whether or not they changed. CategoryGroupId
        /// is never included.
        /// </summary>
        protected override IInsertQuery GetInsertQuery(CategoryGroup entity) {
            IInsertQuery result = new InsertQuery();
            result.Table = TableName;
            result.Inserts.Add(new ColumnInsert(Model.Entities.CategoryGroupBase.Columns.BudgetId, Convert.ToString(entity.BudgetId)));
            result.Inserts.Add(new ColumnInsert(Model.Entities.CategoryGroupBase.Columns.Description, Convert.ToString(entity.Description)));
            result.Inserts.Add(new ColumnInsert(Model.Entities.CategoryGroupBase.Columns.SortOrder, Convert.ToString(entity.SortOrder)));
            result.Inserts.Add(new ColumnInsert(Model.Entities.CategoryGroupBase.Columns.Flags, Convert.ToString(entity.Flags)));
            return result;
        }

        /// <summary>
        /// Consumes every remaining row of the reader. A DBNull becomes 0 for numbers and an empty
        /// string for Description. A non-null value of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override void Fill(IDataReader reader, CategoryGroupCollection entities) {
            while (reader.Read()) {
                CategoryGroup entity = new CategoryGroup();
                // The flag is set while the properties are assigned and cleared before
                // AcceptChanges. Only then is the entity added to the collection.
                entity.IsDbOperating = true;
                entity.CategoryGroupId = (Convert.IsDBNull(reader["CategoryGroupId"]))?0:(System.Int32)reader["CategoryGroupId"];
                entity.BudgetId = (Convert.IsDBNull(reader["BudgetId"]))?0:(System.Int32)reader["BudgetId"];
                entity.Description = (Convert.IsDBNull(reader["Description"]))?string.Empty:(System.String)reader["Description"];
                entity.SortOrder = (Convert.IsDBNull(reader["SortOrder"]))?0:(System.Int32)reader["SortOrder"];
                entity.Flags = (Convert.IsDBNull(reader["Flags"]))?0:(System.Int32)reader["Flags"];
                entity.IsDbOperating = false;
                entity.AcceptChanges();
                entities.Add(entity);
            }
        }

        public override bool DeepSave(ITransactionManager transaction, CategoryGroup entity) {
            if (entity == null) {
                throw new ArgumentNullException("entity", "The argument CategoryGroup, can not be null.");
            }
            if (!(entity is CategoryGroup)) {
                throw new ArgumentException("entity is not a valid type.");
            }
            entity.IsDbOperating = true;
            // Records whether this call owns the transaction. Only an owned transaction is
            // committed or rolled back here.
            bool mustEndTransaction = false;
            if (transaction == null) {
                mustEndTransaction = true;
                transaction = DALProvider.Instance.CreateTransaction();
                transaction.BeginTransaction(IsolationLevel.ReadCommitted);
            }
            try {
                // On delete, both child collections are marked with DeleteAll and saved before the
                // group row itself is saved.
                if (entity.EntityState == EntityState.Deleted) {
                    if (entity.CategoryCollection != null) {
                        entity.CategoryCollection.DeleteAll();
                        DALProvider.Instance.CategoryProvider.DeepSave(transaction, entity.CategoryCollection);
                    }
                    if (entity.DebitCollection != null) {
                        entity.DebitCollection.DeleteAll();
                        DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
                    }
                    Save(transaction, entity);
                } else {
                    // On insert or update, the group is saved first. Its CategoryGroupId is then
                    // copied onto every child before the children are saved.
                    Save(transaction, entity);
                    if (entity.CategoryCollection != null) {
                        foreach (Category child in entity.CategoryCollection) {
                            child.CategoryGroupId = entity.CategoryGroupId;
                        }
                        DALProvider.Instance.CategoryProvider.DeepSave(transaction, entity.CategoryCollection);
                    }
                    if (entity.DebitCollection != null) {
                        foreach (Debit child in entity.DebitCollection) {
                            child.CategoryGroupId = entity.CategoryGroupId;
                        }
                        DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
                    }
                }
                if (mustEndTransaction) {
                    transaction.Commit();
                }
            } catch {
                if (mustEndTransaction) {
                    transaction.Rollback();
                }
                throw;
            } finally {
                // Runs on success and on failure, so the entity never keeps IsDbOperating set
                // after DeepSave returns or throws.
                entity.IsDbOperating = false;
            }
            // Reaching this line means every save completed, so the result is true; any failure
            // leaves through the rethrow instead.
            return true;
        }

        #endregion
    }
}
