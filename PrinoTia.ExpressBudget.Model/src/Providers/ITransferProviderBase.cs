using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Providers
{
    /// <summary>
    /// Base transfer contract, adding lookups by either end of a transfer on top of the generic
    /// entity provider. A transfer has a receiving item and a sending item, so the same identifier
    /// can match through GetByDueToId and through GetByDueFromId. Callers wanting every transfer
    /// touching one item must query both sides. Every lookup has a transactional overload so reads
    /// can share the caller's transaction.
    /// </summary>
    public interface ITransferProviderBase : IEntityProvider<Transfer, TransferCollection>
    {
        #region "  GetByDueToId              "
        /// <summary>
        /// Gets all transfers directed to the item with the given identifier.
        /// </summary>
        /// <param name="dueToId">The identifier of the receiving item.</param>
        /// <returns>The transfers with the given receiving item identifier.</returns>
        TransferCollection GetByDueToId(int dueToId);

        /// <summary>
        /// Gets all transfers directed to the item with the given identifier.
        /// </summary>
        /// <param name="transaction">The transaction manager.</param>
        /// <param name="dueToId">The identifier of the receiving item.</param>
        /// <returns>The transfers with the given receiving item identifier.</returns>
        TransferCollection GetByDueToId(ITransactionManager transaction, int dueToId);
        #endregion

        #region "  GetByDueFromId              "
        /// <summary>
        /// Gets all transfers directed from the item with the given identifier.
        /// </summary>
        /// <param name="dueFromId">The identifier of the sending item.</param>
        /// <returns>The transfers with the given sending item identifier.</returns>
        TransferCollection GetByDueFromId(int dueFromId);

        /// <summary>
        /// Gets all transfers directed from the item with the given identifier.
        /// </summary>
        /// <param name="transaction">The transaction manager.</param>
        /// <param name="dueFromId">The identifier of the sending item.</param>
        /// <returns>The transfers with the given sending item identifier.</returns>
        TransferCollection GetByDueFromId(ITransactionManager transaction, int dueFromId);
        #endregion
    }
}
