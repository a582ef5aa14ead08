/*
 * Builds a SELECT statement from a column list or *, a table list, an optional DISTINCT, the
 * shared where clause and an order-by clause. Text is assembled with the base class's placeholder
 * tokens; when a database is given, the tokens are replaced with that database's parameter prefix
 * and field delimiters and the result is cached. Column, table and order lists are created on
 * first access, so reading them never returns null.
 */
using System.Collections.Generic;
using System.Text;

using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    public class SelectQuery : Query, ISelectQuery
    {
        string commandString = string.Empty;
        bool allColumns;
        bool distinct;
        IList<string> columns;
        IList<string> tables;
        IOrderByClause orderClause;

        public bool SelectAllColumns
        {
            get { return allColumns; }
            set { allColumns = value; }
        }

        public IList<string> Columns
        {
            get 
            {
                if (columns == null)
                {
                    columns = new List<string>();
                }

                return columns; 
            }
        }

        public IList<string> Tables
        {
            get
            {
                if (tables == null)
                {
                    tables = new List<string>();
                }

                return tables;
            }
        }

        public IOrderByClause OrderBy
        {
            get 
            { 
                if (orderClause == null)
                {
                    orderClause = new OrderByClause();
                }

                return orderClause; 
            }
        }

        public bool Distinct
        {
            get { return distinct; }
            set { distinct = value; }
        }

        /// <summary>
        /// Once text is cached for a database, later calls return it unchanged unless force is
        /// true, even after columns, tables, conditions or ordering change.
        /// </summary>
        public override string GetStringCommand(IDatabase database, bool force)
        {
            if (!string.IsNullOrEmpty(commandString) && !force)
            {
                return commandString;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            if (Distinct)
            {
                sb.Append(" DISTINCT ");
            }
            sb.Append(GetColumns());
            sb.Append(" FROM ");
            sb.Append(GetTables());
            // WHERE and ORDER BY are written only when the where clause has conditions and the
            // order clause has columns.
            if (Where.ConditionCount > 0)
            {
                sb.Append(" WHERE ");
                sb.Append(Where.Statement);
            }
            if (OrderBy.FieldCount > 0)
            {
                sb.Append(" ORDER BY ");
                sb.Append(OrderBy.Statement);
            }

            if (database != null)
            {
                // For a database whose delimiters are [ and ], the token-wrapped ^[^Users^]^
                // becomes [Users].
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

        protected virtual string GetColumns()
        {
            // SelectAllColumns takes precedence over Columns, and any listed columns are then
            // ignored.
            if (SelectAllColumns)
            {
                return "*";
            }
            
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Columns.Count; i++)
            {
                // Each dotted part is quoted on its own, so "Users.Name" becomes
                // ^[^Users^]^.^[^Name^]^; columns are joined by a comma with no space.
                sb.Append(DelimiterPrefix + Columns[i].Replace(".", DelimiterSuffix + "." + DelimiterPrefix) + DelimiterSuffix);
                if (i != Columns.Count - 1)
                {
                    sb.Append(",");
                }
            }

            return sb.ToString();
        }

        protected virtual string GetTables()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < Tables.Count; i++)
            {
                sb.Append(DelimiterPrefix);
                // Each dotted part is quoted separately, as for columns, so "schema.table" names a
                // table in a schema.
                sb.Append(Tables[i].Replace(".", DelimiterSuffix + "." + DelimiterPrefix));
                sb.Append(DelimiterSuffix);
                if (i != Tables.Count - 1)
                {
                    sb.Append(",");
                }
            }

            return sb.ToString();
        }
    }
}
