using System;
using System.Data;
using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Providers;
using PrinoTia.ExpressBudget.Model.Entities.Collections;


namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
	/// <summary>
	///	This class is the base class for any <see cref="DebtProvider"/> implementation.
	///	It exposes public methods for the CRUD support.
	/// </summary>
	/// <remarks>
	/// 	The CreateSelectQuery method returns a new ISelectQuery instance for the Debt table.
	///		The GetUpdateQuery method returns a new IUpdateQuery instance for the Debt table.
	///		The GetInsertQuery method returns a new IInsertQuery instance for the Debt table.
	///		The Fill method copies data from an IDataReader to Debt instances.
	///		The GetList method takes an IDataReader and maps the data to a collection of Debt instances.
	/// </remarks>
	public abstract class DebtProviderBase : EntityProvider<Debt, DebtCollection>, IDebtProviderBase
	{		
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="DebtProviderBase"/> class.
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="databaseType">Type of the database.</param>			
		public DebtProviderBase(string connectionString, string databaseType)
            : base(connectionString, databaseType)
        {
		}

		#endregion

		#region Get By Methods

		/// <summary>
		/// Gets a collection of <see cref="Debt"/> instances that match a given 
		///		<see cref="Debt.ScenarioId"/> value.
		/// </summary>
		/// <param name="scenarioId">The <see cref="Debt.ScenarioId"/> value to match.</param>
		/// <returns>
		/// A <see cref="DebtCollection" /> instance that contains 
		///	the instances of <see cref="Debt"/> that matched 
		///	the specified <see cref="Debt.ScenarioId"/> value.
		/// </returns>
		public virtual DebtCollection GetByScenarioId(int scenarioId)
		{			
			// Passing a null transaction lets the base GetList decide how the read is run; no
			// transaction is started here.
			return GetByScenarioId(null, scenarioId);
		}

		/// <summary>
		/// Gets a collection of <see cref="Debt"/> instances that match a given
		///		<see cref="Debt.ScenarioId"/> value, using an existing <see cref="ITransactionManager"/>.
		/// </summary>		
		/// <param name="transaction">The <see cref="ITransactionManager"/> object to include in the transaction</param>
		/// <param name="scenarioId">The <see cref="Debt.ScenarioId"/> value to match.</param>
		/// <returns>
		/// A <see cref="DebtCollection" /> instance that contains 
		///	the instances of <see cref="Debt"/> that matched 
		///	the specified <see cref="Debt.ScenarioId"/> value.
		/// </returns>
		public virtual DebtCollection GetByScenarioId(ITransactionManager transaction, int scenarioId)
		{
			// The true argument to CreateSelectQuery is passed through as is; its meaning is set
			// by the base class.
			ISelectQuery query = CreateSelectQuery(true);
			// The id is turned into a string because AddCondition takes its value as text; for
			// example, scenario 7 is matched as "7".
			query.Where.AddCondition(Debt.Columns.ScenarioId, ComparisonOperator.Equal, Convert.ToString(scenarioId));
			return GetList(transaction, query);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the name of the primary key column for the Debt table.
		/// </summary>
		protected override string PrimaryKeyColumn
		{
			get
			{
				return Debt.Columns.PrimaryKey;
			}
		}

		/// <summary>
		/// Returns the name of the Debt table.
		/// </summary>
		protected override string TableName
		{
			get
			{
				return Debt.TableName;
			}
		}

		/// <summary>
        /// Gets the update query for the specified entity instance.
        /// </summary>
        /// <param name="entity">The <see cref="Debt"/> instance.</param>
        /// <returns>An Update query
        ///		that saves the specified instance to the database.
		///	</returns>
		protected override IUpdateQuery GetUpdateQuery(Debt entity)
		{
			IUpdateQuery query = new UpdateQuery();
			query.Table = this.TableName;

			// Only fields reported as changed become SET clauses, so an unchanged column keeps its
			// stored value even if another writer changed it meanwhile.
			if (entity.IsChanged("ScenarioId"))
			{
                query.Updates.Add(new ColumnUpdate(Debt.Columns.ScenarioId, Convert.ToString(entity.ScenarioId), DbType.Int32, false));
			}
			if (entity.IsChanged("Description"))
			{
                // Convert.ToString on a null string gives an empty string, so a null Description
                // is written as empty text, which matches how Fill reads a null column back.
                query.Updates.Add(new ColumnUpdate(Debt.Columns.Description, Convert.ToString(entity.Description), DbType.AnsiString, false));
			}
			if (entity.IsChanged("Principal"))
			{
                query.Updates.Add(new ColumnUpdate(Debt.Columns.Principal, Convert.ToString(entity.Principal), DbType.Decimal, false));
			}
			if (entity.IsChanged("Rate"))
			{
                query.Updates.Add(new ColumnUpdate(Debt.Columns.Rate, Convert.ToString(entity.Rate), DbType.Decimal, false));
			}
			if (entity.IsChanged("Payment"))
			{
                query.Updates.Add(new ColumnUpdate(Debt.Columns.Payment, Convert.ToString(entity.Payment), DbType.Decimal, false));
			}
			if (entity.IsChanged("Flags"))
			{
                query.Updates.Add(new ColumnUpdate(Debt.Columns.Flags, Convert.ToString(entity.Flags), DbType.Int32, false));
			}			
			// The WHERE clause holds only DebtId, so a DebtId of 0, which is what Fill gives for a
			// null key, matches no stored row and nothing is updated.
			query.Where.AddCondition(Debt.Columns.DebtId, ComparisonOperator.Equal, Convert.ToString(entity.DebtId));
			return query;
		}

		/// <summary>
        /// Gets the insert query for the specified entity instance.
		/// </summary>
        /// <param name="entity">The <see cref="Debt"/> instance.</param>
		/// <returns>An Insert query
		///		that saves the specified instance to the database.
		///	</returns>
		protected override IInsertQuery GetInsertQuery(Debt entity)
		{		
			IInsertQuery query = new InsertQuery();
			query.Table = this.TableName;
			// DebtId is left out because the insert sends every other column, leaving the key for
			// the database to assign.
			query.Inserts.Add(new ColumnInsert(Debt.Columns.ScenarioId, Convert.ToString(entity.ScenarioId)));
			query.Inserts.Add(new ColumnInsert(Debt.Columns.Description, Convert.ToString(entity.Description)));
			query.Inserts.Add(new ColumnInsert(Debt.Columns.Principal, Convert.ToString(entity.Principal)));
			query.Inserts.Add(new ColumnInsert(Debt.Columns.Rate, Convert.ToString(entity.Rate)));
			query.Inserts.Add(new ColumnInsert(Debt.Columns.Payment, Convert.ToString(entity.Payment)));
			query.Inserts.Add(new ColumnInsert(Debt.Columns.Flags, Convert.ToString(entity.Flags)));
			return query;
		}

		/// <summary>
		/// Copies the values of an <see cref="IDataReader"/> 
		///		to the specified <see cref="DebtCollection"/> instance.
		/// </summary>		
		/// <param name="reader">An IDataReader that contains the data to be copied.</param>
		/// <param name="entities">A collection of Debt instances that will receive the data from the IDataReader.</param>
		protected override void Fill(IDataReader reader, DebtCollection entities)
		{		
            while (reader.Read())
			{
                Debt entity = new Debt();
				// IsDbOperating is kept true while the fields are loaded from the reader, and is
				// set back to false before AcceptChanges.
				entity.IsDbOperating = true;
                // A null column becomes 0, empty text or 0.0, so a loaded entity never has null
                // fields; the direct casts throw InvalidCastException if the column type does not
                // match.
                entity.DebtId = (reader["DebtId"] == DBNull.Value) ? 0 : (int)reader["DebtId"];
                entity.ScenarioId = (reader["ScenarioId"] == DBNull.Value) ? 0 : (int)reader["ScenarioId"];
                entity.Description = (reader["Description"] == DBNull.Value) ? string.Empty : (string)reader["Description"];
                entity.Principal = (reader["Principal"] == DBNull.Value) ? (decimal).0 : (decimal)reader["Principal"];
                entity.Rate = (reader["Rate"] == DBNull.Value) ? (decimal).0 : (decimal)reader["Rate"];
                entity.Payment = (reader["Payment"] == DBNull.Value) ? (decimal).0 : (decimal)reader["Payment"];
                entity.Flags = (reader["Flags"] == DBNull.Value) ? 0 : (int)reader["Flags"];
				entity.IsDbOperating = false;
				// AcceptChanges runs last, so the loaded values count as the baseline and a later
				// GetUpdateQuery sends only edits made after the load.
				entity.AcceptChanges();
				entities.Add(entity);
			}
		}

		/// <summary>
		/// Saves the specified entity instance to the database.
		/// </summary>
		/// <param name="transaction">The <see cref="ITransactionManager"/> object to include in the transaction.</param>
		/// <param name="entity">The <see cref="Debt"/> instance to be saved.</param>
		/// <returns>true once the entity instance has been saved to the database.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when the entity object is null.</exception>
		/// <exception cref="System.ArgumentException">Thrown when the entity object is an invalid type for the ObjectProvider.</exception>
        public override bool DeepSave(ITransactionManager transaction, Debt entity)
		{            
			if (entity == null)
			{
				throw new ArgumentNullException("entity", "The argument Debt, can not be null.");
			}
            if (!(entity is Debt))
            {
                throw new ArgumentException("entity is not a valid type.");
            }
			// The flag is raised before the transaction starts, and the finally block always
			// clears it, even when BeginTransaction or Save throws.
			entity.IsDbOperating = true;
			bool newTransaction = false;
			if (transaction == null)
			{
				// Only a transaction created here is committed or rolled back here; a transaction
				// passed in by the caller is left for the caller to finish.
				newTransaction = true;
				transaction = DALProvider.Instance.CreateTransaction();
				transaction.BeginTransaction(IsolationLevel.ReadCommitted);
			}

			try
			{
				// Every state, including Unchanged, goes to the same Save call, so the switch does
				// not change the outcome.
				switch (entity.EntityState)
				{
					case EntityState.Added:
						this.Save(transaction, entity);
						break;
					case EntityState.Changed:
                        this.Save(transaction, entity);
						break;
					default:
                        this.Save(transaction, entity);
						break;
				}

				if (newTransaction)
				{
					transaction.Commit();
				}
			}
			catch
			{
				if (newTransaction)
				{
					transaction.Rollback();
				}
				// The exception is rethrown after the rollback, so the true return value only ever
				// means that the save completed.
				throw;
			}
			finally
			{
				entity.IsDbOperating = false;
			}
			return true;
		}

		#endregion

	} // end class
} // end namespace
