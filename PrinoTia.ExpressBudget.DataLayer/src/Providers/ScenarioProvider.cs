/*
 * Makes the inherited scenario data access available through IScenarioProvider, adding no behavior
 * of its own.
 */
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    public class ScenarioProvider : ScenarioProviderBase, IScenarioProvider
    {
        #region Constructors

        /// <summary>
        /// Passes both settings unchanged to the base constructor.
        /// </summary>
        public ScenarioProvider(string connectionString, string databaseType)
            : base(connectionString, databaseType)
        {
        }

        #endregion
    }
}
