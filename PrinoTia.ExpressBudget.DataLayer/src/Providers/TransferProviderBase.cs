/*
 * Maps Transfer entities onto their table for the generic EntityProvider. It names the table and
 * key column, builds insert and update queries from the entity's properties, and reads rows back
 * into Transfer objects. Lookups by DueToId and DueFromId reuse CreateSelectQuery and GetList with
 * one equality condition. DeepSave wraps Save in a transaction of its own when the caller passes
 * none.
 */
namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    using System;
    using System.Data;
    using PrinoTia.ExpressBudget.Model.Entities.Collections;
    using PrinoTia.ExpressBudget.Model.Entities;
    using PrinoTia.ExpressBudget.Model.Providers;

    using QuateRa.Databases.Query;
    using QuateRa.Databases.Interfaces.Query;

    public abstract class TransferProviderBase : EntityProvider<
        Transfer,
        TransferCollection>,
        ITransferProviderBase
    {
        public TransferProviderBase(
            string connectionString,
            string databaseType)
            : base(connectionString, databaseType) { }

		
		public virtual TransferCollection GetByDueToId(int dueToId)
		{
            return this.GetByDueToId(null, dueToId);
		}
		
		public virtual TransferCollection GetByDueToId(
            ITransactionManager transaction,
            int dueToId)
        {
            ISelectQuery selectQuery = this.CreateSelectQuery(true);
            
			// Filters on the DueToId column compared as text, so 7 becomes "7"; no matching rows
			// give an empty collection.
			selectQuery.Where.AddCondition(TransferBase.Columns.DueToId, ComparisonOperator.Equal, Convert.ToString(dueToId));
			
            return this.GetList(transaction, selectQuery);
        }
		
		public virtual TransferCollection GetByDueFromId(int dueFromId)
		{
            return this.GetByDueFromId(null, dueFromId);
		}
		
		/// <summary>
		/// Mirror of GetByDueToId for the DueFromId column.
		/// </summary>
		public virtual TransferCollection GetByDueFromId(
            ITransactionManager transaction,
            int dueFromId)
        {
            ISelectQuery selectQuery = this.CreateSelectQuery(true);
            
			selectQuery.Where.AddCondition(TransferBase.Columns.DueFromId, ComparisonOperator.Equal, Convert.ToString(dueFromId));
			
            return this.GetList(transaction, selectQuery);
        }
	
        protected override string PrimaryKeyColumn
        {
            get { return TransferBase.Columns.PrimaryKey; }
        }
        
        protected override string TableName
        {
            get { return TransferBase.TableName; }
        }

        /// <summary>
        /// Only properties reported as changed become column updates, so an unchanged Transfer
        /// yields an empty Updates list and PerformUpdate issues no statement.
        /// </summary>
        protected override IUpdateQuery GetUpdateQuery(Transfer entity)
        {
            IUpdateQuery updateQuery = new UpdateQuery();
            updateQuery.Table = this.TableName;
            
			if (entity.IsChanged("DueToId"))
            {
                updateQuery.Updates.Add(new ColumnUpdate(TransferBase.Columns.DueToId, Convert.ToString(entity.DueToId), DbType.Int32, false));
            }
			if (entity.IsChanged("DueFromId"))
            {
                updateQuery.Updates.Add(new ColumnUpdate(TransferBase.Columns.DueFromId, Convert.ToString(entity.DueFromId), DbType.Int32, false));
            }
			if (entity.IsChanged("Date"))
            {
                updateQuery.Updates.Add(new ColumnUpdate(TransferBase.Columns.Date, Convert.ToString(entity.Date), DbType.DateTime, false));
            }
			if (entity.IsChanged("Amount"))
            {
                updateQuery.Updates.Add(new ColumnUpdate(TransferBase.Columns.Amount, Convert.ToString(entity.Amount), DbType.Decimal, false));
            }
			if (entity.IsChanged("Flags"))
            {
                updateQuery.Updates.Add(new ColumnUpdate(TransferBase.Columns.Flags, Convert.ToString(entity.Flags), DbType.Int32, false));
            }
			
            // The row is chosen by TransferId, which is never among the updated columns.
            updateQuery.Where.AddCondition(TransferBase.Columns.TransferId, ComparisonOperator.Equal,  Convert.ToString(entity.TransferId ));

            return updateQuery;
        }

        protected override IInsertQuery GetInsertQuery(Transfer entity)
        {
            IInsertQuery insertQuery = new InsertQuery();
            insertQuery.Table = this.TableName;
            
			// TransferId is not inserted; PerformInsert takes the key from the scalar result and
			// stores it in the entity.
			insertQuery.Inserts.Add(new ColumnInsert(TransferBase.Columns.DueToId, Convert.ToString(entity.DueToId)));
			insertQuery.Inserts.Add(new ColumnInsert(TransferBase.Columns.DueFromId, Convert.ToString(entity.DueFromId)));
			insertQuery.Inserts.Add(new ColumnInsert(TransferBase.Columns.Date, Convert.ToString(entity.Date)));
			insertQuery.Inserts.Add(new ColumnInsert(TransferBase.Columns.Amount, Convert.ToString(entity.Amount)));
			insertQuery.Inserts.Add(new ColumnInsert(TransferBase.Columns.Flags, Convert.ToString(entity.Flags)));
			
            return insertQuery;
        }

        protected override void Fill(IDataReader reader, TransferCollection entities)
        {
            while (reader.Read())
            {
                Transfer entity = new Transfer();
                // IsDbOperating stays true while the columns are copied in and is cleared before
                // AcceptChanges, bracketing the load.
                entity.IsDbOperating = true;
                
				// NULL columns fall back to 0, DateTime.MinValue or 0m; non-null values are
				// unboxed with exact casts, so a column of another type, such as a 64-bit integer,
				// throws InvalidCastException.
				entity.TransferId = Convert.IsDBNull(reader["TransferId"]) ? 0 : (System.Int32)reader["TransferId"];
				entity.DueToId = Convert.IsDBNull(reader["DueToId"]) ? 0 : (System.Int32)reader["DueToId"];
				entity.DueFromId = Convert.IsDBNull(reader["DueFromId"]) ? 0 : (System.Int32)reader["DueFromId"];
				entity.Date = Convert.IsDBNull(reader["Date"]) ? DateTime.MinValue : (System.DateTime)reader["Date"];
				entity.Amount = Convert.IsDBNull(reader["Amount"]) ? (decimal)0.0 : (System.Decimal)reader["Amount"];
				entity.Flags = Convert.IsDBNull(reader["Flags"]) ? 0 : (System.Int32)reader["Flags"];
				               
                entity.IsDbOperating = false;
                entity.AcceptChanges();
                
                entities.Add(entity);
            }
        }

		#region Nested Entities Update
        public override bool DeepSave(
			ITransactionManager transaction,
            Transfer entity)
        {
            if (entity == null)
            {
                // Unlike Save, which quietly ignores a null entity, this rejects a null Transfer
                // with ArgumentNullException.
                throw new ArgumentNullException("entity", "The argument Transfer, can not be null.");
			}

            entity.IsDbOperating = true;

			bool needsTransaction = false;
			// Only a transaction created here is committed or rolled back here; a transaction
			// passed in by the caller is left for the caller to finish.
			if (transaction == null)
			{
				needsTransaction = true;
				
				transaction = DALProvider.Instance.CreateTransaction();

                transaction.BeginTransaction(IsolationLevel.ReadCommitted);
			}

            try
            {
                // Both branches call Save, which itself dispatches on EntityState to insert,
                // update or delete.
                switch (entity.EntityState)
                {
                    case Model.Entities.Base.EntityState.Deleted:
                        Save(transaction, entity);
                        break;
                    default:
                        Save(transaction, entity);
                        break;
                }

				if (needsTransaction)
				{
					transaction.Commit();
				}
            }
            catch
            {
				// On any exception the transaction created here is rolled back and the exception
				// is rethrown unchanged.
				if (needsTransaction)
				{
					transaction.Rollback();
				}
				
                throw;
            }
			finally
			{
				// IsDbOperating is reset whether the save succeeds or throws.
				entity.IsDbOperating = false;
			}

			// True is returned whenever no exception escaped, since Save gives no success flag to
			// pass on.
			return true;
        }
		#endregion
	}
}
