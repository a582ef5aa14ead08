/*
 * Pairs the shared category group base implementation with the ICategoryGroupProvider contract and
 * adds no members of its own.
 */
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    public class CategoryGroupProvider : CategoryGroupProviderBase, ICategoryGroupProvider
    {
        #region constructors

        /// <summary>
        /// Passes both settings to the base constructor unchanged; nothing is checked here.
        /// </summary>
        public CategoryGroupProvider(string connectionString, string databaseType) : 
            base(connectionString, databaseType)
        {
        }

        #endregion
    }
}
