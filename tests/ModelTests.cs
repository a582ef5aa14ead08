/*
 * Unit tests that run the model entirely in memory. Make builds entities with their child
 * collections already assigned, so nothing reaches for a database, and calls AcceptChanges where a
 * test needs an entity to look as if it had been read from storage. The tests cover the arithmetic
 * of debts and payments, flag bits, edit cancelling, validation messages, cloning and the refused
 * registration. They also check budget totals and the change events that carry them upward,
 * scenario model copies, report placeholders and debit source linking. The rest covers sorting and
 * finding in the collections, and Persist against a fake entity and transaction that record what
 * is done to them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using PrinoTia.ExpressBudget.Model.DataModeling;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Base;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;
using PrinoTia.ExpressBudget.Validator;
using Xunit;

namespace PrinoTia.ExpressBudget.Tests
{
    /// <summary>Entities as loaded, with collections assigned so that nothing lazy-loads from a database.</summary>
    internal static class Make
    {
        /// <summary>
        /// AcceptChanges makes the current values the accepted ones and the state Unchanged.
        /// CancelEdit later restores those values, and Clone(false) keeps that state.
        /// </summary>
        public static T Loaded<T>(T entity) where T : IEntity
        {
            entity.AcceptChanges();
            return entity;
        }

        /// <summary>
        /// Each listed amount becomes one debit of this category, not accepted. An empty
        /// TransferCollection is assigned, so the totals see no transfers unless a test adds them.
        /// </summary>
        public static Category Category(int id, int groupId, decimal amount, params decimal[] debits)
        {
            Category category = new Category { CategoryId = id, CategoryGroupId = groupId, Description = "Category " + id, Amount = amount };
            DebitCollection list = new DebitCollection();
            foreach (decimal debit in debits) list.Add(new Debit { CategoryId = id, Amount = debit });
            category.DebitCollection = list;
            category.TransferCollection = new TransferCollection();
            return category;
        }

        public static CategoryGroup Group(int id, params Category[] categories)
        {
            CategoryCollection list = new CategoryCollection();
            foreach (Category category in categories) list.Add(category);
            return new CategoryGroup { CategoryGroupId = id, Description = "Group " + id, CategoryCollection = list };
        }

        public static Debt Debt(int id, string description, decimal rate, decimal principal)
        {
            // Every debt belongs to scenario 1 and is accepted, as if loaded.
            return Loaded(new Debt { DebtId = id, ScenarioId = 1, Description = description, Rate = rate, Principal = principal });
        }

        public static Debit Debit(int id, Category category, DateTime date, decimal amount)
        {
            // Sets both source references as well as the keys, taking the group from the
            // category's own CategoryGroupIdSource; BudgetId is always 1.
            return Loaded(new Debit
            {
                DebitId = id, BudgetId = 1, CategoryId = category.CategoryId, CategoryGroupId = category.CategoryGroupId,
                CategoryIdSource = category, CategoryGroupIdSource = category.CategoryGroupIdSource, Date = date, Amount = amount,
            });
        }

        public static List<string> Events(INotifyPropertyChanged source)
        {
            // Records each PropertyChanged name in order. Names take the form Type.Property, such
            // as Category.Remaining. The handler is never removed, so the list keeps growing until
            // the test clears it.
            List<string> names = new List<string>();
            source.PropertyChanged += (sender, e) => names.Add(e.PropertyName);
            return names;
        }
    }

    public class DebtAndPaymentTests
    {
        [Fact]
        public void TheMinimumPaymentPaysADebtOffOverItsTermWithMonthlyInterest()
        {
            // 12% a year is 1% a month, so a month's interest on 1000 is 10.
            Debt debt = new Debt { Principal = 1000m, Rate = 12m };

            Assert.Equal(10m, debt.CalculateInterest());
            // The minimum payment pays the principal off over the given months: 1000 × 0.01 / (1 −
            // 1.01^−12) ≈ 88.85. At a zero rate it is a plain split, 1200 / 12 = 100.
            decimal minimum = debt.CalculateMinimumPayment(12);
            Assert.Equal(88.85m, Math.Round(minimum, 2));
            Assert.Equal(100m, new Debt { Principal = 1200m }.CalculateMinimumPayment(12));

            debt.Payment = minimum;
            // Paying the minimum with interest compounding returns no overpayment in the first 11
            // months and leaves more than 80 owed. The twelfth payment clears all but a rounding
            // remainder under a cent.
            for (int month = 0; month < 11; month++) Assert.Equal(0m, debt.ApplyPayment(0m, true));
            Assert.True(debt.Principal > 80m);
            debt.ApplyPayment(0m, true);
            Assert.True(debt.Principal < 0.01m);
        }

        [Fact]
        public void ApplyPaymentAddsInterestOnlyWhenCompoundingAndReturnsTheOverpayment()
        {
            Debt debt = new Debt { Principal = 1000m, Rate = 12m, Payment = 100m };
            // With compounding the month's interest is added first: 1000 + 10 − (100 + 50) = 860.
            Assert.Equal(0m, debt.ApplyPayment(50m, true));
            Assert.Equal(860m, debt.Principal);
            // Without compounding no interest is added: 860 − 150 = 710.
            Assert.Equal(0m, debt.ApplyPayment(50m, false));
            Assert.Equal(710m, debt.Principal);

            debt = new Debt { Principal = 50m, Payment = 30m };
            // Payment and extra together, 30 + 40 = 70, exceed the 50 owed. The principal stops at
            // 0 and the 20 left over is returned.
            Assert.Equal(20m, debt.ApplyPayment(40m, false));
            Assert.Equal(0m, debt.Principal);
        }

        [Fact]
        public void APaymentAppliesFromItsStartDateAndAOneTimePaymentStopsOncePaidOut()
        {
            DateTime start = new DateTime(2026, 3, 1);
            Payment recurring = new Payment { Amount = 200m, StartDate = start };
            Payment once = new Payment { Amount = 500m, StartDate = start, OneTime = true };

            // Both kinds behave alike until paid out: nothing before the start date, the full
            // amount from the start date on.
            foreach (Payment payment in new[] { recurring, once })
            {
                Assert.False(payment.PayOnDate(start.AddDays(-1)));
                Assert.Equal(0m, payment.GetAmount(start.AddDays(-1)));
                Assert.True(payment.PayOnDate(start));
                Assert.Equal(payment.Amount, payment.GetAmount(start.AddMonths(5)));
                // Marking each as paid out after the checks sets up the difference below.
                payment.PaidOut = true;
            }

            // A recurring payment ignores PaidOut; a one-time payment stops being paid once it is
            // set.
            Assert.Equal(200m, recurring.GetAmount(start.AddMonths(6)));
            Assert.False(once.PayOnDate(start.AddMonths(6)));
            Assert.Equal(0m, once.GetAmount(start.AddMonths(6)));
        }
    }

    public class EntityTests
    {
        [Fact]
        public void FlagPropertiesSetAndClearOnlyTheirOwnBit()
        {
            // Flags 6 holds two other bits. SampleBudget owns the lowest bit, so setting it gives
            // 7 however often it is set, and clearing it gives back 6.
            Budget budget = new Budget { Flags = 6 };
            budget.SampleBudget = true;
            budget.SampleBudget = true;
            Assert.Equal(7, budget.Flags);
            budget.SampleBudget = false;
            Assert.Equal(6, budget.Flags);

            // For a category, InActive is the lowest bit and EnableDebitDescription the next one
            // up: 4 → 5 → 7 → 6 → 4.
            Category category = new Category { Flags = 4 };
            category.InActive = true;
            Assert.Equal(5, category.Flags);
            category.EnableDebitDescription = true;
            Assert.Equal(7, category.Flags);
            category.InActive = false;
            Assert.Equal(6, category.Flags);
            category.EnableDebitDescription = false;
            Assert.Equal(4, category.Flags);

            CategoryGroup group = new CategoryGroup { Flags = 6 };
            group.InActive = true;
            Assert.Equal(7, group.Flags);
            group.InActive = false;
            Assert.Equal(6, group.Flags);

            Payment payment = new Payment { Flags = 6 };
            // Watching events shows that setting OneTime to the value it already has raises
            // nothing: two real changes, two events.
            List<string> events = Make.Events(payment);
            payment.OneTime = true;
            payment.OneTime = true;
            Assert.Equal(7, payment.Flags);
            payment.OneTime = false;
            Assert.Equal(6, payment.Flags);
            Assert.Equal(2, events.Count(name => name == "Payment.OneTime"));
        }

        [Fact]
        public void CancelEditRestoresTheAcceptedValues()
        {
            // Loaded, so the values given here are the accepted ones CancelEdit goes back to.
            // Flags 1 means SampleBudget is set.
            Budget budget = Make.Loaded(new Budget { BudgetId = 3, Name = "Home", MonthlyIncome = 3000m, Flags = 1 });
            budget.BeginEdit();
            budget.Name = "Other";
            budget.MonthlyIncome = 10m;
            budget.SampleBudget = false;
            // CancelEdit restores text, amounts and flag bits alike, leaves the state Unchanged
            // and ends the edit.
            budget.CancelEdit();
            Assert.Equal("Home", budget.Name);
            Assert.Equal(3000m, budget.MonthlyIncome);
            Assert.True(budget.SampleBudget);
            Assert.Equal(EntityState.Unchanged, budget.EntityState);
            Assert.False(budget.IsEditing);

            DateTime day = new DateTime(2026, 5, 4);
            // The same holds for a debit's date, amount and description.
            Debit debit = Make.Loaded(new Debit { DebitId = 8, CategoryId = 2, Date = day, Amount = 12.5m, Description = "Bread" });
            debit.BeginEdit();
            debit.Date = day.AddDays(1);
            debit.Amount = 99m;
            debit.Description = "Cake";
            debit.CancelEdit();
            Assert.Equal(day, debit.Date);
            Assert.Equal(12.5m, debit.Amount);
            Assert.Equal("Bread", debit.Description);
        }

        [Fact]
        public void ValidationRefusesBlankAndOverlongTextWithTheResourceMessage()
        {
            string fifty = new string('x', 50);
            // The expected messages, with the property name filled in by string.Format.
            const string Blank = "This property [{0}] may not be NULL/Blank.";
            const string TooLong = "The property value [{0}] may not exceed [50] characters in length.";

            // Runs a validator, expects InvalidOperationException and returns its message, so each
            // line compares only the text.
            Func<Func<bool>, string> refusal = validate => Assert.Throws<InvalidOperationException>(() => validate()).Message;

            // EndEdit validates before anything is saved, so a refusal never reaches the data layer.
            Budget budget = Make.Loaded(new Budget { BudgetId = 1, Name = "Home" });
            budget.BeginEdit();
            budget.Name = "";
            Assert.Equal(string.Format(Blank, "Name"), refusal(() => { budget.EndEdit(); return true; }));
            // Text made only of spaces counts as blank.
            Assert.Equal(string.Format(Blank, "Description"), refusal(new Category { Description = "   " }.Validate));
            // A scenario with no name at all is refused as blank too.
            Assert.Equal(string.Format(Blank, "Name"), refusal(new Scenario().Validate));
            // Fifty-one characters are one too many.
            Assert.Equal(string.Format(TooLong, "Description"), refusal(new CategoryGroup { Description = fifty + "y" }.Validate));
            Assert.Equal(string.Format(TooLong, "Description"), refusal(new Debt { Description = fifty + "y" }.Validate));
            Assert.Equal(string.Format(TooLong, "Description"), refusal(new Payment { Description = fifty + "y" }.Validate));

            // Fifty characters pass, padding is not counted, and a payment may have no description.
            Assert.True(new Budget { Name = "  " + fifty + "  " }.Validate());
            Assert.True(new Payment().Validate());
        }

        [Fact]
        public void CloneAsNewGivesAnUnsavedCopyAndAPlainCloneKeepsTheIdentity()
        {
            // Loaded, so the source is Unchanged and the clone's state can be told apart from it.
            Category source = Make.Loaded(new Category { CategoryId = 7, CategoryGroupId = 2, Description = "Rent", Amount = 900m });

            // Clone(true) gives a separate object carrying the same values, with the key reset to
            // -1 and the state Added.
            Category copy = (Category)source.Clone(true);
            Assert.NotSame(source, copy);
            Assert.Equal(-1, copy.CategoryId);
            Assert.Equal(EntityState.Added, copy.EntityState);
            Assert.Equal("Rent", copy.Description);
            Assert.Equal(900m, copy.Amount);
            // Changing the copy does not touch the source, which stays Unchanged.
            copy.Amount = 5m;
            Assert.Equal(900m, source.Amount);
            Assert.Equal(EntityState.Unchanged, source.EntityState);

            // Clone(false) keeps the key and state, and the copy compares equal to the source.
            Category same = (Category)source.Clone(false);
            Assert.NotSame(source, same);
            Assert.True(same.Equals(source));
            Assert.Equal(EntityState.Unchanged, same.EntityState);
        }

        [Fact]
        public void RegistrationIsRefusedAndLeavesTheProgramUnregistered()
        {
            // These registration details are refused with UnauthorizedAccessException, and
            // IsRegistered stays false afterwards.
            Assert.Throws<UnauthorizedAccessException>(() => ValidationManager.Validate("someone@example.com", "ABCD-1234-EFGH", "1.0"));
            Assert.False(ValidationManager.IsRegistered);
        }
    }

    public class BudgetTotalsTests
    {
        private readonly Budget budget;
        private readonly Category food;

        /// <summary>
        /// xUnit runs this constructor for each test, so the changes one test makes to these
        /// entities do not reach another.
        /// </summary>
        public BudgetTotalsTests()
        {
            // Food (1): 500 planned, 150 spent, 20 moved in from Fun (2, inactive) and 5 moved out to
            // 3; its list also holds 8 moved from 2 to 3, which is not its own.
            food = Make.Category(1, 10, 500m, 100m, 50m);
            food.TransferCollection.Add(new Transfer { DueToId = 1, DueFromId = 2, Amount = 20m });
            food.TransferCollection.Add(new Transfer { DueToId = 3, DueFromId = 1, Amount = 5m });
            food.TransferCollection.Add(new Transfer { DueToId = 3, DueFromId = 2, Amount = 8m });
            // Fun is inactive, so its 300 planned and 40 spent are left out of the totals. The 20
            // it moved to food still counts, on food's side.
            Category fun = Make.Category(2, 10, 300m, 40m);
            fun.InActive = true;
            // The whole group 30 is inactive, so its category's 1000 and 7 are left out although
            // the category itself is active.
            CategoryGroup hidden = Make.Group(30, Make.Category(4, 30, 1000m, 7m));
            hidden.InActive = true;
            // The monthly income of 3000 is what AvailableIncome starts from.
            budget = new Budget { Name = "Home", MonthlyIncome = 3000m };
            budget.CategoryGroupCollection = new CategoryGroupCollection
            {
                Make.Group(10, food, fun), Make.Group(20, Make.Category(3, 20, 200m)), hidden,
            };
        }

        [Fact]
        public void TotalsCountActiveGroupsAndCategoriesWithTheirDebitsAndTransfers()
        {
            // Food's debits of 100 and 50 give 150 spent.
            Assert.Equal(150m, food.Spent);
            // Transfers nets what food received against what it gave, 20 − 5 = 15. The 8 between
            // categories 2 and 3 is skipped, since neither end is food.
            Assert.Equal(15m, food.Transfers);
            // Remaining is planned − spent + transfers: 500 − 150 + 15 = 365.
            Assert.Equal(365m, food.Remaining);

            CategoryGroup living = budget.CategoryGroupCollection[0];
            // The group counts only food, since fun is inactive.
            Assert.Equal(500m, living.Amount);
            Assert.Equal(150m, living.Spent);
            Assert.Equal(365m, living.Remaining);

            // The budget counts food's 500 and category 3's 200, giving 700. Remaining adds
            // category 3's untouched 200 to food's 365.
            Assert.Equal(700m, budget.Amount);
            Assert.Equal(150m, budget.Spent);
            Assert.Equal(565m, budget.Remaining);
            // Available income is the income less the planned amount, 3000 − 700, with nothing
            // spent taken off.
            Assert.Equal(2300m, budget.AvailableIncome);
        }

        [Fact]
        public void DebitChangesRaiseRemainingUpThroughTheGroupAndBudget()
        {
            CategoryGroup living = budget.CategoryGroupCollection[0];
            List<string> categoryEvents = Make.Events(food);
            List<string> groupEvents = Make.Events(living);
            List<string> budgetEvents = Make.Events(budget);

            // Raising one debit from 100 to 120 must raise Remaining on the category, its group
            // and the budget: 365 − 20 = 345 and 565 − 20 = 545.
            food.DebitCollection[0].Amount = 120m;
            Assert.Contains("Category.Remaining", categoryEvents);
            Assert.Contains("CategoryGroup.Remaining", groupEvents);
            Assert.Contains("Budget.Remaining", budgetEvents);
            Assert.Equal(345m, food.Remaining);
            Assert.Equal(545m, budget.Remaining);

            // A debit added later is watched too, and removing one raises the totals.
            Debit added = new Debit { CategoryId = 1, Amount = 10m };
            categoryEvents.Clear();
            // Adding, changing and removing a debit each raise Remaining on the category; after
            // the removal food is back at 345.
            food.DebitCollection.Add(added);
            Assert.Contains("Category.Remaining", categoryEvents);
            categoryEvents.Clear();
            added.Amount = 30m;
            Assert.Contains("Category.Remaining", categoryEvents);
            categoryEvents.Clear();
            food.DebitCollection.Remove(added);
            Assert.Contains("Category.Remaining", categoryEvents);
            Assert.Equal(345m, food.Remaining);

            // Hiding a group changes the budget's totals and its available income.
            budgetEvents.Clear();
            // With category 3's group hidden, its 200 leaves the planned total: 3000 − 500 = 2500.
            budget.CategoryGroupCollection[1].InActive = true;
            Assert.Contains("Budget.AvailableIncome", budgetEvents);
            Assert.Contains("Budget.Remaining", budgetEvents);
            Assert.Equal(2500m, budget.AvailableIncome);

            // A category added to a group raises the group's totals.
            groupEvents.Clear();
            // The new category is active and in group 10, so the group's Amount changes.
            living.CategoryCollection.Add(Make.Category(5, 10, 40m));
            Assert.Contains("CategoryGroup.Amount", groupEvents);
        }
    }

    public class ScenarioAndReportTests
    {
        [Fact]
        public void TheScenarioModelHoldsCopiesOfDebtsByRateHighestFirstAndPaymentsInOrder()
        {
            Scenario scenario = new Scenario { ScenarioId = 1, Name = "Payoff" };
            scenario.DebtCollection = new DebtCollection
            {
                Make.Debt(1, "Car", 5m, 8000m), Make.Debt(2, "Card", 20m, 2000m), Make.Debt(3, "Loan", 12m, 5000m),
            };
            scenario.PaymentCollection = new PaymentCollection
            {
                Make.Loaded(new Payment { PaymentId = 1, Description = "Bonus", Amount = 300m, StartDate = new DateTime(2026, 3, 1) }),
                Make.Loaded(new Payment { PaymentId = 2, Description = "Raise", Amount = 100m, StartDate = new DateTime(2026, 1, 1) }),
            };

            // Debts are stored as Car 5%, Card 20%, Loan 12%. The model orders its copies by rate,
            // highest first, and leaves the scenario's own list as it was.
            ScenarioModel model = scenario.GetScenarioModel();

            Assert.Equal(new[] { "Card", "Loan", "Car" }, model.DebtCollection.Select(d => d.Description));
            Assert.Equal(new[] { "Car", "Card", "Loan" }, scenario.DebtCollection.Select(d => d.Description));
            // The model holds copies: none of them is in the scenario's list, and each one is
            // Added.
            Assert.All(model.DebtCollection, d => Assert.DoesNotContain(d, scenario.DebtCollection));
            Assert.All(model.DebtCollection, d => Assert.Equal(EntityState.Added, d.EntityState));
            // Paying 500 on the copy of Card leaves the scenario's Card at 2000 and Unchanged.
            model.DebtCollection[0].Payment = 500m;
            model.DebtCollection[0].ApplyPayment(0m, true);
            Assert.Equal(2000m, scenario.DebtCollection[1].Principal);
            Assert.Equal(EntityState.Unchanged, scenario.DebtCollection[1].EntityState);

            // Payments keep the order they were given in, not the order of their start dates.
            Assert.Equal(new[] { "Bonus", "Raise" }, model.PaymentCollection.Select(p => p.Description));
            Assert.All(model.PaymentCollection, p => Assert.DoesNotContain(p, scenario.PaymentCollection));

            // Loading again replaces the copies.
            model.LoadDebts(scenario.DebtCollection);
            // Loading again gives three debts, not six, and the copy of Card is back at its full
            // 2000.
            Assert.Equal(3, model.DebtCollection.Count);
            Assert.Equal(2000m, model.DebtCollection[0].Principal);
        }

        [Fact]
        public void CreateFromItemsKeepsPositiveDebitsAndAddsPlaceholdersForTheEmptyMonthsBetween()
        {
            CategoryGroup group = new CategoryGroup { CategoryGroupId = 10, Description = "Living" };
            Category food = new Category { CategoryId = 1, CategoryGroupId = 10, CategoryGroupIdSource = group };
            Category rent = new Category { CategoryId = 2, CategoryGroupId = 10, CategoryGroupIdSource = group };
            Category fun = new Category { CategoryId = 3, CategoryGroupId = 10, CategoryGroupIdSource = group };
            // Kept are the five positive debits: food in January and April, rent in December and
            // January.
            Debit[] kept =
            {
                Make.Debit(1, food, new DateTime(2026, 4, 3), 50m),
                Make.Debit(2, food, new DateTime(2026, 1, 15), 100m),
                Make.Debit(3, food, new DateTime(2026, 4, 20), 30m),
                Make.Debit(4, rent, new DateTime(2025, 12, 20), 40m),
                Make.Debit(5, rent, new DateTime(2026, 1, 5), 60m),
            };
            DebitCollection debits = new DebitCollection();
            foreach (Debit debit in kept) debits.Add(debit);
            // Debits of zero or below are dropped, including the only one of category 3.
            debits.Add(Make.Debit(6, food, new DateTime(2026, 2, 10), 0m));
            debits.Add(Make.Debit(7, food, new DateTime(2026, 3, 1), -10m));
            debits.Add(Make.Debit(8, fun, new DateTime(2026, 3, 3), -5m));

            // Food has kept debits in January and April, so February and March get one placeholder
            // each, dated the 15th. The dropped debits in those months do not prevent this. Rent's
            // December and January are adjacent and get none, and fun, with no kept debit, gets
            // none.
            DebitCollection report = debits.CreateFromItems();

            Assert.Equal(kept.OrderBy(d => d.DebitId), report.Where(d => kept.Contains(d)).OrderBy(d => d.DebitId));
            List<Debit> placeholders = report.Where(d => !kept.Contains(d)).ToList();
            Assert.Equal(new[] { new DateTime(2026, 2, 15), new DateTime(2026, 3, 15) }, placeholders.Select(d => d.Date).OrderBy(d => d));
            // Each placeholder carries food's key and source objects and BudgetId 1 as on the
            // debits, with a zero amount and no ReportAmount.
            Assert.All(placeholders, d =>
            {
                Assert.Equal(1, d.CategoryId);
                Assert.Same(food, d.CategoryIdSource);
                Assert.Same(group, d.CategoryGroupIdSource);
                Assert.Equal(1, d.BudgetId);
                Assert.Equal(0m, d.Amount);
                Assert.Null(d.ReportAmount);
            });
        }

        [Fact]
        public void LoadSourcesPointsEachDebitAtTheBudgetsCategoryAndGroup()
        {
            Category food = Make.Category(1, 10, 100m);
            Category rent = Make.Category(2, 20, 900m);
            CategoryGroup living = Make.Group(10, food);
            CategoryGroup housing = Make.Group(20, rent);
            Budget budget = new Budget { Name = "Home" };
            budget.CategoryGroupCollection = new CategoryGroupCollection { living, housing };
            budget.CategoryCollection = new CategoryCollection { food, rent };
            Debit first = new Debit { DebitId = 1, CategoryId = 2, CategoryGroupId = 20, Amount = 1m };
            Debit second = new Debit { DebitId = 2, CategoryId = 1, CategoryGroupId = 10, Amount = 2m };
            Debit third = new Debit { DebitId = 3, CategoryId = 2, CategoryGroupId = 20, Amount = 3m };
            DebitCollection debits = new DebitCollection { first, second, third };

            // LoadSources returns the collection it was called on.
            Assert.Same(debits, debits.LoadSources(budget));

            // The debits come back reordered: the one for group 10, added second, now comes first.
            Assert.Equal(new[] { 10, 20, 20 }, debits.Select(d => d.CategoryGroupId));
            // Each debit points at the budget's own category and group objects, matched by key,
            // and CategoryName reads through to the category's description.
            Assert.Same(food, second.CategoryIdSource);
            Assert.Same(rent, first.CategoryIdSource);
            Assert.Same(rent, third.CategoryIdSource);
            Assert.Same(living, second.CategoryGroupIdSource);
            Assert.Same(housing, first.CategoryGroupIdSource);
            Assert.Same(housing, third.CategoryGroupIdSource);
            Assert.Equal("Category 2", third.CategoryName);
        }
    }

    public class CollectionTests
    {
        private static DebtCollection Debts()
        {
            // The third debt's description is set to null after Make built it, to test how sorting
            // and finding treat a missing value.
            Debt nameless = Make.Debt(3, "x", 20m, 500m);
            nameless.Description = null;
            return new DebtCollection { Make.Debt(1, "Card", 12m, 2000m), Make.Debt(2, "Loan", 5m, 9000m), nameless };
        }

        [Fact]
        public void SortingOrdersBothWaysInPlaceWithMissingValuesFirst()
        {
            DebtCollection debts = Debts();
            // SortByRate sorts in place, ascending by default, and returns the same collection.
            Assert.Same(debts, debts.SortByRate());
            Assert.Equal(new[] { 5m, 12m, 20m }, debts.Select(d => d.Rate));
            debts.SortByRate(ListSortDirection.Descending);
            Assert.Equal(new[] { 20m, 12m, 5m }, debts.Select(d => d.Rate));
            // A null description sorts ahead of any text.
            debts.SortByDescription();
            Assert.Equal(new[] { null, "Card", "Loan" }, debts.Select(d => d.Description));

            // Bound grids sort through IBindingList, and are told to show the new order.
            List<ListChangedType> changes = new List<ListChangedType>();
            debts.ListChanged += (sender, e) => changes.Add(e.ListChangedType);
            ((IBindingList)debts).ApplySort(TypeDescriptor.GetProperties(typeof(Debt))["Principal"], ListSortDirection.Descending);
            Assert.Equal(new[] { 9000m, 2000m, 500m }, debts.Select(d => d.Principal));
            Assert.Equal(ListChangedType.Reset, Assert.Single(changes));
        }

        [Fact]
        public void FindingMatchesTextIgnoringCaseAndSpacesAndReturnsTypedCollections()
        {
            DebtCollection debts = Debts();
            // FindByDebtId returns the item itself, or null when no key matches.
            Assert.Same(debts[1], debts.FindByDebtId(2));
            Assert.Null(debts.FindByDebtId(99));

            // Text matching trims and ignores case, so "  CARD " finds Card. Searching for null
            // finds the debt with no description.
            DebtCollection cards = debts.FindByDescription("  CARD ");
            Assert.Equal(new[] { 1 }, cards.Select(d => d.DebtId));
            Assert.Equal(new[] { 3 }, debts.FindByDescription(null).Select(d => d.DebtId));
            Assert.Equal(new[] { 2 }, debts.FindByRate(5m).Select(d => d.DebtId));
            // A search with no match returns an empty collection, not null.
            DebtCollection none = debts.FindByScenarioId(99);
            Assert.NotNull(none);
            Assert.Empty(none);
        }

        [Fact]
        public void PersistSendsChangesAndDeletesOnceAndLeavesTheCallersTransactionOpen()
        {
            // Unchanged and removed are loaded, changed is marked Changed directly, and discarded
            // is never accepted.
            FakeEntity unchanged = Make.Loaded(new FakeEntity(1));
            FakeEntity changed = Make.Loaded(new FakeEntity(2));
            changed.EntityState = EntityState.Changed;
            FakeEntity removed = Make.Loaded(new FakeEntity(3));
            FakeEntity discarded = new FakeEntity(4);
            EntityList<FakeEntity> list = new EntityList<FakeEntity> { unchanged, changed, removed, discarded };
            // Deleting an entity that was never accepted drops it at once, so only removed waits
            // in DeletedItems.
            list.DeleteItem(removed);
            list.DeleteItem(discarded);
            Assert.Equal(new[] { removed }, list.DeletedItems);

            FakeTransaction transaction = new FakeTransaction();
            // The first Persist saves changed and removed once each through PerformEndEdit and
            // empties DeletedItems. Its AcceptChanges leaves them Unchanged, so the second Persist
            // finds nothing to do.
            list.Persist(transaction, false);
            list.Persist(transaction, false);

            Assert.Empty(unchanged.Saves);
            Assert.Equal(new ITransactionManager[] { transaction }, changed.Saves);
            Assert.Equal(new ITransactionManager[] { transaction }, removed.Saves);
            Assert.Empty(discarded.Saves);
            Assert.Empty(list.DeletedItems);
            // Persist neither commits, rolls back nor disposes the transaction it is handed.
            Assert.Equal(0, transaction.Commits + transaction.Rollbacks + transaction.Disposals);
        }

        /// <summary>An entity whose save records the transaction and accepts the changes, as the providers do.</summary>
        private class FakeEntity : Entity, IEntityData
        {
            private readonly int id;
            public readonly List<ITransactionManager> Saves = new List<ITransactionManager>();

            public FakeEntity(int id) { this.id = id; }

            /// <summary>
            /// The entity is its own data and its own backup, so there is no separate copy to
            /// restore; the setters ignore their value.
            /// </summary>
            object IEntityData.Clone() { return this; }
            protected override IEntityData EntityData { get { return this; } set { } }
            protected override IEntityData BackupData { get { return this; } set { } }
            /// <summary>
            /// The key is fixed at construction; setting it does nothing.
            /// </summary>
            public override object PrimaryKey { get { return id; } set { } }
            public override string GetTableName() { return null; }
            public override string GetPrimaryKeyColumn() { return null; }
            public override IEntity Clone(bool cloneAsNew) { return null; }
            public override bool Validate(ITransactionManager transaction) { return true; }
            protected override void ReInitialize() { }

            /// <summary>
            /// Records the transaction it was called with, then accepts the changes so that a
            /// second Persist sees the entity as unchanged.
            /// </summary>
            protected override void PerformEndEdit(ITransactionManager transaction, bool deep)
            {
                Saves.Add(transaction);
                AcceptChanges();
            }
        }

        /// <summary>
        /// Counts each call; IsOpen turns false only after Dispose.
        /// </summary>
        private class FakeTransaction : ITransactionManager
        {
            public int Commits, Rollbacks, Disposals;
            public bool IsOpen { get { return Disposals == 0; } }
            public IDbTransaction Transaction { get { return null; } }
            public void BeginTransaction(IsolationLevel isolationLevel) { }
            public void Commit() { Commits++; }
            public void Rollback() { Rollbacks++; }
            public void Dispose() { Disposals++; }
        }
    }
}
