/*
 * Saves a Category with its debit and transfer collections in one transaction. With no transaction
 * passed in, DeepSave opens its own at ReadCommitted, commits on success and rolls back on
 * failure; a caller's transaction is left for the caller to commit or roll back. For deleted
 * categories the children are marked deleted and saved before the category; otherwise the category
 * is saved first.
 */
namespace PrinoTia.ExpressBudget.DataLayer.Providers {
	using System;
	using System.Data;
	using PrinoTia.ExpressBudget.Model.Entities;
	using PrinoTia.ExpressBudget.Model.Entities.Base;
	using PrinoTia.ExpressBudget.Model.Providers;

	/// <summary>
	/// Custom Provider of CategoryProviderBase.
	/// </summary>
	public class CategoryProvider : CategoryProviderBase, ICategoryProvider {
		public CategoryProvider(string connectionString, string databaseType) : base(connectionString,databaseType) {}

		public override bool DeepSave(ITransactionManager transaction,Category entity) {
			// Deep save parameters pre-processing.
			if (entity == null)
				throw new ArgumentNullException("entity", "The argument Category, can not be null.");
			// The flag stays set for the whole save and is cleared in the finally block, even when
			// the save throws.
			entity.IsDbOperating = true;
			bool localTransaction = false;
			if (transaction == null)	{
				localTransaction = true;
				transaction = DALProvider.Instance.CreateTransaction();
				transaction.BeginTransaction(IsolationLevel.ReadCommitted);
			}
			try	{
				// Save the current entity & its children
				if (entity.EntityState == EntityState.Deleted) {
					// Dependent debit and transfer rows are deleted before the category row
					// itself.
					if (entity.DebitCollection != null) {
						entity.DebitCollection.DeleteAll();
						DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
					}
					if (entity.TransferCollection != null) {
						entity.TransferCollection.DeleteAll();
						DALProvider.Instance.TransferProvider.DeepSave(transaction, entity.TransferCollection);
					}		
					Save(transaction, entity);
				} else {
					// CategoryId is read below only after Save has run.
					Save(transaction, entity);
					if (entity.DebitCollection != null) {
						foreach (Debit entityDebit in entity.DebitCollection) {
							entityDebit.CategoryId = entity.CategoryId;
						}
						DALProvider.Instance.DebitProvider.DeepSave(transaction, entity.DebitCollection);
					}
					// Unlike debits, transfers get no CategoryId copied from the category here.
					if (entity.TransferCollection != null)
						DALProvider.Instance.TransferProvider.DeepSave(transaction, entity.TransferCollection);
				}
				// Commit the transaction, if it initialized locally.
				if (localTransaction)
					transaction.Commit();
			}
			catch	{
				if (localTransaction)
					transaction.Rollback();
				// The original exception is rethrown after any local rollback.
				throw;
			}
			finally {
				entity.IsDbOperating = false;
			}
			return true;
		}
	}
}
