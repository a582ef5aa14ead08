#region USING

using System;
using System.Data;

using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;

using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;

#endregion

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
	/// <summary>
	/// Inserts, deletes, Updates and Gets Category objects using ADO.Net 2.0
	/// </summary>
	public abstract class CategoryProviderBase : EntityProvider<Category, CategoryCollection>, ICategoryProviderBase
	{
		#region Constructors
		
		public CategoryProviderBase(string connectionString, string databaseType) : base(connectionString, databaseType) {}
		
		#endregion
		
		#region Find By... Functions

		/// <summary>
		/// Gets a list of Category objects matching the search criteria.
		/// </summary>
		/// <param name="categoryGroupId"></param>
		/// <returns>CategoryCollection</returns>
		public virtual CategoryCollection GetByCategoryGroupId(int categoryGroupId)
		{
			// A null transaction makes the query run outside any caller transaction.
			return GetByCategoryGroupId(null, categoryGroupId);
		}
		
		/// <summary>
		/// Gets a list of Category objects matching the search criteria.
		/// </summary>
		/// <param name="transaction">A <see cref="PrinoTia.ExpressBudget.Model.Providers.ITransactionManager"/> object.</param>
		/// <param name="categoryGroupId">A <see cref="System.Int32"/> instance.</param>
		/// <returns>A <see cref="CategoryCollection"/> instance.</returns>
		public virtual CategoryCollection GetByCategoryGroupId(ITransactionManager transaction, int categoryGroupId)
		{
			ISelectQuery query = CreateSelectQuery(true);
			// The id is passed as its string form, for example 12 becomes "12", alongside the
			// column to compare.
			query.Where.AddCondition(CategoryBase.Columns.CategoryGroupId, ComparisonOperator.Equal, Convert.ToString(categoryGroupId));

			return GetList(transaction, query);
		}
		
		/// <summary>
		/// Gets a list of Category objects matching the search criteria.
		/// </summary>
		/// <param name="budgetId"></param>
		/// <returns>CategoryCollection</returns>
		public virtual CategoryCollection GetByBudgetId(int budgetId)
		{
			// A null transaction makes the query run outside any caller transaction.
			return GetByBudgetId(null, budgetId);
		}
		
		/// <summary>
		/// Gets a list of Category objects matching the search criteria.
		/// </summary>
		/// <param name="transaction">A <see cref="PrinoTia.ExpressBudget.Model.Providers.ITransactionManager"/> object.</param>
		/// <param name="budgetId">A <see cref="System.Int32"/> instance.</param>
		/// <returns>A <see cref="CategoryCollection"/> instance.</returns>
		public virtual CategoryCollection GetByBudgetId(ITransactionManager transaction, int budgetId)
		{
			ISelectQuery query = CreateSelectQuery(true);
			query.Where.AddCondition(CategoryBase.Columns.BudgetId, ComparisonOperator.Equal, Convert.ToString(budgetId));

			return GetList(transaction, query);
		}
		
		#endregion
		
		#region Helper Properties and Functions

		protected override string PrimaryKeyColumn
		{
			get { return CategoryBase.Columns.PrimaryKey; }
		}
		
		protected override string TableName
		{
			get { return CategoryBase.TableName; }
		}
		
		/// <summary>
		/// Builds an update holding only the columns IsChanged reports. If nothing changed, the
		/// query has no column updates.
		/// </summary>
		protected override IUpdateQuery GetUpdateQuery(Category entity)
		{
			IUpdateQuery query = new UpdateQuery();

			query.Table = TableName;
			
			// Initialize update statements for any changes made to this entity.
			if (entity.IsChanged("CategoryGroupId"))
			{
				query.Updates.Add( new ColumnUpdate(CategoryBase.Columns.CategoryGroupId, Convert.ToString(entity.CategoryGroupId), DbType.Int32, false) );
			}
			
			if (entity.IsChanged("BudgetId"))
			{
				query.Updates.Add( new ColumnUpdate(CategoryBase.Columns.BudgetId, Convert.ToString(entity.BudgetId), DbType.Int32, false) );
			}
			
			if (entity.IsChanged("Description"))
			{
				query.Updates.Add( new ColumnUpdate(CategoryBase.Columns.Description, Convert.ToString(entity.Description), DbType.AnsiString, false) );
			}
			
			if (entity.IsChanged("SortOrder"))
			{
				query.Updates.Add( new ColumnUpdate(CategoryBase.Columns.SortOrder, Convert.ToString(entity.SortOrder), DbType.Int32, false) );
			}
			
			if (entity.IsChanged("Amount"))
			{
				query.Updates.Add( new ColumnUpdate(CategoryBase.Columns.Amount, Convert.ToString(entity.Amount), DbType.Decimal, false) );
			}
			
			if (entity.IsChanged("Flags"))
			{
				query.Updates.Add( new ColumnUpdate(CategoryBase.Columns.Flags, Convert.ToString(entity.Flags), DbType.Int32, false) );
			}
			

			// Only the row whose CategoryId matches the entity is updated.
			query.Where.AddCondition(CategoryBase.Columns.CategoryId, ComparisonOperator.Equal, Convert.ToString(entity.CategoryId));

			return query;
		}
		
		/// <summary>
		/// Every column except CategoryId is written, whether changed or not. Default values such
		/// as 0 are stored as given.
		/// </summary>
		protected override IInsertQuery GetInsertQuery(Category entity)
		{
			IInsertQuery query = new InsertQuery();

			query.Table = TableName;
			
			query.Inserts.Add(new ColumnInsert(CategoryBase.Columns.CategoryGroupId, Convert.ToString(entity.CategoryGroupId)));
			query.Inserts.Add(new ColumnInsert(CategoryBase.Columns.BudgetId, Convert.ToString(entity.BudgetId)));
			query.Inserts.Add(new ColumnInsert(CategoryBase.Columns.Description, Convert.ToString(entity.Description)));
			query.Inserts.Add(new ColumnInsert(CategoryBase.Columns.SortOrder, Convert.ToString(entity.SortOrder)));
			query.Inserts.Add(new ColumnInsert(CategoryBase.Columns.Amount, Convert.ToString(entity.Amount)));
			query.Inserts.Add(new ColumnInsert(CategoryBase.Columns.Flags, Convert.ToString(entity.Flags)));
			
			return query;
		}

		/// <summary>
		/// Fills a CategoryCollection from an IDataReader.
		/// </summary>
		protected override void Fill(IDataReader reader, CategoryCollection entities)
		{
			while (reader.Read())
			{
				Category entity = new Category();

				// Flag the entity while its properties are set from the reader. The flag is
				// cleared before AcceptChanges runs.
				entity.IsDbOperating = true;
				// A NULL column becomes 0 or an empty string, so a stored NULL and a stored zero
				// load the same way.
				entity.CategoryId = Convert.IsDBNull(reader["CategoryId"]) ? 0 : (int)reader["CategoryId"];
				entity.CategoryGroupId = Convert.IsDBNull(reader["CategoryGroupId"]) ? 0 : (int)reader["CategoryGroupId"];
				entity.BudgetId = Convert.IsDBNull(reader["BudgetId"]) ? 0 : (int)reader["BudgetId"];
				entity.Description = Convert.IsDBNull(reader["Description"]) ? string.Empty : (string)reader["Description"];
				entity.SortOrder = Convert.IsDBNull(reader["SortOrder"]) ? 0 : (int)reader["SortOrder"];
				entity.Amount = Convert.IsDBNull(reader["Amount"]) ? 0.0m : (decimal)reader["Amount"];
				entity.Flags = Convert.IsDBNull(reader["Flags"]) ? 0 : (int)reader["Flags"];
				entity.IsDbOperating = false;
				
				// Mark the loaded values as unchanged. Without this, a later update would rewrite
				// every column of a freshly read row.
				entity.AcceptChanges();
				
				entities.Add(entity);
			}
		}

		#endregion

		#region DeepLoad Methods

		#region DeepSave Methods

		/// <summary>
		/// Deep Saves the Category.
		/// </summary>
		/// <param name="transaction">A <see cref="PrinoTia.ExpressBudget.Model.Providers.ITransactionManager"/> instance.</param>
		/// <param name="entity">A <see cref="Category"/> instance.</param>
		/// <returns>A <see cref="System.Boolean"/> instance.</returns>
		public override bool DeepSave(ITransactionManager transaction, Category entity)
		{
			if (entity == null) throw new System.ArgumentNullException("entity", "The argument Category, can not be null.");
			if (!(entity is Category)) throw new System.ArgumentException("entity is not a valid type.");

			// Flag the entity as being written for the whole save; the finally block clears it
			// even when a step throws.
			entity.IsDbOperating = true;
			// Open a transaction only when the caller passed none. Only that local transaction is
			// committed or rolled back here. A caller's transaction is left for the caller to
			// finish.
			bool isLocalTransaction = false;
			if (transaction == null)
			{
				isLocalTransaction = true;
				transaction = DALProvider.Instance.CreateTransaction();
				transaction.BeginTransaction(IsolationLevel.ReadCommitted);
			}

			try
			{
				// For a deleted category the child rows are removed before the parent row. For any
				// other state the parent is saved first and the children after it.
				if (entity.EntityState == EntityState.Deleted)
				{
					#region Delete Debit objects

					// A null collection means the debits were never loaded, so they are neither
					// deleted nor saved.
					if (entity.DebitCollection != null)
					{
						// Delete all childs.
						entity.DebitCollection.DeleteAll();

						// Call 'Deep' save method/
						DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
					}

					#endregion Debit objects

					#region Delete Transfer objects

					if (entity.TransferCollection != null)
					{
						// Delete all childs.
						entity.TransferCollection.DeleteAll();

						// Call 'Deep' save method/
						DALProvider.Instance.TransferProvider.DeepSave(transaction, entity.TransferCollection);
					}

					#endregion Transfer objects

					#region Delete Transfer objects

					if (entity.TransferCollection != null)
					{
						// Delete all childs.
						entity.TransferCollection.DeleteAll();

						// Call 'Deep' save method/
						DALProvider.Instance.TransferProvider.DeepSave(transaction, entity.TransferCollection);
					}

					#endregion Transfer objects

					#region Save Parent

					// The parent row is deleted last, after its debits and transfers have been
					// processed in the same transaction.
					Save(transaction, entity);

					#endregion
				}
				else
				{
					#region Save Parent

					// Save the parent before its children so CategoryId holds the value the
					// children copy as their foreign key.
					Save(transaction, entity);

					#region Save with Debit

					if (entity.DebitCollection != null)
					{
						// Set the FK to this object.
						foreach (var _debit in entity.DebitCollection)
						{
							// Every debit is pointed at this category before its save, including
							// debits moved here from another category.
							_debit.CategoryId = entity.CategoryId;
						}

						// Call 'Deep' save method/
						DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
					}

					#endregion Save with Debit

					#region Save with Transfer

					if (entity.TransferCollection != null)
					{
						// Set the FK to this object on the transfers whose due-to end is not set yet;
						// the other transfers already name their own ends.
						foreach (var _transferDueTo in entity.TransferCollection)
						{
							if (_transferDueTo.DueToId == 0) _transferDueTo.DueToId = entity.CategoryId;
						}

						// Call 'Deep' save method/
						DALProvider.Instance.TransferProvider.DeepSave(transaction, entity.TransferCollection);
					}

					#endregion Save with Transfer

					#region Save with Transfer

					if (entity.TransferCollection != null)
					{
						// Set the FK to this object on the transfers whose due-from end is not set yet.
						foreach (var _transferDueFrom in entity.TransferCollection)
						{
							if (_transferDueFrom.DueFromId == 0) _transferDueFrom.DueFromId = entity.CategoryId;
						}

						// Call 'Deep' save method/
						DALProvider.Instance.TransferProvider.DeepSave(transaction, entity.TransferCollection);
					}

					#endregion Save with Transfer



					#endregion
				}

				// Commit only after the parent and all children succeeded, so a local save is all
				// or nothing.
				if (isLocalTransaction)
				{
					transaction.Commit();
				}
			}
			catch
			{
				// On any failure a local transaction rolls back every row written so far. The
				// exception is then rethrown unchanged to the caller.
				if (isLocalTransaction)
				{
					transaction.Rollback();
				}

				throw;
			}
			finally
			{
				entity.IsDbOperating = false;
			}

			return true;
		}

		#endregion

		#endregion
	} // end class
} // end namespace
