/*
 * Exercises the query library's insert, select, update and delete builders, its command text and
 * parameters, and a keyword check against PostgreSQL. Each test runs on a private table,
 * QueryTest. The constructor drops and recreates that table, so every test starts empty, and
 * Dispose drops it again. Insert builds an InsertQuery and returns the scalar the database gives
 * back, which the first test shows is the new serial key. Names completes any select with the Name
 * column, the table and an ordering, then reads the names back. Tests that need a transaction open
 * their own connection and hand the transaction to the same helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using QuateRa.Databases;
using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;
using Xunit;

namespace PrinoTia.ExpressBudget.Tests
{
    /// <summary>
    /// The query library against PostgreSQL, on a table of its own.
    /// </summary>
    public class QueryTests : IDisposable
    {
        /// <summary>
        /// Built from the same connection string and type that the program's data layer uses.
        /// </summary>
        private readonly IDatabase database = DatabaseFactory.GetDatabase(TestDatabase.ConnectionString, TestDatabase.DatabaseType);

        public QueryTests()
        {
            // IF EXISTS lets a table left behind by an aborted run be replaced instead of failing
            // here.
            database.ExecuteNonQuery("DROP TABLE IF EXISTS \"QueryTest\"");
            // Identifiers are quoted, so PostgreSQL keeps their case; the queries below must quote
            // them too. The serial Id makes each insert's key one more than the last one on the
            // fresh table.
            database.ExecuteNonQuery("CREATE TABLE \"QueryTest\" (\"Id\" serial PRIMARY KEY, \"Name\" varchar(50), \"Day\" timestamp, \"Amount\" numeric(18,2), \"Note\" text NULL)");
        }

        public void Dispose()
        {
            database.ExecuteNonQuery("DROP TABLE \"QueryTest\"");
        }

        /// <summary>
        /// Values are passed as strings made with the current culture, and Note is given null. A
        /// null transaction runs the insert on its own; otherwise it runs inside the transaction.
        /// </summary>
        private int Insert(IDbTransaction transaction, string name, DateTime day, decimal amount)
        {
            InsertQuery insert = new InsertQuery { Table = "QueryTest" };
            insert.Inserts.Add(new ColumnInsert("QueryTest.Name", name));
            insert.Inserts.Add(new ColumnInsert("QueryTest.Day", Convert.ToString(day)));
            insert.Inserts.Add(new ColumnInsert("QueryTest.Amount", Convert.ToString(amount)));
            insert.Inserts.Add(new ColumnInsert("QueryTest.Note", null));
            return Convert.ToInt32(transaction == null ? database.ExecuteScalar(insert) : database.ExecuteScalar(transaction, insert));
        }

        /// <summary>
        /// Appends to the caller's select, so any Where the caller added first still applies. Names
        /// come back sorted.
        /// </summary>
        private List<string> Names(ISelectQuery select)
        {
            select.Columns.Add("QueryTest.Name");
            select.Tables.Add("QueryTest");
            // The column is passed already quoted so the ordering matches the case-sensitive
            // "Name" column.
            select.OrderBy.Columns.Add("\"Name\"");
            List<string> names = new List<string>();
            using (IDataReader reader = database.ExecuteDataReader(select))
            {
                while (reader.Read())
                {
                    names.Add((string)reader["Name"]);
                }
            }
            return names;
        }

        private List<string> AllNames()
        {
            return Names(new SelectQuery());
        }

        [Fact]
        public void InsertReturnsTheNewKeyAndWritesNullForEmptyValues()
        {
            int first = Insert(null, "a", new DateTime(2026, 12, 1), 1.5m);
            int second = Insert(null, "b", new DateTime(2026, 12, 2), 2.25m);

            // On a freshly created table, the serial keys of consecutive inserts differ by one.
            Assert.Equal(first + 1, second);
            using (IDataReader reader = database.ExecuteDataReader("SELECT \"Amount\", \"Day\", \"Note\" FROM \"QueryTest\" WHERE \"Id\" = " + second))
            {
                Assert.True(reader.Read());
                Assert.Equal(2.25m, reader["Amount"]);
                Assert.Equal(new DateTime(2026, 12, 2), reader["Day"]);
                // The null given for Note is stored as a database NULL.
                Assert.Equal(DBNull.Value, reader["Note"]);
            }
        }

        [Fact]
        public void SelectWithARangeOnOneColumnAndANestedOrClauseReturnsTheMatchingRows()
        {
            // Trace: the date range [1 Dec, 1 Jan) keeps first, last and other. The nested Amount
            // test (5 or 7) then drops other (9). Before and after are 5 but fall outside the
            // range. Sorted by name, the result is first, last.
            Insert(null, "before", new DateTime(2026, 11, 30), 5m);
            Insert(null, "first", new DateTime(2026, 12, 1), 5m);
            Insert(null, "last", new DateTime(2026, 12, 31), 7m);
            Insert(null, "other", new DateTime(2026, 12, 15), 9m);
            Insert(null, "after", new DateTime(2027, 1, 1), 5m);

            SelectQuery select = new SelectQuery();
            DateTime month = new DateTime(2026, 12, 1);
            // Dates travel as short-date strings in the current culture and are compared by the
            // database.
            select.Where.AddCondition(LogicOperator.And, "QueryTest.Day", ComparisonOperator.GreaterThanOrEquals, month.ToShortDateString());
            select.Where.AddCondition(LogicOperator.And, "QueryTest.Day", ComparisonOperator.LessThan, month.AddMonths(1).ToShortDateString());
            // Created with the select so its placeholders continue the outer clause's numbering,
            // as the next test shows.
            WhereClause amounts = new WhereClause(select);
            amounts.AddCondition("QueryTest.Amount", ComparisonOperator.Equal, "5");
            amounts.AddCondition(LogicOperator.Or, "QueryTest.Amount", ComparisonOperator.Equal, "7");
            select.Where.AddClause(LogicOperator.And, amounts);

            Assert.Equal(new[] { "first", "last" }, Names(select));
        }

        [Fact]
        public void WhereClauseNamesEachPlaceholderOnceAndDropsTheFirstLogicOperator()
        {
            SelectQuery select = new SelectQuery();
            select.Tables.Add("T");
            select.SelectAllColumns = true;
            // The first condition's Or is dropped from the text because no condition precedes it.
            select.Where.AddCondition(LogicOperator.Or, "T.Day", ComparisonOperator.GreaterThanOrEquals, "1");
            select.Where.AddCondition(LogicOperator.And, "T.Day", ComparisonOperator.LessThan, "2");
            WhereClause nested = new WhereClause(select);
            nested.AddCondition("T.Day", ComparisonOperator.Equal, "3");
            nested.AddCondition(LogicOperator.Or, "T.Id", ComparisonOperator.Equal, "4");
            select.Where.AddClause(LogicOperator.And, nested);

            // Each placeholder is the table and column with a running index across the whole
            // where, nested clause included. For example, the third condition on T.Day becomes
            // @TDay2, and the nested clause is wrapped in parentheses.
            Assert.Equal("SELECT * FROM \"T\" WHERE \"T\".\"Day\" >= @TDay0 AND \"T\".\"Day\" < @TDay1 AND (\"T\".\"Day\" = @TDay2 OR \"T\".\"Id\" = @TId3)", select.GetStringCommand(database));
            IDbCommand command = select.GetDbCommand(database);
            Assert.Equal(new[] { "@TDay0", "@TDay1", "@TDay2", "@TId3" }, command.Parameters.Cast<IDataParameter>().Select(p => p.ParameterName));
            // Parameter values stay the strings the conditions were given.
            Assert.Equal(new[] { "1", "2", "3", "4" }, command.Parameters.Cast<IDataParameter>().Select(p => p.Value));
        }

        [Fact]
        public void BuiltTextIsCachedUntilForced()
        {
            DeleteQuery delete = new DeleteQuery { Table = "QueryTest" };
            // The first call builds the text and keeps it.
            Assert.Equal("DELETE FROM \"QueryTest\"", delete.GetStringCommand(database));

            delete.Where.AddCondition("QueryTest.Id", ComparisonOperator.Equal, "1");
            // Adding a condition leaves the kept text stale; only passing true rebuilds it with
            // the Where.
            Assert.Equal("DELETE FROM \"QueryTest\"", delete.GetStringCommand(database));
            Assert.Equal("DELETE FROM \"QueryTest\" WHERE \"QueryTest\".\"Id\" = @QueryTestId0", delete.GetStringCommand(database, true));
        }

        [Fact]
        public void TextFirstBuiltWithoutADatabaseAndASchemaQualifiedTableStillRun()
        {
            InsertQuery insert = new InsertQuery { Table = "QueryTest" };
            insert.Inserts.Add(new ColumnInsert("QueryTest.Name", "a"));
            // Text built without a database keeps the ^?^ marker, yet executing the same query
            // through the database still succeeds.
            Assert.Contains("^?^", insert.GetStringCommand());
            Assert.True(Convert.ToInt32(database.ExecuteScalar(insert)) > 0);

            SelectQuery select = new SelectQuery { SelectAllColumns = true };
            // A schema-qualified table name stays in the text and still finds the table, which
            // holds only the row inserted above.
            select.Tables.Add("public.QueryTest");
            Assert.Contains("public", select.GetStringCommand());
            Assert.Single(database.ExecuteDataSet(select).Tables[0].Rows);
        }

        [Fact]
        public void UpdateChangesOnlyItsColumnsOnTheMatchingRow()
        {
            int id = Insert(null, "a", new DateTime(2026, 12, 1), 1m);
            Insert(null, "b", new DateTime(2026, 12, 1), 1m);

            UpdateQuery update = new UpdateQuery { Table = "QueryTest" };
            update.Updates.Add(new ColumnUpdate("QueryTest.Amount", "12.50", DbType.Decimal, false));
            update.Updates.Add(new ColumnUpdate("QueryTest.Note", null, DbType.String, false));
            update.Where.AddCondition("QueryTest.Id", ComparisonOperator.Equal, Convert.ToString(id));

            // The Where on the key limits the update to one row. Amount becomes 12.50 and Note
            // null, while Name stays "a" and the second row keeps 1.
            Assert.Equal(1, database.ExecuteNonQuery(update));
            using (IDataReader reader = database.ExecuteDataReader("SELECT \"Name\", \"Amount\" FROM \"QueryTest\" ORDER BY \"Id\""))
            {
                reader.Read();
                Assert.Equal("a", reader["Name"]);
                Assert.Equal(12.50m, reader["Amount"]);
                reader.Read();
                Assert.Equal(1m, reader["Amount"]);
            }

            // The text "NULL" is a value like any other.
            update = new UpdateQuery { Table = "QueryTest" };
            update.Updates.Add(new ColumnUpdate("QueryTest.Name", "NULL", DbType.String, false));
            update.Where.AddCondition("QueryTest.Id", ComparisonOperator.Equal, Convert.ToString(id));
            Assert.Equal(1, database.ExecuteNonQuery(update));
            Assert.Equal("NULL", database.ExecuteScalar("SELECT \"Name\" FROM \"QueryTest\" WHERE \"Id\" = " + id));
        }

        [Fact]
        public void DeleteWithAWhereDeletesItsRowsAndWithoutOneDeletesAll()
        {
            int id = Insert(null, "a", new DateTime(2026, 12, 1), 1m);
            Insert(null, "b", new DateTime(2026, 12, 1), 1m);
            Insert(null, "c", new DateTime(2026, 12, 1), 1m);

            DeleteQuery delete = new DeleteQuery { Table = "QueryTest" };
            delete.Where.AddCondition("QueryTest.Id", ComparisonOperator.Equal, Convert.ToString(id));
            // Deleting by key removes only "a", leaving "b" and "c".
            Assert.Equal(1, database.ExecuteNonQuery(delete));
            Assert.Equal(new[] { "b", "c" }, AllNames());

            // Without a Where, every remaining row goes, and the affected count is 2.
            Assert.Equal(2, database.ExecuteNonQuery(new DeleteQuery { Table = "QueryTest" }));
            Assert.Empty(AllNames());
        }

        [Fact]
        public void WorkInARolledBackTransactionLeavesNothingBehind()
        {
            // Committed before the transaction starts, so the rollback must leave it as it is.
            Insert(null, "kept", new DateTime(2026, 12, 1), 1m);
            IDbConnection connection = database.CreateConnection();
            connection.Open();
            IDbTransaction transaction = connection.BeginTransaction();

            int id = Insert(transaction, "new", new DateTime(2026, 12, 1), 1m);
            UpdateQuery update = new UpdateQuery { Table = "QueryTest" };
            update.Updates.Add(new ColumnUpdate("QueryTest.Name", "changed", DbType.String, false));
            // This update has no Where, so inside the transaction it renames every row, the kept
            // one included.
            database.ExecuteNonQuery(transaction, update);
            SelectQuery select = new SelectQuery { SelectAllColumns = true };
            select.Tables.Add("QueryTest");
            select.Where.AddCondition("QueryTest.Id", ComparisonOperator.Equal, Convert.ToString(id));
            // Work done in the transaction is visible to queries run in that same transaction.
            Assert.Equal(1, database.ExecuteDataSet(transaction, select).Tables[0].Rows.Count);
            database.ExecuteNonQuery(transaction, new DeleteQuery { Table = "QueryTest" });

            // Rolling back undoes the insert, the rename and the delete, so only "kept" remains,
            // under its original name.
            transaction.Rollback();
            connection.Close();
            Assert.Equal(new[] { "kept" }, AllNames());
        }

        [Fact]
        public void InjectionAttemptFlagsKeywordsAndCharactersAndPassesPlainText()
        {
            // Flagged inputs include a statement separator, a comment dash, an equals sign and an
            // apostrophe. A keyword is flagged even inside a longer word and in either case, as
            // "selection" and "Selection" show. Ordinary text and null are not flagged.
            Assert.True(Utility.InjectionAttempt("1; drop table x"));
            Assert.True(Utility.InjectionAttempt("a -- b"));
            Assert.True(Utility.InjectionAttempt("x=1"));
            Assert.True(Utility.InjectionAttempt("selection"));
            Assert.True(Utility.InjectionAttempt("Selection"));
            Assert.True(Utility.InjectionAttempt("Joe's"));
            Assert.False(Utility.InjectionAttempt("Groceries and fuel"));
            Assert.False(Utility.InjectionAttempt(null));
        }

        [Fact]
        public void FactoryRefusesAMissingConnectionStringAndAnUnknownType()
        {
            // A null connection string is refused with ArgumentException. An unsupported database
            // type throws NotSupportedException whose message names the type.
            Assert.Throws<ArgumentException>(() => DatabaseFactory.GetDatabase(null, TestDatabase.DatabaseType));
            NotSupportedException unknown = Assert.Throws<NotSupportedException>(() => DatabaseFactory.GetDatabase("Server=127.0.0.1", "Oracle"));
            Assert.Contains("Oracle", unknown.Message);
        }
    }
}
