using System;
using System.Data;
using QuateRa.Databases.Query;
using QuateRa.Databases.Interfaces.Query;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Providers;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
	/// <summary>
	/// Base provider for Debit entities.
	/// </summary>
	public abstract class DebitProviderBase : EntityProvider<Debit, DebitCollection>, IDebitProviderBase
	{
		#region Constructors
		/// <summary>
		/// Constructs a new base provider using specified connection string and database type.
		/// </summary>
		public DebitProviderBase(string connectionString, string databaseType) : 
				base(connectionString, databaseType)
		{
		}
		#endregion

		#region Get methods
		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="categoryId">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByCategoryId(int categoryId)
		{
			// A null transaction manager is passed through, leaving GetList to run the query
			// without enlisting in a caller's transaction.
			return GetByCategoryId(null, categoryId);
		}

		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="transaction">
		/// The transaction manager object to be used when enlisting to a transaction.
		/// </param>
		/// <param name="categoryId">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByCategoryId(ITransactionManager transaction, int categoryId)
		{
			ISelectQuery query = CreateSelectQuery(true);
			// The id is passed as text and compared for equality; an id with no rows yields an
			// empty collection.
			query.Where.AddCondition(Debit.Columns.CategoryId, ComparisonOperator.Equal, Convert.ToString(categoryId));
			return GetList(transaction, query);
		}

		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="categoryGroupId">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByCategoryGroupId(int categoryGroupId)
		{
			return GetByCategoryGroupId(null, categoryGroupId);
		}

		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="transaction">
		/// The transaction manager object to be used when enlisting to a transaction.
		/// </param>
		/// <param name="categoryGroupId">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByCategoryGroupId(ITransactionManager transaction, int categoryGroupId)
		{
			ISelectQuery query = CreateSelectQuery(true);
			query.Where.AddCondition(Debit.Columns.CategoryGroupId, ComparisonOperator.Equal, Convert.ToString(categoryGroupId));
			return GetList(transaction, query);
		}

		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="budgetId">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByBudgetId(int budgetId)
		{
			return GetByBudgetId(null, budgetId);
		}

		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="transaction">
		/// The transaction manager object to be used when enlisting to a transaction.
		/// </param>
		/// <param name="budgetId">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByBudgetId(ITransactionManager transaction, int budgetId)
		{
			ISelectQuery query = CreateSelectQuery(true);
			query.Where.AddCondition(Debit.Columns.BudgetId, ComparisonOperator.Equal, Convert.ToString(budgetId));
			return GetList(transaction, query);
		}

		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="categoryId">
		/// Filter to search records which match.
		/// </param>
		/// <param name="date">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByCategoryIdAndDate(int categoryId, DateTime date)
		{
			return GetByCategoryIdAndDate(null, categoryId, date);
		}

		/// <summary>
		/// Gets a collection of Debit objects.
		/// </summary>
		/// <param name="transaction">
		/// The transaction manager object to be used when enlisting to a transaction.
		/// </param>
		/// <param name="categoryId">
		/// Filter to search records which match.
		/// </param>
		/// <param name="date">
		/// Filter to search records which match.
		/// </param>
		/// <returns>
		/// All matching records from the Debit table. 
		/// </returns>
		public virtual DebitCollection GetByCategoryIdAndDate(ITransactionManager transaction, int categoryId, DateTime date)
		{
			ISelectQuery query = CreateSelectQuery(true);
			query.Where.AddCondition(Debit.Columns.CategoryId, ComparisonOperator.Equal, Convert.ToString(categoryId));
			// The date match is by equality, so the stored value must equal this DateTime exactly,
			// time part included; a value with a time of day will not match a date given at
			// midnight.
			query.Where.AddCondition(Debit.Columns.Date, ComparisonOperator.Equal, Convert.ToString(date));
			return GetList(transaction, query);
		}
		#endregion

		#region Abstract members
		/// <summary>
		/// Gets the name of the primary key column of the table represented by
		/// the Debit entity the provider works on.
		/// </summary>
		protected override string PrimaryKeyColumn { get { return DebitBase.Columns.PrimaryKey; } }

		/// <summary>
		/// Gets the name of the table for the Debit entit.
		/// </summary>
		protected override string TableName { get { return DebitBase.TableName; } }

		/// <summary>
		/// Constructs an UpdateQuery object on specified entity.
		/// </summary>
		protected override IUpdateQuery GetUpdateQuery(Debit entity)
		{
			IUpdateQuery query = new UpdateQuery();
			query.Table = TableName;
			// Only fields reported by IsChanged are added, so an entity with no changes yields an
			// update with an empty set list but still filtered by DebitId.
			if (entity.IsChanged("BudgetId"))
			{
				query.Updates.Add(
						new ColumnUpdate(
							DebitBase.Columns.BudgetId,
							Convert.ToString(entity.BudgetId),
							DbType.Int32,
							false));
			}
			if (entity.IsChanged("CategoryId"))
			{
				query.Updates.Add(
						new ColumnUpdate(
							DebitBase.Columns.CategoryId,
							Convert.ToString(entity.CategoryId),
							DbType.Int32,
							false));
			}
			if (entity.IsChanged("CategoryGroupId"))
			{
				query.Updates.Add(
						new ColumnUpdate(
							DebitBase.Columns.CategoryGroupId,
							Convert.ToString(entity.CategoryGroupId),
							DbType.Int32,
							false));
			}
			if (entity.IsChanged("Date"))
			{
				query.Updates.Add(
						new ColumnUpdate(
							DebitBase.Columns.Date,
							Convert.ToString(entity.Date),
							DbType.DateTime,
							false));
			}
			if (entity.IsChanged("Amount"))
			{
				query.Updates.Add(
						new ColumnUpdate(
							DebitBase.Columns.Amount,
							Convert.ToString(entity.Amount),
							DbType.Decimal,
							false));
			}
			if (entity.IsChanged("Description"))
			{
				query.Updates.Add(
						new ColumnUpdate(
							DebitBase.Columns.Description,
							Convert.ToString(entity.Description),
							DbType.AnsiString,
							false));
			}
			if (entity.IsChanged("Flags"))
			{
				query.Updates.Add(
						new ColumnUpdate(
							DebitBase.Columns.Flags,
							Convert.ToString(entity.Flags),
							DbType.Int32,
							false));
			}

			// The row is matched on DebitId alone; DebitId is never added to the set list, so an
			// update cannot move an entity to another key.
			query.Where.AddCondition(
					DebitBase.Columns.DebitId,
					ComparisonOperator.Equal,
					Convert.ToString(entity.DebitId));

			return query;
		}

		/// <summary>
		/// Constructs an InsertQuery object on specified entity.
		/// </summary>
		protected override IInsertQuery GetInsertQuery(Debit entity)
		{
			// Every column except DebitId is always inserted, changed or not, so unset fields go
			// in as their defaults, such as 0 for Flags.
			IInsertQuery query = new InsertQuery();
			query.Table = TableName;

			query.Inserts.Add(new ColumnInsert(
				Debit.Columns.BudgetId,
				Convert.ToString(entity.BudgetId)));

			query.Inserts.Add(new ColumnInsert(
				Debit.Columns.CategoryId,
				Convert.ToString(entity.CategoryId)));

			query.Inserts.Add(new ColumnInsert(
				Debit.Columns.CategoryGroupId,
				Convert.ToString(entity.CategoryGroupId)));

			// The date goes in as text from Convert.ToString, which follows the current culture,
			// so its format depends on the culture the process runs under.
			query.Inserts.Add(new ColumnInsert(
				Debit.Columns.Date,
				Convert.ToString(entity.Date)));

			query.Inserts.Add(new ColumnInsert(
				Debit.Columns.Amount,
				Convert.ToString(entity.Amount)));

			query.Inserts.Add(new ColumnInsert(
				Debit.Columns.Description,
				Convert.ToString(entity.Description)));

			query.Inserts.Add(new ColumnInsert(
				Debit.Columns.Flags,
				Convert.ToString(entity.Flags)));

			return query;
		}

		/// <summary>
		/// Fills entities from specified reader.
		/// </summary>
		protected override void Fill(IDataReader reader, DebitCollection entities)
		{
			// Each row becomes a new Debit; a NULL column becomes 0, DateTime.MinValue, 0.0m or a
			// null description, so a stored NULL cannot be told apart from a stored zero or
			// minimum date once read.
			while(reader.Read())
			{
				Debit debit = new Debit();
				// IsDbOperating stays true while the columns are copied in, and AcceptChanges runs
				// only after it is cleared, so a freshly read entity starts with no changed fields
				// and a later update sends only what the caller edits.
				debit.IsDbOperating = true;

				debit.DebitId = Convert.IsDBNull(reader["DebitId"]) ?
						0 : (int)reader["DebitId"];
				debit.BudgetId = Convert.IsDBNull(reader["BudgetId"]) ?
						0 : (int)reader["BudgetId"];
				debit.CategoryId = Convert.IsDBNull(reader["CategoryId"]) ?
						0 : (int)reader["CategoryId"];
				debit.CategoryGroupId = Convert.IsDBNull(reader["CategoryGroupId"]) ?
						0 : (int)reader["CategoryGroupId"];
				debit.Date = Convert.IsDBNull(reader["Date"]) ?
						DateTime.MinValue : (DateTime)reader["Date"];
				debit.Amount = Convert.IsDBNull(reader["Amount"]) ?
						0.0m : (decimal)reader["Amount"];
				debit.Description = Convert.IsDBNull(reader["Description"]) ?
						null : (string)reader["Description"];
				debit.Flags = Convert.IsDBNull(reader["Flags"]) ?
						0 : (int)reader["Flags"];
				debit.IsDbOperating = false;
				// Without this, every field set above would count as changed, and saving an
				// unedited entity would rewrite all columns.
				debit.AcceptChanges();
				entities.Add(debit);
			}
		}
		#endregion

		#region DeepSave
		/// <summary>
		/// Deep saves the entire Debit object to the database.
		/// </summary>
		public override bool DeepSave(ITransactionManager transaction, Debit entity)
		{
			// Null is refused before IsDbOperating is set, so a bad argument leaves no entity
			// flagged.
			if (object.ReferenceEquals(entity, null))
				throw new ArgumentNullException("entity", "The argument Debit, can not be null.");
			if (!(entity is Debit))
				throw new ArgumentException("entity is not a valid type.");

			// The flag is set for the whole save and cleared in the finally block, so it is reset
			// whether the save succeeds or throws.
			entity.IsDbOperating = true;

			// Only a transaction this method opened is committed or rolled back here; a caller's
			// transaction is left for the caller to finish.
			bool localTransaction = false;
			if (object.ReferenceEquals(transaction, null))
			{
				localTransaction = true;
				transaction = DALProvider.Instance.CreateTransaction();
				// The local transaction runs at ReadCommitted.
				transaction.BeginTransaction(IsolationLevel.ReadCommitted);
			}

			try
			{
				// Both branches call Save with the same arguments, so new and existing entities
				// take the same path.
				if (entity.EntityState == EntityState.Added)
				{
					Save(transaction, entity);
				}
				else
				{
					Save(transaction, entity);
				}

				if (localTransaction)
					transaction.Commit();
			}
			catch
			{
				// The rollback applies only to the local transaction, and the original exception
				// is rethrown unchanged, so callers see the failure rather than a false result.
				if (localTransaction)
					transaction.Rollback();
				throw;
			}
			finally
			{
				entity.IsDbOperating = false;
			}
			// True is returned only when no exception escaped; failure is reported by the
			// exception, never by false.
			return true;
		}
		#endregion
	}
}
