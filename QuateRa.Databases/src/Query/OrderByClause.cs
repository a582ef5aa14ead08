/*
 * Collects ORDER BY column names and joins them with commas into the clause text, which
 * SelectQuery appends when at least one column is present.
 */
using System.Collections.Generic;

using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    public class OrderByClause : IOrderByClause
    {
        string statement = string.Empty;
        IList<string> columns;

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

        public int FieldCount
        {
            get { return Columns.Count; }

        }

        /// <summary>
        /// The text is built on first read and kept, so columns added later appear only after
        /// BuildClause is called again.
        /// </summary>
        public string Statement
        {
            get
            {
                if (string.IsNullOrEmpty(statement))
                {
                    BuildClause();
                }
                return statement; 
            }
        }

        public void BuildClause()
        {
            // The leading space stays in the result, so columns A and B give " A, B"; names are
            // written as given, without delimiters.
            statement = " ";
            for (int i = 0; i < Columns.Count; i++)
            {
                statement += Columns[i];
                if (i < Columns.Count - 1)
                {
                    statement += ", ";
                }
            }
        }
    }
}
