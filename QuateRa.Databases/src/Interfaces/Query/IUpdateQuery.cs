/*
 * An UPDATE query: one table and the columns it sets.
 */
using System.Collections.Generic;

namespace QuateRa.Databases.Interfaces.Query
{
    public interface IUpdateQuery : IQuery
    {
        string Table { get; set; }

        IList<IColumnUpdate> Updates { get; }
    }
}
