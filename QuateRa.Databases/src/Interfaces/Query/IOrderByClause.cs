/*
 * The columns of an ORDER BY, with their count and clause text.
 */
using System.Collections.Generic;

namespace QuateRa.Databases.Interfaces.Query
{
    public interface IOrderByClause
    {
        IList<string> Columns { get; }

        int FieldCount { get; }

        string Statement { get; }

        void BuildClause();
    }
}
