/*
 * Drives the real main window against the sample budget kept in the shared test database, the way
 * a user would. xUnit creates a new instance for each test, so the constructor's reset runs before
 * every test. Each test then starts with no debits or transfers and the groups in Home, Food,
 * Transportation order. Rows turns the category panel into strings for comparison. Ui.Answering
 * hands each window that opens during an action to the next answer, in the order the windows
 * appear. A test that changes other stored data, such as the InActive flags, puts it back itself.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using PrinoTia.ExpressBudget.Controls;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Validator;
using Xunit;

namespace PrinoTia.ExpressBudget.Tests
{
    /// <summary>
    /// The program's start, its main window and its menu, on the sample budget.
    /// </summary>
    public class ProgramTests
    {
        public ProgramTests()
        {
            // Deletes every debit and transfer and restores the three groups' SortOrder 0, 1, 2.
            // It does not touch InActive flags, which is why the inactive test restores them in
            // its finally block.
            Ui.ResetSampleBudget();
        }

        /// <summary>
        /// Lists the panel's children in display order. A CategoryControl becomes its Description
        /// and any other control becomes its Text in brackets. So a group header reads "[Home]" and
        /// a category reads "Rent".
        /// </summary>
        internal static string[] Rows(BudgetForm form)
        {
            return Ui.Find<FlowLayoutPanel>(form, "categoryPanel").Controls.Cast<Control>()
                .Select(c => c is CategoryControl ? ((CategoryControl)c).DataSource.Description : "[" + c.Text + "]").ToArray();
        }

        [Fact]
        public void TheProgramStartsSkinnedWithTheSampleBudgetsRowsAndTotals()
        {
            string[] rows = null;
            string totals = null;
            // Program and its Main are not public, so both are reached by reflection; the invoke
            // below passes no arguments.
            MethodInfo main = typeof(BudgetForm).Assembly.GetType("PrinoTia.ExpressBudget.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

            // The answer receives the first window Main shows. It copies the rows and totals into
            // the locals, then closes the window so the action can finish.
            Ui.Answering(() => main.Invoke(null, null), form =>
            {
                rows = Rows((BudgetForm)form);
                totals = Ui.Find<Control>(form, "totalsLabel").Text;
                form.Close();
            });

            Assert.Equal("iMaginary", UserLookAndFeel.Default.SkinName);
            Assert.Equal(new[] { "[Home]", "Rent", "Utilities", "[Food]", "Dining Out", "Groceries", "[Transportation]", "Car Insurance", "Fuel" }, rows);
            // With nothing spent, Remaining equals Budgeted, so the format uses {0} twice:
            // Budgeted 2350.00, Spent 0.00, Remaining 2350.00, Available Income 650.00. N2 follows
            // the current culture, as the form's text does.
            Assert.Equal(String.Format("Budgeted: {0:N2}    Spent: {1:N2}    Remaining: {0:N2}    Available Income: {2:N2}", 2350m, 0m, 650m), totals);
        }

        [Fact]
        public void InactiveGroupsAndCategoriesAreNotShown()
        {
            // Edits go through BeginEdit and EndEdit so the flag is stored. The finally block
            // undoes them because the per-test reset leaves InActive alone.
            Category fuel = Category.GetByBudgetId(1).Single(c => c.Description == "Fuel");
            CategoryGroup home = CategoryGroup.GetByBudgetId(1).Single(g => g.Description == "Home");
            fuel.BeginEdit();
            fuel.InActive = true;
            fuel.EndEdit();
            home.BeginEdit();
            home.InActive = true;
            home.EndEdit();
            try
            {
                using (BudgetForm form = Ui.ShowBudgetForm())
                {
                    // Hiding the Home group removes its rows Rent and Utilities as well, and Fuel
                    // is dropped from Transportation, so nine rows become five.
                    Assert.Equal(new[] { "[Food]", "Dining Out", "Groceries", "[Transportation]", "Car Insurance" }, Rows(form));
                }
            }
            finally
            {
                fuel.BeginEdit();
                fuel.InActive = false;
                fuel.EndEdit();
                home.BeginEdit();
                home.InActive = false;
                home.EndEdit();
            }
        }

        [Fact]
        public void ChangingTheEntryDateToAnotherMonthLoadsThatMonth()
        {
            DateTime lastMonth = DateTime.Today.AddMonths(-1);
            Budget.Current = Budget.GetByPrimaryKey(1);
            // Records 50 spent on Groceries, dated one month before today, so it only counts if
            // that month is loaded.
            DataLayerTests.NewDebit(Category.GetByBudgetId(1).Single(c => c.Description == "Groceries"), lastMonth, 50m);
            using (BudgetForm form = Ui.ShowBudgetForm())
            {
                DateTimePicker entryDate = Ui.Find<DateTimePicker>(form, "entryDatePicker");
                // Moving the entry date into last month is what reloads the figures below.
                entryDate.Value = lastMonth;
                CategoryControl groceries = Ui.Find<FlowLayoutPanel>(form, "categoryPanel").Controls.OfType<CategoryControl>().Single(c => c.DataSource.Description == "Groceries");

                // Remaining is 400 only because the 50 debit from last month is counted; the
                // category's EntryDate is now that date without a time.
                Assert.Equal(400m, groceries.DataSource.Remaining);
                Assert.Equal(lastMonth.Date, groceries.EntryDate);
                Assert.Contains("Spent: 50.00", Ui.Find<Control>(form, "totalsLabel").Text);
            }
        }

        [Fact]
        public void SetOrderMovesAGroupAndTheWindowAndARestartFollow()
        {
            using (BudgetForm form = Ui.ShowBudgetForm())
            {
                // Items[0] is the menu item that opens the group order window; the answer drives
                // that window and closes it.
                Ui.Answering(() => form.MainMenuStrip.Items[0].PerformClick(), order =>
                {
                    ListBox groups = Ui.Find<ListBox>(order, "groupListBoxControl");
                    Button up = Ui.Find<Button>(order, "upButton");
                    // With no group selected, Up shows a message box, answered here before the
                    // real moves.
                    Ui.Answering(() =>
                    {
                        groups.SelectedIndex = -1;
                        up.PerformClick();
                    }, Ui.Message("Select a category group.", DialogResult.OK));
                    // Trace: index 0 (Home) cannot move up and stays at 0. Index 1 (Food) moves
                    // up, and the selection follows it to 0. Index 2 (Transportation) is already
                    // last, so Down leaves it there. The result is Food, Home, Transportation.
                    groups.SelectedIndex = 0;
                    up.PerformClick();
                    Assert.Equal(0, groups.SelectedIndex);
                    groups.SelectedIndex = 1;
                    up.PerformClick();
                    Assert.Equal(0, groups.SelectedIndex);
                    groups.SelectedIndex = 2;
                    Ui.Find<Button>(order, "downButton").PerformClick();
                    Ui.Find<Button>(order, "closeButton").PerformClick();
                });

                Assert.Equal("[Food]", Rows(form)[0]);
                // Home comes fourth because Food's header and its two categories come first.
                Assert.Equal("[Home]", Rows(form)[3]);
            }
            // A fresh form must show the same order, so the move was stored and not only
            // displayed.
            using (BudgetForm restarted = Ui.ShowBudgetForm())
            {
                Assert.Equal(new[] { "[Food]", "Dining Out", "Groceries", "[Home]", "Rent", "Utilities", "[Transportation]", "Car Insurance", "Fuel" }, Rows(restarted));
            }
        }

        [Fact]
        public void RegisterRefusesAnEmptyFormAndTheLicenceServiceRefusesAFilledOne()
        {
            using (BudgetForm form = Ui.ShowBudgetForm())
            {
                // Items[1] opens the registration window.
                Ui.Answering(() => form.MainMenuStrip.Items[1].PerformClick(), registration =>
                {
                    Button validate = Ui.Find<Button>(registration, "validateButton");
                    // The checks come in order: the email address is required first, then the CD
                    // key.
                    Ui.Answering(validate.PerformClick, Ui.Message("Your email address is required.", DialogResult.OK));
                    Ui.Find<TextBox>(registration, "emailTextEdit").Text = "user@example.com";
                    Ui.Answering(validate.PerformClick, Ui.Message("Your CD Key is required.", DialogResult.OK));
                    Ui.Find<TextBox>(registration, "key1TextEdit").Text = "AAAAA";
                    Ui.Find<TextBox>(registration, "key2TextEdit").Text = "BBBBB";
                    // Once both fields are filled, the check reaches the licence service, which
                    // refuses this pair.
                    Ui.Answering(validate.PerformClick, Ui.Message(String.Format("Your e-mail address and CD key could not be validated.{0}Please check them and try again.", Environment.NewLine), DialogResult.OK));
                    registration.Close();
                });
            }
            // After the refusal the program still counts as unregistered.
            Assert.False(ValidationManager.IsRegistered);
        }
    }
}
