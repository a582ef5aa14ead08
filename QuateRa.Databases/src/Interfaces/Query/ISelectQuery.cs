/*
 * A SELECT over its listed tables, of chosen or all columns, optionally DISTINCT and ordered.
 */
using System.Collections.Generic;

namespace QuateRa.Databases.Interfaces.Query
{
    public interface ISelectQuery : IQuery
    {
        bool SelectAllColumns { get; set; }

        IList<string> Columns { get; }

        IList<string> Tables { get; }

        IOrderByClause OrderBy { get; }

        bool Distinct { get; set; }
    }
}
