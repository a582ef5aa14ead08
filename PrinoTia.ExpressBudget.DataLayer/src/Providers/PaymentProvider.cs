/*
 * Pairs the payment base implementation with IPaymentProvider and adds no members of its own.
 */
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    public class PaymentProvider : PaymentProviderBase, IPaymentProvider
    {
        #region constructors

        /// <summary>
        /// Forwards the connection string and database type to the base unchanged.
        /// </summary>
        public PaymentProvider(string connectionString, string databaseType) : 
            base(connectionString, databaseType)
        {
           
        }

        #endregion
    }
}
