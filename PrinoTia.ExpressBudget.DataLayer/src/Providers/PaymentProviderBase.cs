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
	///	This class is the base class for any <see cref="PaymentProvider"/> implementation.
	///	It exposes public methods for the CRUD support.
	/// </summary>
	/// <remarks>
	/// 	The CreateSelectQuery method returns a new ISelectQuery instance for the Payment table.
	///		The GetUpdateQuery method returns a new IUpdateQuery instance for the Payment table.
	///		The GetInsertQuery method returns a new IInsertQuery instance for the Payment table.
	///		The Fill method copies data from an IDataReader to Payment instances.
	///		The GetList method takes an IDataReader and maps the data to a collection of Payment instances.
	/// </remarks>
	public abstract class PaymentProviderBase : EntityProvider<Payment, PaymentCollection>, IPaymentProviderBase
	{		
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="PaymentProviderBase"/> class.
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="databaseType">Type of the database.</param>			
		public PaymentProviderBase(string connectionString, string databaseType)
            : base(connectionString, databaseType)
        {
		}

		#endregion

		#region Get By Methods

		/// <summary>
		/// Gets a collection of <see cref="Payment"/> instances that match a given 
		///		<see cref="Payment.ScenarioId"/> value.
		/// </summary>
		/// <param name="scenarioId">The <see cref="Payment.ScenarioId"/> value to match.</param>
		/// <returns>
		/// A <see cref="PaymentCollection" /> instance that contains 
		///	the instances of <see cref="Payment"/> that matched 
		///	the specified <see cref="Payment.ScenarioId"/> value.
		/// </returns>
		public virtual PaymentCollection GetByScenarioId(int scenarioId)
		{			
			return GetByScenarioId(null, scenarioId);
		}

		/// <summary>
		/// Gets a collection of <see cref="Payment"/> instances that match a given
		///		<see cref="Payment.ScenarioId"/> value, using an existing <see cref="ITransactionManager"/>.
		/// </summary>		
		/// <param name="transaction">The <see cref="ITransactionManager"/> object to include in the transaction</param>
		/// <param name="scenarioId">The <see cref="Payment.ScenarioId"/> value to match.</param>
		/// <returns>
		/// A <see cref="PaymentCollection" /> instance that contains 
		///	the instances of <see cref="Payment"/> that matched 
		///	the specified <see cref="Payment.ScenarioId"/> value.
		/// </returns>
		public virtual PaymentCollection GetByScenarioId(ITransactionManager transaction, int scenarioId)
		{
			ISelectQuery query = CreateSelectQuery(true);
			query.Where.AddCondition(Payment.Columns.ScenarioId, ComparisonOperator.Equal, Convert.ToString(scenarioId));
			return GetList(transaction, query);
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Gets the name of the primary key column for the Payment table.
		/// </summary>
		protected override string PrimaryKeyColumn
		{
			get
			{
				return Payment.Columns.PrimaryKey;
			}
		}

		/// <summary>
		/// Returns the name of the Payment table.
		/// </summary>
		protected override string TableName
		{
			get
			{
				return Payment.TableName;
			}
		}

		/// <summary>
        /// Gets the update query for the specified entity instance.
        /// </summary>
        /// <param name="entity">The <see cref="Payment"/> instance.</param>
        /// <returns>An Update query
        ///		that saves the specified instance to the database.
		///	</returns>
		protected override IUpdateQuery GetUpdateQuery(Payment entity)
		{
			IUpdateQuery query = new UpdateQuery();
			query.Table = this.TableName;

			if (entity.IsChanged("ScenarioId"))
			{
                query.Updates.Add(new ColumnUpdate(Payment.Columns.ScenarioId, Convert.ToString(entity.ScenarioId), DbType.Int32, false));
			}
			if (entity.IsChanged("Description"))
			{
                // A null Description is passed on as null instead of being turned into empty text
                // by Convert.ToString; this matches Fill, which keeps a null column as null.
                query.Updates.Add(new ColumnUpdate(Payment.Columns.Description, entity.Description == null ? null : Convert.ToString(entity.Description), DbType.AnsiString, false));
			}
			if (entity.IsChanged("Amount"))
			{
                query.Updates.Add(new ColumnUpdate(Payment.Columns.Amount, Convert.ToString(entity.Amount), DbType.Decimal, false));
			}
			if (entity.IsChanged("StartDate"))
			{
                // StartDate is sent as text from Convert.ToString, so how it reads depends on the
                // current culture's date format; Amount and Flags also rely on Convert.ToString.
                query.Updates.Add(new ColumnUpdate(Payment.Columns.StartDate, Convert.ToString(entity.StartDate), DbType.DateTime, false));
			}
			if (entity.IsChanged("Flags"))
			{
                query.Updates.Add(new ColumnUpdate(Payment.Columns.Flags, Convert.ToString(entity.Flags), DbType.Int32, false));
			}			
			// Only PaymentId is in the WHERE clause, so a PaymentId of 0, which is what Fill gives
			// for a null key, matches no stored row.
			query.Where.AddCondition(Payment.Columns.PaymentId, ComparisonOperator.Equal, Convert.ToString(entity.PaymentId));
			return query;
		}

		/// <summary>
        /// Gets the insert query for the specified entity instance.
		/// </summary>
        /// <param name="entity">The <see cref="Payment"/> instance.</param>
		/// <returns>An Insert query
		///		that saves the specified instance to the database.
		///	</returns>
		protected override IInsertQuery GetInsertQuery(Payment entity)
		{		
			IInsertQuery query = new InsertQuery();
			query.Table = this.TableName;
			// PaymentId is left out because the insert sends every other column, leaving the key
			// for the database to assign.
			query.Inserts.Add(new ColumnInsert(Payment.Columns.ScenarioId, Convert.ToString(entity.ScenarioId)));
			// Every column is inserted whatever its change state, unlike the update, which sends
			// only changed fields.
			query.Inserts.Add(new ColumnInsert(Payment.Columns.Description, entity.Description == null ? null : Convert.ToString(entity.Description)));
			query.Inserts.Add(new ColumnInsert(Payment.Columns.Amount, Convert.ToString(entity.Amount)));
			query.Inserts.Add(new ColumnInsert(Payment.Columns.StartDate, Convert.ToString(entity.StartDate)));
			query.Inserts.Add(new ColumnInsert(Payment.Columns.Flags, Convert.ToString(entity.Flags)));
			return query;
		}

		/// <summary>
		/// Copies the values of an <see cref="IDataReader"/> 
		///		to the specified <see cref="PaymentCollection"/> instance.
		/// </summary>		
		/// <param name="reader">An IDataReader that contains the data to be copied.</param>
		/// <param name="entities">A collection of Payment instances that will receive the data from the IDataReader.</param>
		protected override void Fill(IDataReader reader, PaymentCollection entities)
		{		
            while (reader.Read())
			{
                Payment entity = new Payment();
				// IsDbOperating is kept true while the fields are loaded from the reader, and is
				// set back to false before AcceptChanges.
				entity.IsDbOperating = true;
                entity.PaymentId = (reader["PaymentId"] == DBNull.Value) ? 0 : (int)reader["PaymentId"];
                entity.ScenarioId = (reader["ScenarioId"] == DBNull.Value) ? 0 : (int)reader["ScenarioId"];
                // Description may be null after loading, unlike in Debt; a null StartDate becomes
                // DateTime.MinValue, and other null columns become 0.
                entity.Description = (reader["Description"] == DBNull.Value) ? null : (string)reader["Description"];
                entity.Amount = (reader["Amount"] == DBNull.Value) ? (decimal).0 : (decimal)reader["Amount"];
                entity.StartDate = (reader["StartDate"] == DBNull.Value) ? DateTime.MinValue : (DateTime)reader["StartDate"];
                entity.Flags = (reader["Flags"] == DBNull.Value) ? 0 : (int)reader["Flags"];
				entity.IsDbOperating = false;
				// AcceptChanges runs last, so the loaded values count as the baseline and later
				// updates send only real edits.
				entity.AcceptChanges();
				entities.Add(entity);
			}
		}

		/// <summary>
		/// Saves the specified entity instance to the database.
		/// </summary>
		/// <param name="transaction">The <see cref="ITransactionManager"/> object to include in the transaction.</param>
		/// <param name="entity">The <see cref="Payment"/> instance to be saved.</param>
		/// <returns>true once the entity instance has been saved to the database.</returns>
		/// <exception cref="System.ArgumentNullException">Thrown when the entity object is null.</exception>
		/// <exception cref="System.ArgumentException">Thrown when the entity object is an invalid type for the ObjectProvider.</exception>
        public override bool DeepSave(ITransactionManager transaction, Payment entity)
		{            
			if (entity == null)
			{
				throw new ArgumentNullException("entity", "The argument Payment, can not be null.");
			}
            if (!(entity is Payment))
            {
                throw new ArgumentException("entity is not a valid type.");
            }
			// The flag is raised before the transaction starts, and the finally block always
			// clears it, even if BeginTransaction or Save throws.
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
				// Every state, including Unchanged, reaches the same Save call, so the switch does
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
				// The exception is rethrown after the rollback, so the caller sees the failure and
				// true is returned only when the save succeeded.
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
