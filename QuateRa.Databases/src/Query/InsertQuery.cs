/*
 * Builds an INSERT statement for one table from column and value pairs, first as text holding the
 * base class's placeholder tokens and then, given a database, with that database's prefix and
 * delimiters swapped in. GetDbCommand takes that text from the base class, which also adds any
 * where parameters, then adds one parameter for each non-empty value, named like its placeholder
 * in the text.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;

using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    public class InsertQuery : Query, IInsertQuery
    {
        string table;
        IList<IColumnInsert> inserts;
        string commandString;

        public string Table
        {
            get { return table; }
            set { table = value; }
        }

        public IList<IColumnInsert> Inserts
        {
            get 
            {
                if (inserts == null)
                {
                    inserts = new List<IColumnInsert>();
                }

                return inserts; 
            }
        }

        /// <summary>
        /// Text built for a database is cached, and later calls return it unchanged unless force is
        /// true, even if the table, inserts or database change.
        /// </summary>
        public override string GetStringCommand(IDatabase database, bool force)
        {
            if (!string.IsNullOrEmpty(commandString) && !force)
            {
                return commandString;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO ");
            sb.Append(DelimiterPrefix);
            // Each dotted part of the table name is quoted on its own, so "dbo.Users" becomes two
            // delimited names joined by a dot.
            sb.Append(Table.Replace(".", DelimiterSuffix + "." + DelimiterPrefix));
            sb.Append(DelimiterSuffix);
            sb.Append(" ");
            sb.Append(GetColumnInserts());

            if (database != null)
            {
                commandString = sb.ToString().Replace(ParameterPrefix, database.ParameterPrefix.ToString()).Replace(DelimiterPrefix, database.OpeningFieldDelimiter.ToString()).Replace(DelimiterSuffix, database.ClosingFieldDelimiter.ToString());
            }
            else
            {
                // Text with placeholder tokens is not cached, so a later call with a database
                // builds text that the database can run.
                return sb.ToString();
            }

            return commandString;
        }

        public override IDbCommand GetDbCommand(IDatabase database, bool force)
        {
            IDbCommand command = base.GetDbCommand(database, force);
            foreach (IColumnInsert column in Inserts)
            {
                // Empty values get no parameter because GetColumnInserts writes NULL for them; the
                // name drops dots to match the placeholder in the text.
                if (!string.IsNullOrEmpty(column.Value))
                {
                    command.Parameters.Add(database.CreateParameter(column.Column.Replace(".", ""), column.Value));
                }
            }

            return command;
        }

        /// <summary>
        /// Example: inserts ("dbo.Users.Name", "Bob") and ("Age", "") give (^[^Name^]^, ^[^Age^]^)
        /// VALUES (^?^dboUsersName, NULL); the column list keeps only the part after the last dot,
        /// while the parameter name keeps every part with the dots removed.
        /// </summary>
        private string GetColumnInserts()
        {
            StringBuilder colLeft = new StringBuilder();
            StringBuilder colRight = new StringBuilder();

            int i;
            for (i = 0; i < Inserts.Count; i++)
            {
                colLeft.Append(DelimiterPrefix + Inserts[i].Column.Substring(Inserts[i].Column.LastIndexOf('.') + 1) + DelimiterSuffix);
                if (string.IsNullOrEmpty(Inserts[i].Value))
                {
                    colRight.Append("NULL");
                }
                else
                {
                    colRight.Append(ParameterPrefix);
                    colRight.Append(Inserts[i].Column.Replace(".", ""));
                }

                if (i < Inserts.Count - 1)
                {
                    colLeft.Append(", ");
                    colRight.Append(", ");
                }
            }

            return "(" + colLeft.ToString() + ") VALUES (" + colRight.ToString() + ")";
        }
    }
}
