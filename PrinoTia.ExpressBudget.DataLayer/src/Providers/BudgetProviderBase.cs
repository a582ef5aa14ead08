/*
 * Maps Budget entities to and from one database table and saves a budget together with four child
 * collections. The EntityProvider base reads TableName and PrimaryKeyColumn, takes the update or
 * insert query built here, and hands reader rows to Fill to become entities. DeepSave runs the
 * budget and its children in one transaction, reusing the caller's transaction when one is passed.
 * On delete, the children are removed before the budget. Otherwise the budget is saved first, and
 * then its BudgetId is copied onto each child before that child's provider saves it.
 */
using System;
using QuateRa.Databases.Interfaces.Query;

using PrinoTia.ExpressBudget.Model.Providers;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    /// <summary>
    ///  This class is the base class for any <see cref="BudgetProvider"/> implementation.
    ///  It exposes the methods used to perform item CRUD against a Datasource.
    /// </summary>
    public abstract class BudgetProviderBase : EntityProvider<Budget, BudgetCollection>, IBudgetProviderBase
    {
        public BudgetProviderBase(string connectionString, string databaseType) : base(connectionString, databaseType)
        {
        }

        protected override string PrimaryKeyColumn
        {
            get { return BudgetBase.Columns.PrimaryKey; }
        }

        protected override string TableName
        {
            get { return BudgetBase.TableName; }
        }
            
        /// <summary>
        /// Builds an update that sets only the columns the entity reports as changed. For example,
        /// editing only Name yields a single ColumnUpdate. If nothing changed, Updates stays empty
        /// but the where condition is still added.
        /// </summary>
        protected override QuateRa.Databases.Interfaces.Query.IUpdateQuery GetUpdateQuery(Budget entity)
        {
            QuateRa.Databases.Interfaces.Query.IUpdateQuery query = new QuateRa.Databases.Query.UpdateQuery();
            query.Table = TableName;
           
            // The strings passed to IsChanged must match the names the entity records changes
            // under, or that column is left out of every update.
            if (entity.IsChanged("Name"))
                query.Updates.Add(new QuateRa.Databases.Query.ColumnUpdate(BudgetBase.Columns.Name, Convert.ToString(entity.Name), System.Data.DbType.AnsiString, false));
    
            if (entity.IsChanged("MonthlyIncome"))
                query.Updates.Add(new QuateRa.Databases.Query.ColumnUpdate(BudgetBase.Columns.MonthlyIncome, Convert.ToString(entity.MonthlyIncome), System.Data.DbType.Decimal, false));
    
            if (entity.IsChanged("YearlyIncreaseRate"))
                query.Updates.Add(new QuateRa.Databases.Query.ColumnUpdate(BudgetBase.Columns.YearlyIncreaseRate, Convert.ToString(entity.YearlyIncreaseRate), System.Data.DbType.Decimal, false));
    
            if (entity.IsChanged("Flags"))
                query.Updates.Add(new QuateRa.Databases.Query.ColumnUpdate(BudgetBase.Columns.Flags, Convert.ToString(entity.Flags), System.Data.DbType.Int32, false));

            // The update is limited to the row whose BudgetId equals the entity's. BudgetId itself
            // is never placed in the update set.
            query.Where.AddCondition(BudgetBase.Columns.BudgetId, ComparisonOperator.Equal, Convert.ToString(entity.BudgetId));
            return query;
        }

        /// <summary>
        /// Unlike the update, the insert writes every data column whatever its change state. It
        /// does not write BudgetId, so this query never supplies the key.
        /// </summary>
        protected override QuateRa.Databases.Interfaces.Query.IInsertQuery GetInsertQuery(Budget entity)
        {
            QuateRa.Databases.Interfaces.Query.IInsertQuery query = new QuateRa.Databases.Query.InsertQuery();
            query.Table = TableName;
           
            query.Inserts.Add(new QuateRa.Databases.Query.ColumnInsert(BudgetBase.Columns.Name, Convert.ToString(entity.Name)));
            query.Inserts.Add(new QuateRa.Databases.Query.ColumnInsert(BudgetBase.Columns.MonthlyIncome, Convert.ToString(entity.MonthlyIncome)));
            query.Inserts.Add(new QuateRa.Databases.Query.ColumnInsert(BudgetBase.Columns.YearlyIncreaseRate, Convert.ToString(entity.YearlyIncreaseRate)));
            query.Inserts.Add(new QuateRa.Databases.Query.ColumnInsert(BudgetBase.Columns.Flags, Convert.ToString(entity.Flags)));
            return query;
        }

        /// <summary>
        /// Turns each remaining reader row into a new Budget and appends it, so a reader with no
        /// rows leaves the collection as it was. A DBNull column becomes 0, 0.0m or an empty string
        /// instead of throwing.
        /// </summary>
        protected override void Fill(System.Data.IDataReader reader, BudgetCollection entities)
        {
            while(reader.Read())
            {
                Budget entity = new Budget();
                // IsDbOperating stays true while the row's values are assigned. It is cleared, and
                // AcceptChanges is called, before the entity is added to the collection.
                entity.IsDbOperating = true;
                
                // These are unboxing casts, so a column whose provider type is not exactly Int32,
                // String or Decimal throws InvalidCastException rather than converting.
                entity.BudgetId = Convert.IsDBNull(reader["BudgetId"]) ? 0 : (System.Int32)reader["BudgetId"];
                entity.Name = Convert.IsDBNull(reader["Name"]) ? string.Empty : (System.String)reader["Name"];
                entity.MonthlyIncome = Convert.IsDBNull(reader["MonthlyIncome"]) ? 0.0m : (System.Decimal)reader["MonthlyIncome"];
                entity.YearlyIncreaseRate = Convert.IsDBNull(reader["YearlyIncreaseRate"]) ? 0.0m : (System.Decimal)reader["YearlyIncreaseRate"];
                entity.Flags = Convert.IsDBNull(reader["Flags"]) ? 0 : (System.Int32)reader["Flags"];
                entity.IsDbOperating = false;
                entity.AcceptChanges();
                entities.Add(entity);
            }
        }

        public override bool DeepSave(ITransactionManager transaction, Budget entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity", @"The argument Budget, can not be null.");
            if (entity == null)
                throw new ArgumentException("entity is not a valid type.");

            // The flag is set for the whole save and reset in the finally block, so it is cleared
            // even when a child save throws.
            entity.IsDbOperating = true;
            bool localTransaction = false;

            // Only a transaction opened here is committed or rolled back here; the method returns
            // true whenever no exception escapes.
            if( transaction == null ) 
            {
                localTransaction = true;
                transaction = DALProvider.Instance.CreateTransaction();
                transaction.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
            }
			
            try
            {
                // A deleted budget marks every loaded child collection as deleted and saves each
                // one through its own provider before the budget row itself is saved. Child rows
                // therefore go before the parent, inside the same transaction.
                if (entity.EntityState == PrinoTia.ExpressBudget.Model.Entities.Base.EntityState.Deleted)
                {
                    // A null collection is skipped, so child rows that were never loaded into the
                    // entity are not deleted by this path.
                    if(entity.CategoryGroupCollection != null)
                    {
                        entity.CategoryGroupCollection.DeleteAll();
                        DALProvider.Instance.CategoryGroupProvider.DeepSave(transaction, entity.CategoryGroupCollection);
                    }
                    if(entity.CategoryCollection != null)
                    {
                        entity.CategoryCollection.DeleteAll();
                        DALProvider.Instance.CategoryProvider.DeepSave(transaction, entity.CategoryCollection);
                    }
                    if(entity.ScenarioCollection != null)
                    {
                        entity.ScenarioCollection.DeleteAll();
                        DALProvider.Instance.ScenarioProvider.DeepSave(transaction, entity.ScenarioCollection);
                    }
                    if(entity.DebitCollection != null)
                    {
                        entity.DebitCollection.DeleteAll();
                        DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
                    }
                    // Saving the budget last in this branch passes its Deleted state on to the
                    // base Save.
                    this.Save(transaction, entity);
                }
                else
                {
                    // The budget is saved before its children, and only afterwards is its BudgetId
                    // read and assigned to each child.
                    this.Save(transaction, entity);
                    if(entity.CategoryGroupCollection != null)
                    {
                        foreach(CategoryGroup item in entity.CategoryGroupCollection)
                        {
                            // Overwriting BudgetId on every child, whether it is new or existing,
                            // ties the whole collection to this budget before the category group
                            // provider saves it.
                            item.BudgetId = entity.BudgetId;
                        }
                        DALProvider.Instance.CategoryGroupProvider.DeepSave(transaction, entity.CategoryGroupCollection);
                    }
                    if(entity.CategoryCollection != null)
                    {
                        foreach(Category item in entity.CategoryCollection)
                        {
                            item.BudgetId = entity.BudgetId;
                        }
                        DALProvider.Instance.CategoryProvider.DeepSave(transaction, entity.CategoryCollection);
                    }
                    if(entity.ScenarioCollection != null)
                    {
                        foreach(Scenario item in entity.ScenarioCollection)
                        {
                            item.BudgetId = entity.BudgetId;
                        }
                        DALProvider.Instance.ScenarioProvider.DeepSave(transaction, entity.ScenarioCollection);
                    }
                    if(entity.DebitCollection != null)
                    {
                        foreach(Debit item in entity.DebitCollection)
                        {
                            item.BudgetId = entity.BudgetId;
                        }
                        DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
                    }
                }

				// The commit happens only after the budget and all four child collections have
				// saved. A transaction passed in by the caller is left for the caller to commit.
				if( localTransaction)
				{	
					transaction.Commit();
				}
			}
			catch( Exception )
            {
				if( localTransaction )
					transaction.Rollback();
				// A bare throw rethrows the original exception with its stack trace. A
				// caller-supplied transaction is not rolled back here.
				throw;
			}
			finally
            {
                entity.IsDbOperating = false;
			}
			return true;
		}
    }
}
