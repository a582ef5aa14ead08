/*
 * Maps Scenario entities to their table for the generic EntityProvider base: it names the table
 * and key, builds insert and update queries from entity values and fills collections from a data
 * reader. GetByBudgetId lists the scenarios with a given BudgetId. DeepSave writes a scenario
 * together with its Debt and Payment children in one transaction, reaching the child providers
 * through DALProvider.Instance. It creates, commits and rolls back its own transaction only when
 * the caller passes none.
 */
using System;
using System.Data;

using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
	public abstract class ScenarioProviderBase : EntityProvider<Scenario, ScenarioCollection>, IScenarioProviderBase 
	{
		#region Construction.

		public ScenarioProviderBase(string connectionString, string databaseType) : base (connectionString, databaseType)
		{
		}

		#endregion

		#region Custom functions.

		public virtual ScenarioCollection GetByBudgetId(int budgetId)
		{
			return GetByBudgetId(null, budgetId);
		}

		public virtual ScenarioCollection GetByBudgetId(ITransactionManager transaction, int budgetId)
		{
			ISelectQuery query = CreateSelectQuery(true);

			// Condition values are passed as text, so budgetId 7 becomes a BudgetId equal to "7"
			// condition.
			query.Where.AddCondition(Scenario.Columns.BudgetId, ComparisonOperator.Equal, Convert.ToString(budgetId));

			return GetList(transaction, query);
		}

		#endregion

		#region Overrides of EntityProvider<Scenario,ScenarioCollection>

		protected override string PrimaryKeyColumn
		{
			get
			{
				return Scenario.Columns.PrimaryKey;
			}
		}

		protected override string TableName
		{
			get
			{
				return Scenario.TableName;
			}
		}

		/// <summary>
		/// Adds only columns whose IsChanged flag is set, so a scenario with only Name edited
		/// updates Name alone; the strings given to IsChanged must match the property names.
		/// ScenarioId appears only in the WHERE condition and is never updated.
		/// </summary>
		protected override IUpdateQuery GetUpdateQuery(Scenario entity)
		{
			IUpdateQuery query = new UpdateQuery();
			query.Table = TableName;
			if (entity.IsChanged("BudgetId"))
				 query.Updates.Add(new ColumnUpdate(Scenario.Columns.BudgetId, Convert.ToString(entity.BudgetId), DbType.Int32, false));
			if (entity.IsChanged("Name"))
				 query.Updates.Add(new ColumnUpdate(Scenario.Columns.Name, Convert.ToString(entity.Name), DbType.AnsiString, false));
			if (entity.IsChanged("Flags"))
				 query.Updates.Add(new ColumnUpdate(Scenario.Columns.Flags, Convert.ToString(entity.Flags), DbType.Int32, false));
			query.Where.AddCondition(Scenario.Columns.ScenarioId, ComparisonOperator.Equal, Convert.ToString(entity.ScenarioId));

			return query;
		}

		/// <summary>
		/// Always writes BudgetId, Name and Flags whatever their change state; ScenarioId is left
		/// out of the insert.
		/// </summary>
		protected override IInsertQuery GetInsertQuery(Scenario entity)
		{
			IInsertQuery query = new InsertQuery();
			query.Table = TableName;
			query.Inserts.Add(new ColumnInsert(Scenario.Columns.BudgetId, Convert.ToString(entity.BudgetId)));
			query.Inserts.Add(new ColumnInsert(Scenario.Columns.Name, Convert.ToString(entity.Name)));
			query.Inserts.Add(new ColumnInsert(Scenario.Columns.Flags, Convert.ToString(entity.Flags)));

			return query;
		}


		/// <summary>
		/// Reads every remaining row into a new Scenario, turning DBNull into 0 or an empty string.
		/// The casts unbox, so a column that holds a type other than Int32 or String throws
		/// InvalidCastException. AcceptChanges runs only after all fields are set and IsDbOperating
		/// is cleared.
		/// </summary>
		protected override void Fill(IDataReader reader, ScenarioCollection entities)
		{
			while (reader.Read())
			{
				Scenario entity = new Scenario();
				entity.IsDbOperating = true;
				entity.ScenarioId = (Convert.IsDBNull(reader["ScenarioId"])) ? 0 : (System.Int32)reader["ScenarioId"];
				entity.BudgetId = (Convert.IsDBNull(reader["BudgetId"])) ? 0 : (System.Int32)reader["BudgetId"];
				entity.Name = (Convert.IsDBNull(reader["Name"])) ? string.Empty : (System.String)reader["Name"];
				entity.Flags = (Convert.IsDBNull(reader["Flags"])) ? 0 : (System.Int32)reader["Flags"];
				entity.IsDbOperating = false;
				entity.AcceptChanges();
				entities.Add(entity);
			}
		}

		/// <summary>
		/// Returns true on success; a failure is rethrown, never reported through the return value.
		/// </summary>
		public override bool DeepSave(ITransactionManager transaction, Scenario entity)
		{
			if (entity == null)
				throw new ArgumentNullException("entity", "The argument Scenario, can not be null.");
			if (!(entity is Scenario))
				throw new ArgumentException("entity is not a valid type.");

			// Stays true for the whole save and is reset in the finally block, even when an
			// exception escapes.
			entity.IsDbOperating = true;
			bool selfManagedTransaction = false;

			// With no caller transaction, one is opened at ReadCommitted and this call owns its
			// commit and rollback; a transaction passed in is left for the caller to finish.
			if (transaction == null)
			{
				selfManagedTransaction = true;
				transaction = DALProvider.Instance.CreateTransaction();
				transaction.BeginTransaction(IsolationLevel.ReadCommitted);
			}

			try
			{
				if (entity.EntityState == EntityState.Deleted)
				{
					// Children are marked deleted and saved before the scenario row, so rows that
					// carry its ScenarioId go first.
					if (entity.DebtCollection != null)
					{
						entity.DebtCollection.DeleteAll();
						DALProvider.Instance.DebtProvider.DeepSave(transaction, entity.DebtCollection);
					}
					if (entity.PaymentCollection != null)
					{
						entity.PaymentCollection.DeleteAll();
						DALProvider.Instance.PaymentProvider.DeepSave(transaction, entity.PaymentCollection);
					}
					Save(transaction, entity);
				}
				else
				{
					// The scenario is saved before its children, which then receive
					// entity.ScenarioId as it stands after this Save.
					Save(transaction, entity);
					if (entity.DebtCollection != null)
					{
						foreach (Debt child in entity.DebtCollection)
						{
							child.ScenarioId = entity.ScenarioId;
						}
						DALProvider.Instance.DebtProvider.DeepSave(transaction, entity.DebtCollection);
					}
					if (entity.PaymentCollection != null)
					{
						foreach (Payment child in entity.PaymentCollection)
						{
							child.ScenarioId = entity.ScenarioId;
						}
						DALProvider.Instance.PaymentProvider.DeepSave(transaction, entity.PaymentCollection);
					}
				}

				if (selfManagedTransaction)
					transaction.Commit();
			}
			catch
			{
				if (selfManagedTransaction)
					transaction.Rollback();
				// Rethrows the original exception, keeping its stack trace, after any rollback of
				// a self-owned transaction.
				throw;
			}
			finally
			{
				entity.IsDbOperating = false;
			}

			return true;
		}

		#endregion
	}
}
