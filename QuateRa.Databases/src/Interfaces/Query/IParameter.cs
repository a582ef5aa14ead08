/*
 * A query parameter; WhereClause writes the query's ParameterPrefix before Name.
 */
using System.Data;

namespace QuateRa.Databases.Interfaces.Query
{
    public interface IParameter
    {
        string Name { get; }

        string Value { get; }

        DbType DbType { get; }

        bool DbTypeSpecified { get; }
    }
}
