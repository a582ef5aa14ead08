using System.Data;

namespace QuateRa.Databases.Interfaces.Query
{
    /// <summary>
    /// A query builder whose text holds neutral tokens until a database is given.
    /// </summary>
    public interface IQuery
    {
        IWhereClause Where { get; }

        string ParameterPrefix { get; }

        string DelimiterPrefix { get; }

        string DelimiterSuffix { get; }

        string GetStringCommand();

        string GetStringCommand(bool force);

        string GetStringCommand(IDatabase database);

        string GetStringCommand(IDatabase database, bool force);

        IDbCommand GetDbCommand(IDatabase database);

        IDbCommand GetDbCommand(IDatabase database, bool force);

        IDbCommand GetDbCommand(IDatabase database, bool force, bool delayParameters);
    }
}
