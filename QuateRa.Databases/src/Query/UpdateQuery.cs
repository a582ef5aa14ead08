using System.Collections.Generic;
using System.Text;
using System.Data;

using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    public class UpdateQuery : Query, IUpdateQuery
    {
        string table;
        IList<IColumnUpdate> updates;
        string commandString;

        public string Table
        {
            get { return table; }
            set { table = value; }
        }

        public IList<IColumnUpdate> Updates
        {
            get 
            { 
                if (updates == null)
                {
                    updates = new List<IColumnUpdate>();
                }
                    
                return updates; 
            }
        }

        /// <summary>
        /// The text built for a database is cached; later calls return it unchanged unless force is
        /// true, even if columns, conditions or the database change.
        /// </summary>
        public override string GetStringCommand(IDatabase database, bool force)
        {
            if (!string.IsNullOrEmpty(commandString) && !force)
            {
                return commandString;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("UPDATE ");
            sb.Append(DelimiterPrefix);
            // A dotted name is quoted per part, so "db.users" becomes the quoted "db" joined by a
            // dot to the quoted "users".
            sb.Append(Table.Replace(".", DelimiterSuffix + "." + DelimiterPrefix));
            sb.Append(DelimiterSuffix);
            sb.Append(" SET ");
            sb.Append(GetColumnUpdates());
            if (Where.ConditionCount > 0)
            {
                sb.Append(" WHERE ");
                sb.Append(Where.Statement);
            }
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
            // Parameters are delayed so the SET values are added before the WHERE values.
            IDbCommand command = base.GetDbCommand(database, force, true);
            foreach (IColumnUpdate column in Updates)
            {
                // Column assignments, null values among them, are written straight into the text,
                // so they get no parameter; any other value, the text "NULL" too, is a parameter.
                if (!column.ColumnAssignment)
                {
                    // The parameter name drops dots to match the placeholder written by
                    // GetColumnUpdates, so "t.name" becomes "tname".
                    command.Parameters.Add(database.CreateParameter(column.Column.Replace(".", ""), column.Value, column.DbType));
                }
            }

            AddWhereParameters(database, command);

            return command;
        }

        private string GetColumnUpdates()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" ");

            for (int i = 0; i < Updates.Count; i++)
            {
                // Only the part after the last dot is written, as in InsertQuery, because a SET
                // target may not be qualified with its table.
                sb.Append(DelimiterPrefix + Updates[i].Column.Substring(Updates[i].Column.LastIndexOf('.') + 1) + DelimiterSuffix);
                sb.Append(" = ");
                // For an assignment the value is copied into the SQL as written, with no escaping.
                if (Updates[i].ColumnAssignment)
                {
                    sb.Append(Updates[i].Value);
                }
                else
                {
                    sb.Append(ParameterPrefix);
                    sb.Append(Updates[i].Column.Replace(".", ""));
                }

                if (i < Updates.Count - 1)
                {
                    sb.Append(", ");
                }
            }

            return sb.ToString();
        }
    }
}
