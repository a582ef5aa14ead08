/*
 * Describes one database engine to the rest of the library: the tokens that neutral query text is
 * rewritten with, factories for provider objects, and four families of execute methods. Each
 * family (ExecuteNonQuery, ExecuteDataReader, ExecuteDataSet, ExecuteScalar) has eight overloads.
 * They take an IQuery, a stored procedure name with positional values, raw command text or a built
 * command, each with or without a transaction.
 */
using System.Data;

using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Interfaces
{
    /// <summary>
    /// A database that builds its own connections, commands and parameters and runs queries,
    /// stored procedures and command text on them.
    /// </summary>
    public interface IDatabase
    {
        /// <summary>
        /// Text put before a stored procedure name when its call text is built; PostgreSqlDatabase
        /// uses "SELECT * FROM".
        /// </summary>
        string ExecuteCommand { get; }

        /// <summary>
        /// Replaces a query's neutral parameter token when the query is turned into text for this
        /// database, as DeleteQuery does.
        /// </summary>
        char ParameterPrefix { get; }

        /// <summary>
        /// Opening and closing quote characters for table and column names; DeleteQuery swaps them
        /// in for the query's delimiter tokens.
        /// </summary>
        char OpeningFieldDelimiter { get; }

        char ClosingFieldDelimiter { get; }

        /// <summary>
        /// SQL that reads the last generated key; PostgreSqlDatabase returns lastval().
        /// </summary>
        string IdentityStatement { get; }

        IDbConnection CreateConnection();

        IDbCommand CreateCommand();

        IDbCommand CreateCommand(string commandText);

        IDbCommand CreateCommand(IDbTransaction transaction, string commandText);

        IDbDataAdapter CreateAdapter();

        IDbDataParameter CreateParameter(string parameterName, object parameterValue, DbType parameterType);

        IDbDataParameter CreateParameter(string parameterName, object parameterValue);

        int ExecuteNonQuery(IQuery query);

        int ExecuteNonQuery(IDbTransaction transaction, IQuery query);

        /// <summary>
        /// The values are positional: PostgreSqlDatabase builds the call text from the procedure
        /// name and the count of values.
        /// </summary>
        int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues);

        int ExecuteNonQuery(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues);

        int ExecuteNonQuery(string commandText);

        int ExecuteNonQuery(IDbTransaction transaction, string commandText);

        /// <summary>
        /// With a built command the transaction comes second, unlike the other overloads, where it
        /// comes first.
        /// </summary>
        int ExecuteNonQuery(IDbCommand command, IDbTransaction transaction);

        int ExecuteNonQuery(IDbCommand command);

        IDataReader ExecuteDataReader(IQuery query);

        IDataReader ExecuteDataReader(IDbTransaction transaction, IQuery query);

        IDataReader ExecuteDataReader(string storedProcedureName, params object[] parameterValues);

        IDataReader ExecuteDataReader(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues);

        IDataReader ExecuteDataReader(string commandText);

        IDataReader ExecuteDataReader(IDbTransaction transaction, string commandText);

        IDataReader ExecuteDataReader(IDbCommand command, IDbTransaction transaction);

        IDataReader ExecuteDataReader(IDbCommand command);

        DataSet ExecuteDataSet(IQuery query);

        DataSet ExecuteDataSet(IDbTransaction transaction, IQuery query);

        DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues);

        DataSet ExecuteDataSet(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues);

        DataSet ExecuteDataSet(string commandText);

        DataSet ExecuteDataSet(IDbTransaction transaction, string commandText);

        DataSet ExecuteDataSet(IDbCommand command, IDbTransaction transaction);

        DataSet ExecuteDataSet(IDbCommand command);

        object ExecuteScalar(IQuery query);

        object ExecuteScalar(IDbTransaction transaction, IQuery query);

        object ExecuteScalar(string storedProcedureName, params object[] parameterValues);

        object ExecuteScalar(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues);

        object ExecuteScalar(string commandText);

        object ExecuteScalar(IDbTransaction transaction, string commandText);

        object ExecuteScalar(IDbCommand command, IDbTransaction transaction);

        object ExecuteScalar(IDbCommand command);
    }
}
