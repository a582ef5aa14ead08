using System;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Providers
{
    /// <summary>
    /// Extends the base transfer contract with category lookups. Each query comes in two forms: one
    /// that runs on its own and one that takes a transaction manager, so the read can share a
    /// transaction already opened by the caller. Only the month variant narrows by date; the plain
    /// category lookup returns transfers from every period. The month argument is a full DateTime,
    /// so the time and day parts it carries are left to the implementation to interpret.
    /// </summary>
    public interface ITransferProvider : ITransferProviderBase
    {
        #region "  GetByCategoryId           "
        /// <summary>
        /// Gets all transfers in the category with the given category identifier.
        /// </summary>
        /// <param name="categoryId">The category identifier.</param>
        /// <returns>The transfers with the given category identifier.</returns>
        TransferCollection GetByCategoryId(int categoryId);

        /// <summary>
        /// Gets all transfers in the category with the given category identifier.
        /// </summary>
        /// <param name="transaction">The transaction manager.</param>
        /// <param name="categoryId">The category identifier.</param>
        /// <returns>The transfers with the given category identifier.</returns>
        TransferCollection GetByCategoryId(ITransactionManager transaction, int categoryId);
        #endregion

        /// <summary>
        /// Gets all transfers using the category with the given identifier during the specified month.
        /// </summary>
        /// <param name="categoryId">The category identifier.</param>
        /// <param name="month">The month in question.</param>
        /// <returns>All matching transfers.</returns>
        TransferCollection GetByCategoryIdAndMonth(int categoryId, DateTime month);

        /// <summary>
        /// Gets all transfers using the category with the given identifier during the selected month.
        /// </summary>
        /// <param name="transaction">The transaction manager.</param>
        /// <param name="categoryId">The category identifier.</param>
        /// <param name="month">The month in question.</param>
        /// <returns>All matching transfers.</returns>
        TransferCollection GetByCategoryIdAndMonth(ITransactionManager transaction, int categoryId, DateTime month);
    }
}
