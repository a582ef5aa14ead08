/*
 * Exposes debt data access under IDebtProvider, adding no members beyond those inherited from
 * DebtProviderBase.
 */
namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    using PrinoTia.ExpressBudget.Model.Providers;
    
    public class DebtProvider : DebtProviderBase, IDebtProvider
    {
        public DebtProvider(string connectionString, string databaseType) : base(connectionString, databaseType)
        {
        }
    }
}
