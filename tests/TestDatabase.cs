using PrinoTia.ExpressBudget.Model;
using Xunit;

// The tests share one database, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinoTia.ExpressBudget.Tests
{
    /// <summary>
    /// The test database that .ci/run starts, as the data layer's settings in App.config name it.
    /// </summary>
    internal static class TestDatabase
    {
        public const string DatabaseType = "PostgreSQL";

        public static string ConnectionString
        {
            get { return ServiceLocator.Instance.BudgetProvider.ConnectionString; }
        }
    }
}
