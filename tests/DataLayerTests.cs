/*
 * Integration tests that save entities to the test database by opening and closing an edit, read
 * them back through the static finders and the providers on ServiceLocator, and compare what comes
 * back. xUnit builds a new instance of the class for each test, so the constructor stores a fresh
 * budget every time and makes it Budget.Current. The helpers then hang groups, categories, debits
 * and transfers off that budget by key, parents first, because each child copies its parent's
 * generated key. The one test that works on the shared sample budget deletes what it adds in a
 * finally block.
 */
using System;
using System.Data;
using System.Linq;
using PrinoTia.ExpressBudget.Model;
using PrinoTia.ExpressBudget.Model.DataModeling;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;
using QuateRa.Databases;
using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;
using Xunit;

namespace PrinoTia.ExpressBudget.Tests
{
    /// <summary>
    /// The entities stored in PostgreSQL through ServiceLocator and the data layer, each test on a
    /// budget of its own.
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// Reference month for the month queries. Any day of December 2026 would select the same
        /// rows, and the finder test places debits and transfers on both sides of that month's
        /// first and last days.
        /// </summary>
        private static readonly DateTime Month = new DateTime(2026, 12, 13);

        /// <summary>
        /// The budget owned by the running test. NewGroup and NewCategory copy its BudgetId, and
        /// the trial limit test counts debits by it.
        /// </summary>
        private readonly Budget budget;

        public DataLayerTests()
        {
            // Stored first so the budget has its generated key before any helper copies BudgetId
            // from it.
            budget = Stored(new Budget { Name = "Test budget", MonthlyIncome = 2000m });
            // Budget.Current is static, so it is reassigned at the start of every test; the
            // LoadData test switches it to the sample budget.
            Budget.Current = budget;
        }

        /// <summary>
        /// Saves by running one edit cycle: EndEdit validates and writes the entity, and afterwards
        /// the entity carries its generated key. A refusal surfaces as the exception EndEdit
        /// throws, which the trial limit test relies on. The same instance is returned so a call
        /// can be nested inside another, as with the group created inline for the third category.
        /// </summary>
        internal static T Stored<T>(T entity) where T : Entity
        {
            entity.BeginEdit();
            entity.EndEdit();
            return entity;
        }

        /// <summary>
        /// The group belongs to this test's budget; sortOrder decides its place when a collection
        /// is sorted with SortBySortOrder.
        /// </summary>
        private CategoryGroup NewGroup(string description, int sortOrder)
        {
            return Stored(new CategoryGroup { BudgetId = budget.BudgetId, Description = description, SortOrder = sortOrder });
        }

        /// <summary>
        /// The group must already be stored, since its CategoryGroupId is copied into the category.
        /// </summary>
        private Category NewCategory(CategoryGroup group, string description, decimal amount)
        {
            return Stored(new Category { BudgetId = budget.BudgetId, CategoryGroupId = group.CategoryGroupId, Description = description, Amount = amount });
        }

        /// <summary>
        /// Takes BudgetId and CategoryGroupId from the category rather than from the test's budget,
        /// so it also works for the sample budget's categories.
        /// </summary>
        internal static Debit NewDebit(Category category, DateTime date, decimal amount)
        {
            return Stored(new Debit { BudgetId = category.BudgetId, CategoryGroupId = category.CategoryGroupId, CategoryId = category.CategoryId, Date = date, Amount = amount });
        }

        /// <summary>
        /// A transfer carries only the two category keys and no budget or group key. Money moves
        /// from the category in DueFromId to the one in DueToId, so the first argument is the
        /// receiving end.
        /// </summary>
        private static Transfer NewTransfer(Category to, Category from, DateTime date, decimal amount)
        {
            return Stored(new Transfer { DueToId = to.CategoryId, DueFromId = from.CategoryId, Date = date, Amount = amount });
        }

        /// <summary>
        /// Stores the entity, reads it back, sets its Flags column behind its back, saves one
        /// changed property and deletes it.
        /// </summary>
        private static void StoreReadChangeDelete<T>(T entity, Func<object, T> get, Func<T, T, bool> equal, Action<T> change, Func<T, object> changed)
            where T : Entity
        {
            // Stores the new entity; the key checks below need its generated key.
            Stored(entity);
            object key = entity.PrimaryKey;
            // Keys are generated integers above zero; the cast throws if the key is not a boxed
            // int.
            Assert.True((int)key > 0);
            T stored = get(key);
            // Read back through the entity's own finder, the row must arrive Unchanged and equal
            // to what was written, by the static Equals the base class supplies.
            Assert.Equal(EntityState.Unchanged, stored.EntityState);
            Assert.True(equal(entity, stored), stored.ToString());

            // Writes 99 into the row's Flags column directly, without going through the entity, so
            // the copy in stored still holds the old Flags value.
            UpdateQuery flags = new UpdateQuery { Table = entity.GetTableName() };
            flags.Updates.Add(new ColumnUpdate(entity.GetTableName() + ".Flags", "99", DbType.Int32, false));
            // The key is passed as text to match the row on its primary key column.
            flags.Where.AddCondition(entity.GetPrimaryKeyColumn(), ComparisonOperator.Equal, Convert.ToString(key));
            DatabaseFactory.GetDatabase(TestDatabase.ConnectionString, TestDatabase.DatabaseType).ExecuteNonQuery(flags);

            // Saving one changed property must leave the Flags column alone. If the save wrote
            // every column, the stale Flags in stored would overwrite the 99 and the reflection
            // check below would fail.
            stored.BeginEdit();
            change(stored);
            stored.EndEdit();
            T reread = get(key);
            Assert.Equal(changed(stored), changed(reread));
            // Flags is read by reflection because T is only known to be an Entity. Every type
            // passed in has a Flags property; GetProperty would return null otherwise.
            Assert.Equal(99, typeof(T).GetProperty("Flags").GetValue(reread));

            // After Delete the finder returns null for the same key.
            reread.Delete();
            Assert.Null(get(key));
        }

        [Fact]
        public void EachEntityIsStoredReadChangedAndDeleted()
        {
            // Parents are stored first: categories need a group, a transfer needs two distinct
            // categories, and debts and payments need a scenario.
            CategoryGroup group = NewGroup("Group", 0);
            Category category = NewCategory(group, "Category", 10m);
            Category other = NewCategory(group, "Other", 10m);
            Scenario scenario = Stored(new Scenario { BudgetId = budget.BudgetId, Name = "Plan" });

            // Each call passes a new entity with its fields and a non-zero Flags set, its finder,
            // its base Equals, one property to change and a selector for that property.
            StoreReadChangeDelete(new Budget { Name = "Round trip", MonthlyIncome = 1234.56m, YearlyIncreaseRate = 2.5m, Flags = 1 },
                Budget.GetByPrimaryKey, BudgetBase.Equals, b => b.Name = "Renamed", b => b.Name);
            StoreReadChangeDelete(new CategoryGroup { BudgetId = budget.BudgetId, Description = "Home", SortOrder = 3, Flags = 1 },
                CategoryGroup.GetByPrimaryKey, CategoryGroupBase.Equals, g => g.SortOrder = 4, g => g.SortOrder);
            StoreReadChangeDelete(new Category { BudgetId = budget.BudgetId, CategoryGroupId = group.CategoryGroupId, Description = "Rent", SortOrder = 2, Amount = 12.34m, Flags = 2 },
                Category.GetByPrimaryKey, CategoryBase.Equals, c => c.Amount = 99.99m, c => c.Amount);
            StoreReadChangeDelete(new Debit { BudgetId = budget.BudgetId, CategoryGroupId = group.CategoryGroupId, CategoryId = category.CategoryId, Date = new DateTime(2026, 12, 13, 14, 30, 0), Amount = 7.25m, Description = "Lunch", Flags = 1 },
                k => Debit.GetByPrimaryKey(k), DebitBase.Equals, d => d.Description = "Dinner", d => d.Description);
            // The transfer round trips through a date change, so the date column is what is
            // compared after the save.
            StoreReadChangeDelete(new Transfer { DueToId = category.CategoryId, DueFromId = other.CategoryId, Date = new DateTime(2026, 12, 1), Amount = 20.5m, Flags = 1 },
                Transfer.GetByPrimaryKey, TransferBase.Equals, t => t.Date = new DateTime(2026, 12, 2), t => t.Date);
            StoreReadChangeDelete(new Scenario { BudgetId = budget.BudgetId, Name = "Snowball", Flags = 1 },
                Scenario.GetByPrimaryKey, ScenarioBase.Equals, s => s.Name = "Avalanche", s => s.Name);
            StoreReadChangeDelete(new Debt { ScenarioId = scenario.ScenarioId, Description = "Card", Principal = 1000m, Rate = 12.5m, Payment = 50m, Flags = 1 },
                Debt.GetByPrimaryKey, DebtBase.Equals, d => d.Rate = 9.75m, d => d.Rate);
            StoreReadChangeDelete(new Payment { ScenarioId = scenario.ScenarioId, Description = "Bonus", Amount = 300m, StartDate = new DateTime(2027, 1, 15), Flags = 1 },
                Payment.GetByPrimaryKey, PaymentBase.Equals, p => p.Amount = 350m, p => p.Amount);
        }

        [Fact]
        public void FindersReturnTheirRowsAndTheMonthFiltersThisMonthOnly()
        {
            // Category gets four debits: one on the first and one on the last day of December
            // 2026, the latter at 18:00 and still expected to count, and one just outside the
            // month on each side. Other gets one December debit that must not show up under
            // category.
            CategoryGroup group = NewGroup("Group", 0);
            Category category = NewCategory(group, "Category", 100m);
            Category other = NewCategory(group, "Other", 100m);
            // Third lives in a second group, so the first group's finder returns only two
            // categories while the budget finder returns three.
            Category third = Stored(new Category { BudgetId = budget.BudgetId, CategoryGroupId = NewGroup("Second", 1).CategoryGroupId, Description = "Third" });
            Debit lastDay = NewDebit(category, new DateTime(2026, 12, 31, 18, 0, 0), 5m);
            Debit firstDay = NewDebit(category, new DateTime(2026, 12, 1), 6m);
            NewDebit(category, new DateTime(2027, 1, 1), 7m);
            NewDebit(category, new DateTime(2026, 11, 30), 8m);
            NewDebit(other, new DateTime(2026, 12, 10), 9m);
            // Into moves money to category and outOf takes money from it. The January transfer
            // falls after the month, and the transfer into third does not touch category at all.
            Transfer into = NewTransfer(category, other, new DateTime(2026, 12, 5), 10m);
            Transfer outOf = NewTransfer(other, category, new DateTime(2026, 12, 6), 11m);
            NewTransfer(category, other, new DateTime(2027, 1, 2), 12m);
            NewTransfer(third, other, new DateTime(2026, 12, 7), 13m);
            Scenario scenario = Stored(new Scenario { BudgetId = budget.BudgetId, Name = "Plan" });
            Stored(new Debt { ScenarioId = scenario.ScenarioId, Description = "Card" });
            Stored(new Payment { ScenarioId = scenario.ScenarioId, StartDate = Month });

            Assert.Equal(new[] { "Category", "Other" }, Category.GetByCategoryGroupId(group.CategoryGroupId).Select(c => c.Description).OrderBy(d => d));
            Assert.Equal(3, Category.GetByBudgetId(budget.BudgetId).Count);
            // All four debits count here, whatever their month.
            Assert.Equal(4, Debit.GetByCategoryId(category.CategoryId).Count);
            // Matching by date finds only the midnight debit of 1 December, not the debit on the
            // last day.
            Assert.Equal(new[] { firstDay.DebitId }, Debit.GetByCategoryIdAndDate(category.CategoryId, new DateTime(2026, 12, 1)).Select(d => d.DebitId));
            Assert.Single(Debt.GetByScenarioId(scenario.ScenarioId));
            Assert.Single(Payment.GetByScenarioId(scenario.ScenarioId));
            // Into and the January transfer both name category as DueToId; only outOf names it as
            // DueFromId.
            Assert.Equal(2, Transfer.GetByDueToId(category.CategoryId).Count);
            Assert.Single(Transfer.GetByDueFromId(category.CategoryId));

            // The month query keeps only the two December debits, including the one at 18:00 on
            // the last day. Results are sorted before comparing because their order is not
            // asserted.
            DebitCollection debits = ServiceLocator.Instance.DebitProvider.GetByCategoryIdAndMonth(category.CategoryId, Month);
            Assert.Equal(new[] { lastDay.DebitId, firstDay.DebitId }, debits.Select(d => d.DebitId).OrderBy(i => i));
            // The transfer month query matches category at either end, so into and outOf both
            // count. The January transfer and the one into third do not.
            TransferCollection transfers = ServiceLocator.Instance.TransferProvider.GetByCategoryIdAndMonth(category.CategoryId, Month);
            Assert.Equal(new[] { into.TransferId, outOf.TransferId }, transfers.Select(t => t.TransferId).OrderBy(i => i));
        }

        [Fact]
        public void LoadDataGivesTheSampleBudgetsGroupsCategoriesAndThisMonthsTotals()
        {
            // Rebuilds the sample budget, so exactly one budget has SampleBudget set and its
            // categories have known descriptions.
            Ui.ResetSampleBudget();
            Budget sample = BudgetBase.GetAll().Single(b => b.SampleBudget);
            Category groceries = Category.GetByBudgetId(sample.BudgetId).Single(c => c.Description == "Groceries");
            Category fuel = Category.GetByBudgetId(sample.BudgetId).Single(c => c.Description == "Fuel");
            Budget.Current = sample;
            // This month gets 500 spent in Groceries and 60 moved from Fuel to Groceries; the 40
            // from last month must not count.
            Debit spent = NewDebit(groceries, Month, 500m);
            Debit lastMonth = NewDebit(groceries, Month.AddMonths(-1), 40m);
            Transfer moved = NewTransfer(groceries, fuel, Month, 60m);
            try
            {
                Budget loaded = Budget.GetByPrimaryKey(sample.BudgetId);
                // LoadData fills the group and category collections and works out Spent and
                // Remaining for the given month.
                loaded.LoadData(Month);

                // Groups come back in a fixed order. Index 1 is Food, whose categories are ordered
                // as well.
                Assert.Equal(new[] { "Home", "Food", "Transportation" }, loaded.CategoryGroupCollection.Select(g => g.Description));
                Assert.Equal(new[] { "Dining Out", "Groceries" }, loaded.CategoryGroupCollection[1].CategoryCollection.Select(c => c.Description));
                Category loadedGroceries = loaded.CategoryCollection.Single(c => c.Description == "Groceries");
                Assert.Equal(500m, loadedGroceries.Spent);
                // Groceries comes to its planned amount minus the 500 spent plus the 60 moved in,
                // which is 10. That figure holds only if the 40 of November is left out.
                Assert.Equal(10m, loadedGroceries.Remaining);
                // Fuel gave the 60 away, so its Remaining falls by that much.
                Assert.Equal(140m, loaded.CategoryCollection.Single(c => c.Description == "Fuel").Remaining);
                Assert.Equal(2350m, loaded.Amount);
                // Across the budget the transfer cancels out: 2350 planned less 500 spent is 1850.
                Assert.Equal(1850m, loaded.Remaining);
                // Available income is the monthly income left after the 2350 planned; what is
                // spent is not taken off.
                Assert.Equal(650m, loaded.AvailableIncome);
            }
            finally
            {
                // Deleting in finally leaves the sample budget as the reset made it, even when an
                // assert fails.
                spent.Delete();
                lastMonth.Delete();
                moved.Delete();
            }
        }

        [Fact]
        public void PersistStoresTheGroupOrderAndDeletesRemovedDebitsOnce()
        {
            NewGroup("A", 0);
            NewGroup("B", 1);
            CategoryGroupCollection groups = CategoryGroup.GetByBudgetId(budget.BudgetId);
            // Sorted so groups[0] is A before the two orders are swapped.
            groups.SortBySortOrder();
            groups[0].SortOrder = 1;
            groups[1].SortOrder = 0;
            // Persist(false) writes both changed groups. Rereading and sorting then gives B before
            // A.
            groups.Persist(false);
            Assert.Equal(new[] { "B", "A" }, CategoryGroup.GetByBudgetId(budget.BudgetId).SortBySortOrder().Select(g => g.Description));

            Category category = NewCategory(groups[0], "Category", 10m);
            NewDebit(category, Month, 1m);
            Debit kept = NewDebit(category, Month, 2m);
            DebitCollection debits = Debit.GetByCategoryId(category.CategoryId);
            // Marks for deletion the debit other than kept.
            debits.DeleteItem(debits.Single(d => d.DebitId != kept.DebitId));
            // Persist deletes it and empties DeletedItems, so a second Persist would not try the
            // delete again.
            debits.Persist();
            Assert.Empty(debits.DeletedItems);
            Assert.Equal(new[] { kept.DebitId }, Debit.GetByCategoryId(category.CategoryId).Select(d => d.DebitId));
        }

        [Fact]
        public void DeepSaveStoresNewDebitsWithTheCategoryKeyAndARolledBackPersistStoresNothing()
        {
            CategoryGroup group = NewGroup("Group", 0);
            // A new category with an unsaved debit that has no CategoryId yet.
            Category category = new Category { BudgetId = budget.BudgetId, CategoryGroupId = group.CategoryGroupId, Description = "Deep" };
            category.DebitCollection = new DebitCollection();
            category.DebitCollection.Add(new Debit { BudgetId = budget.BudgetId, CategoryGroupId = group.CategoryGroupId, Date = Month, Amount = 3m });
            category.BeginEdit();
            // EndEdit(true) saves deep: the category is stored and its debit is stored with the
            // category's new key. Finding debits by that key therefore returns the one of 3.
            category.EndEdit(true);
            Assert.Equal(new[] { 3m }, Debit.GetByCategoryId(category.CategoryId).Select(d => d.Amount));

            DebitCollection added = new DebitCollection();
            added.Add(new Debit { BudgetId = budget.BudgetId, CategoryGroupId = group.CategoryGroupId, CategoryId = category.CategoryId, Date = Month, Amount = 4m });
            // Persist inside a transaction the test opened writes the debit but leaves the
            // transaction open. The rollback takes the write back, so only the deep-saved debit
            // remains.
            using (ITransactionManager transaction = ServiceLocator.Instance.CreateTransaction())
            {
                transaction.BeginTransaction(IsolationLevel.ReadCommitted);
                added.Persist(transaction, false);
                Assert.True(transaction.IsOpen);
                transaction.Rollback();
            }
            Assert.Single(Debit.GetByCategoryId(category.CategoryId));

            // The generated deep save keeps both ends of a stored transfer.
            Category other = NewCategory(group, "Other", 5m);
            Transfer transfer = NewTransfer(category, other, Month, 2m);
            // Read back fresh, the category's TransferCollection holds the one transfer it
            // receives.
            Category loaded = Category.GetByPrimaryKey(category.CategoryId);
            Assert.Single(loaded.TransferCollection);
            // Called with a null transaction on the freshly read category.
            new GeneratedCategoryProvider().DeepSave(null, loaded);
            Transfer stored = Transfer.GetByPrimaryKey(transfer.TransferId);
            Assert.Equal(category.CategoryId, stored.DueToId);
            Assert.Equal(other.CategoryId, stored.DueFromId);
        }

        /// <summary>The category provider with the generated deep save, which CategoryProvider overrides.</summary>
        private class GeneratedCategoryProvider : PrinoTia.ExpressBudget.DataLayer.Providers.CategoryProviderBase
        {
            /// <summary>
            /// Uses the same connection string and database type as every other database call in
            /// these tests.
            /// </summary>
            public GeneratedCategoryProvider() : base(TestDatabase.ConnectionString, TestDatabase.DatabaseType) { }
        }

        [Fact]
        public void TrialLimitStopsTheDebitAfterTheTwentyFirst()
        {
            // The test's budget starts with no debits, so the loop stores exactly 21.
            Category category = NewCategory(NewGroup("Group", 0), "Category", 10m);
            for (int i = 0; i < 21; i++)
            {
                NewDebit(category, Month, 1m);
            }
            Assert.Equal(21, Debit.GetByBudgetId(budget.BudgetId).Count);

            // The 22nd save throws with this message, and the unchanged count shows it wrote
            // nothing.
            InvalidOperationException refused = Assert.Throws<InvalidOperationException>(() => NewDebit(category, Month, 1m));
            Assert.Equal("Explorer trial limit reached... sorry.", refused.Message);
            Assert.Equal(21, Debit.GetByBudgetId(budget.BudgetId).Count);
        }

        [Fact]
        public void ScenarioModelLoadsTheStoredDebtsAndPayments()
        {
            Scenario scenario = Stored(new Scenario { BudgetId = budget.BudgetId, Name = "Plan" });
            Stored(new Debt { ScenarioId = scenario.ScenarioId, Description = "Low", Principal = 100m, Rate = 5m, Payment = 10m });
            Stored(new Debt { ScenarioId = scenario.ScenarioId, Description = "High", Principal = 100m, Rate = 20m, Payment = 10m });
            Stored(new Payment { ScenarioId = scenario.ScenarioId, Amount = 50m, StartDate = Month });

            // The model's debts come out with the higher rate first, High at 20 before Low at 5,
            // and the stored payment comes along with its amount.
            ScenarioModel model = Scenario.GetByPrimaryKey(scenario.ScenarioId).GetScenarioModel();

            Assert.Equal(new[] { "High", "Low" }, model.DebtCollection.Select(d => d.Description));
            Assert.Equal(new[] { 50m }, model.PaymentCollection.Select(p => p.Amount));
        }
    }
}
