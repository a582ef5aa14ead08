using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    /// <summary>
    /// Adds no members; every operation comes from BudgetProviderBase.
    /// </summary>
    public class BudgetProvider : BudgetProviderBase, IBudgetProvider
    {
        public BudgetProvider(string connectionString, string databaseType)
            : base(connectionString, databaseType)
        {
        }
    }
}
