/*
 * Drives the budget window's category rows through their own controls and checks both what they
 * show and what the data layer stores. xUnit builds a new instance for each test, so the
 * constructor reloads the sample budget and opens a fresh form, and Dispose closes it. Row, Enter,
 * Remaining and Stored are the shared steps: find a row by its category, type an amount and leave
 * the field, then read the row's remaining text or the debits stored for that category. Dialogs
 * raised along the way are answered through Ui.Answering.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PrinoTia.ExpressBudget.Controls;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using Xunit;

namespace PrinoTia.ExpressBudget.Tests
{
    /// <summary>
    /// Entering spending in the main window's category rows, on the sample budget.
    /// </summary>
    public class CategoryControlTests : IDisposable
    {
        private readonly BudgetForm form;

        /// <summary>
        /// Resetting before each test keeps debits and transfers from one test out of the next, so
        /// every Groceries row starts at 450.00 remaining.
        /// </summary>
        public CategoryControlTests()
        {
            Ui.ResetSampleBudget();
            form = Ui.ShowBudgetForm();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private CategoryControl Row(string category)
        {
            // Single throws unless exactly one row shows that description, so a missing or
            // duplicated category fails the test here.
            return Ui.Find<FlowLayoutPanel>(form, "categoryPanel").Controls.OfType<CategoryControl>().Single(c => c.DataSource.Description == category);
        }

        private static string Remaining(CategoryControl row)
        {
            return Ui.Find<TextBox>(row, "remainingTextEdit").Text;
        }

        /// <summary>
        /// Types the amount into the row's entry field and leaves it.
        /// </summary>
        private static void Enter(CategoryControl row, string amount)
        {
            TextBox edit = Ui.Find<TextBox>(row, "debitCalcEdit");
            edit.Focus();
            edit.Text = amount;
            // Moving focus to another control is what lets the entry field act on the typed
            // amount; DoEvents then runs the queued focus and validation messages before the
            // caller asserts.
            Ui.Find<Control>(row, "remainingTextEdit").Focus();
            Application.DoEvents();
        }

        private static DebitCollection Stored(string category)
        {
            // Reads from budget 1, the sample budget loaded by the constructor, so it sees what
            // was stored and not what the row shows.
            return Debit.GetByCategoryId(Category.GetByBudgetId(1).Single(c => c.Description == category).CategoryId);
        }

        [Fact]
        public void EnteringAnAmountStoresADebitOnTheEntryDateAndUpdatesTheTotals()
        {
            CategoryControl groceries = Row("Groceries");
            Enter(groceries, "25.50");

            Debit debit = Stored("Groceries").Single();
            Assert.Equal(25.50m, debit.Amount);
            Assert.Equal(DateTime.Today, debit.Date);
            // 450.00 before the entry, less 25.50, gives 424.50; the entry field is also expected
            // to be cleared once the debit is stored.
            Assert.Equal("424.50", Remaining(groceries));
            Assert.Contains("Spent: 25.50", Ui.Find<Control>(form, "totalsLabel").Text);
            Assert.Equal("", Ui.Find<TextBox>(groceries, "debitCalcEdit").Text);

            // An empty entry and a zero entry must both be ignored, leaving the single 25.50
            // debit.
            Enter(groceries, "");
            Enter(groceries, "0");
            Assert.Single(Stored("Groceries"));
        }
    
        [Fact]
        public void ACategoryWithDescriptionsAsksForOneAndStoresIt()
        {
            Ui.Answering(() => Enter(Row("Dining Out"), "20"), description =>
            {
                Ui.Find<TextBox>(description, "descriptionTextEdit").Text = "Birthday dinner";
                Ui.Find<Button>(description, "okButton").PerformClick();
            });

            Assert.Equal("Birthday dinner", Stored("Dining Out").Single().Description);
        }

        [Fact]
        public void HistoryListsTheMonthsDebitsByDateAndCollapses()
        {
            CategoryControl groceries = Row("Groceries");
            Control details = Ui.Find<Control>(groceries, "detailsLabel");
            // The first click is expected to collapse the row to its 24-pixel height and offer
            // Show History.
            Ui.Click(details);
            Assert.Equal("Show History", details.Text);
            Assert.Equal(24, groceries.Height);

            DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // The later date is entered first, so the history passing only in date order proves it
            // is sorted and not listed in entry order.
            groceries.EntryDate = first.AddDays(1);
            Enter(groceries, "10");
            groceries.EntryDate = first;
            Enter(groceries, "5.25");
            Ui.Click(details);

            Assert.Equal("Hide History", details.Text);
            DebitControl[] rows = Ui.Find<Control>(groceries, "debitScrollControl").Controls.OfType<DebitControl>().ToArray();
            Assert.Equal(new[] { first, first.AddDays(1) }, rows.Select(r => r.DataSource.Date));
            Assert.Equal(first.ToShortDateString(), Ui.Find<Label>(rows[0], "dateLabelControl").Text);
            Assert.Equal("5.25", Ui.Find<Label>(rows[0], "amountLabelControl").Text);
            Assert.True(groceries.Height > 24);

            Ui.Click(details);
            Assert.Equal("Show History", details.Text);
            Assert.Equal(24, groceries.Height);
        }

        [Fact]
        public void DeleteCheckedDeletesTheCheckedDebitsAfterConfirming()
        {
            CategoryControl groceries = Row("Groceries");
            Enter(groceries, "10");
            Enter(groceries, "20");
            Ui.Click(Ui.Find<Control>(groceries, "detailsLabel"));
            DebitControl[] rows = Ui.Find<Control>(groceries, "debitScrollControl").Controls.OfType<DebitControl>().ToArray();
            // Only the 10 debit is checked, so after deleting it 450 less 20 leaves 430.00 and one
            // history row.
            rows.Single(r => r.DataSource.Amount == 10m).Checked = true;

            Ui.Answering(Ui.Find<Button>(groceries, "deleteButton").PerformClick,
                Ui.Message("Are you sure you wish to delete the selected transactions?", DialogResult.Yes));

            Assert.Equal(new[] { 20m }, Stored("Groceries").Select(d => d.Amount));
            Assert.Equal("430.00", Remaining(groceries));
            Assert.Single(Ui.Find<Control>(groceries, "debitScrollControl").Controls);
        }

        [Fact]
        public void OverspendingOffersATransferWhichMovesFundsBetweenTheRows()
        {
            CategoryControl groceries = Row("Groceries");
            string overspent = "This transaction leaves the category overspent." + Environment.NewLine + "Would you like to transfer funds from another category?";
            // The transfer item starts disabled because Groceries is not overspent yet.
            Assert.False(TransferMenuItem(groceries).Enabled);

            Ui.Answering(() => Enter(groceries, "500"), Ui.Message(overspent, DialogResult.No));
            // 450 less 500 is -50.00; declining the transfer still keeps the debit, and the
            // overspent row now enables the transfer item.
            Assert.Equal("-50.00", Remaining(groceries));
            ToolStripItem transferItem = TransferMenuItem(groceries);
            Assert.True(transferItem.Enabled);

            Ui.Answering(transferItem.PerformClick, transfer =>
            {
                ListBox categories = Ui.Find<ListBox>(transfer, "categoryListBoxControl");
                Assert.DoesNotContain(groceries.DataSource, categories.Items.Cast<Category>());
                Button confirm = Ui.Find<Button>(transfer, "transferButton");
                // Confirming with no category and no amount must only show a warning and store
                // nothing.
                Ui.Answering(confirm.PerformClick, Ui.Message("Select a category and enter an amount to transfer.", DialogResult.OK));
                categories.SelectedItem = categories.Items.Cast<Category>().Single(c => c.Description == "Fuel");
                Ui.Find<TextBox>(transfer, "amountCalcEdit").Text = "60";
                confirm.PerformClick();
            });

            Transfer stored = Transfer.GetByDueToId(groceries.DataSource.CategoryId).Single();
            Assert.Equal(60m, stored.Amount);
            Assert.Equal(Row("Fuel").DataSource.CategoryId, stored.DueFromId);
            // The 60 transferred in lifts Groceries from -50.00 to 10.00, which is no longer
            // overspent, so the transfer item turns off again.
            Assert.Equal("10.00", Remaining(groceries));
            Assert.Equal("140.00", Remaining(Row("Fuel")));
            Assert.False(TransferMenuItem(groceries).Enabled);

            // Answering Yes opens the transfer dialog; closing it without a transfer still keeps
            // the 20 debit, giving two stored debits.
            Ui.Answering(() => Enter(groceries, "20"), Ui.Message(overspent, DialogResult.Yes), transfer => transfer.Close());
            Assert.Equal(2, Stored("Groceries").Count);
        }

        /// <summary>
        /// Opens the row's popup menu and returns its Transfer Funds item.
        /// </summary>
        private static ToolStripItem TransferMenuItem(CategoryControl row)
        {
            // Showing the menu runs its Opening handler, which rebuilds the items with the bar
            // items' current enabled states; before that the item may not exist or may be stale.
            ContextMenuStrip menu = row.ContextMenuStrip;
            menu.Show(row, 0, 0);
            // Looked up by name, since each menu item takes the Name of its bar item.
            ToolStripItem item = menu.Items["transferBarButtonItem"];
            menu.Close();
            return item;
        }

        [Fact]
        public void PastTheTrialLimitADebitIsRefusedAndRegistrationOffered()
        {
            Category rent = Row("Rent").DataSource;
            // These 21 debits go through the data layer straight into Rent, so that the next entry
            // on any row runs into the trial limit.
            for (int i = 0; i < 21; i++)
            {
                DataLayerTests.NewDebit(rent, DateTime.Today, 1m);
            }
            CategoryControl groceries = Row("Groceries");

            Ui.Answering(() => Enter(groceries, "5"),
                Ui.Message("Explorer trial limit reached... sorry.", DialogResult.OK),
                Ui.Message("Would you like register your copy of ExpressBudget now?", DialogResult.Yes),
                registration =>
                {
                    Assert.IsType<RegistrationForm>(registration);
                    registration.Close();
                });

            // The refused debit must leave nothing stored and the remaining amount unchanged at
            // 450.00.
            Assert.Empty(Stored("Groceries"));
            Assert.Equal("450.00", Remaining(groceries));
        }

        [Fact]
        public void ARestartShowsTheStoredDebitsTransfersAndTotals()
        {
            Enter(Row("Groceries"), "100");
            // Stored directly, without any dialog, to show that a restart reads transfers from
            // storage as well as debits.
            Transfer transfer = new Transfer { DueToId = Row("Groceries").DataSource.CategoryId, DueFromId = Row("Fuel").DataSource.CategoryId, Date = DateTime.Today, Amount = 30m };
            DataLayerTests.Stored(transfer);

            using (BudgetForm restarted = Ui.ShowBudgetForm())
            {
                CategoryControl groceries = Ui.Find<FlowLayoutPanel>(restarted, "categoryPanel").Controls.OfType<CategoryControl>().Single(c => c.DataSource.Description == "Groceries");
                // 450 less the 100 debit plus the 30 transferred in gives 380.00.
                Assert.Equal("380.00", Remaining(groceries));
                Assert.Contains("Spent: 100.00    Remaining: 2,250.00", Ui.Find<Control>(restarted, "totalsLabel").Text);
            }
        }
    }
}
