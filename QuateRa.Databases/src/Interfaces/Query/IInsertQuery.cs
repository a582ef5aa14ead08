/*
 * An INSERT query: the target table and its column-value pairs.
 */
using System.Collections.Generic;

namespace QuateRa.Databases.Interfaces.Query
{
    public interface IInsertQuery : IQuery
    {
        string Table { get; set; }

        IList<IColumnInsert> Inserts { get; }
    }
}
