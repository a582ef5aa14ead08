using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuateRa.Databases;
using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Query;
using Xunit;

namespace PrinoTia.ExpressBudget.Tests
{
    /// <summary>
    /// Drives the program's windows the way a user does: each window that opens while an action
    /// runs (forms, message boxes) is handed to the next answer, which reads it and closes it.
    /// </summary>
    internal static class Ui
    {
        public static void Answering(Action action, params Action<Form>[] answers)
        {
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            List<Form> answered = new List<Form>();
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form.Visible && seen.Add(form))
                        {
                            // A window nobody expected would wait for a user forever.
                            Assert.True(queue.Count > 0, "Unexpected window: " + form.Text);
                            answered.Add(form);
                            queue.Dequeue()(form);
                        }
                    }
                };
                timer.Start();
                action();
            }
            Assert.Empty(queue);

            // Closed dialogs are only hidden; left to the finalizer they break the test domain's unload.
            foreach (Form form in answered)
            {
                form.Dispose();
            }
        }

        /// <summary>
        /// Answers a message box after checking its text.
        /// </summary>
        public static Action<Form> Message(string text, DialogResult result)
        {
            return box =>
            {
                Assert.Equal(text, (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.DialogResult = result;
            };
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Removes all spending and the sample budget's changed group order, so each test starts
        /// from the stored sample budget; deleted with the query library because the trial limit
        /// refuses to save debits past it.
        /// </summary>
        public static void ResetSampleBudget()
        {
            IDatabase database = DatabaseFactory.GetDatabase(TestDatabase.ConnectionString, TestDatabase.DatabaseType);
            database.ExecuteNonQuery(new DeleteQuery { Table = "Debit" });
            database.ExecuteNonQuery(new DeleteQuery { Table = "Transfer" });
            string[] groups = { "Home", "Food", "Transportation" };
            for (int i = 0; i < groups.Length; i++)
            {
                UpdateQuery order = new UpdateQuery { Table = "CategoryGroup" };
                order.Updates.Add(new ColumnUpdate("CategoryGroup.SortOrder", i.ToString(), System.Data.DbType.Int32, false));
                order.Where.AddCondition("CategoryGroup.Description", QuateRa.Databases.Interfaces.Query.ComparisonOperator.Equal, groups[i]);
                database.ExecuteNonQuery(order);
            }
        }

        /// <summary>
        /// The main window, shown.
        /// </summary>
        public static BudgetForm ShowBudgetForm()
        {
            BudgetForm form = new BudgetForm();
            form.Show();
            Application.DoEvents();
            return form;
        }
    }
}
