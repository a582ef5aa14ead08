/*
 * One column of an UPDATE query, with its new value and that value's DbType.
 */
using System.Data;

namespace QuateRa.Databases.Interfaces.Query
{
    public interface IColumnUpdate
    {
        string Column { get; }

        string Value { get; }

        DbType DbType { get; }

        bool ColumnAssignment { get; }
    }
}
