/*
 * Holds one SET entry for an update query: the target column, its value, the value's DbType, and
 * whether the value is written into the SQL text as is rather than bound as a parameter.
 */
using System;
using System.Data;

using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Properties;

namespace QuateRa.Databases.Query
{
    public class ColumnUpdate : IColumnUpdate
    {
        private string column;
        private string value;
        private DbType type;

        private bool columnAssignment;

        public ColumnUpdate(string column, string value, DbType type, bool columnAssignment)
        {
            if (string.IsNullOrEmpty(column))
            {
                throw new ArgumentException(Resources.ExceptionNoColumnSpecified, "column");
            }

            // A null value becomes the literal NULL and is forced to be a column assignment, so it
            // is written into the text and never bound.
            if (value == null)
            {
                value = "NULL";
                columnAssignment = true;
            }

            this.column = column;
            this.value = value;
            this.type = type;
            this.columnAssignment = columnAssignment;
        }

        public string Column
        {
            get { return column; }
        }

        public string Value
        {
            get { return value; }
        }

        public DbType DbType
        {
            get { return type; }
        }

        public bool ColumnAssignment
        {
            get { return columnAssignment; }
        }
    }
}
