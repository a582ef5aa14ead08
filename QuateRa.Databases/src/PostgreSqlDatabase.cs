/*
 * Fills in the Database base for PostgreSQL through Npgsql: double-quoted identifiers, @
 * parameters, lastval() for the last generated key, and Npgsql connection, command and adapter
 * objects. Stored procedures are called by selecting from the function's result.
 */
using System.Data;

using Npgsql;
using NpgsqlTypes;

using QuateRa.Databases.Base;

namespace QuateRa.Databases
{
    /// <summary>
    /// A PostgreSQL database reached through Npgsql. Text values are sent untyped, so the server
    /// converts them to the column's type as it does for a literal.
    /// </summary>
    public class PostgreSqlDatabase : Database
    {
        public PostgreSqlDatabase(string connectionString)
            : base(connectionString)
        {
        }

        public override string ExecuteCommand
        {
            get { return "SELECT * FROM"; }
        }

        public override char ParameterPrefix
        {
            get { return '@'; }
        }

        public override char OpeningFieldDelimiter
        {
            get { return '"'; }
        }

        public override char ClosingFieldDelimiter
        {
            get { return '"'; }
        }

        public override string IdentityStatement
        {
            // lastval() reads the value most recently returned by nextval in the current session.
            get { return "SELECT lastval()"; }
        }

        public override IDbConnection CreateConnection()
        {
            return new NpgsqlConnection(ConnectionString);
        }

        public override IDbCommand CreateCommand()
        {
            return new NpgsqlCommand();
        }

        public override IDbDataAdapter CreateAdapter()
        {
            return new NpgsqlDataAdapter();
        }

        public override IDbDataParameter CreateParameter(string parameterName, object parameterValue, DbType parameterType)
        {
            // A string value skips parameterType and goes through the two-argument overload, so
            // CreateParameter("id", "42", DbType.Int32) still comes back as NpgsqlDbType.Unknown.
            if (parameterValue is string)
            {
                return CreateParameter(parameterName, parameterValue);
            }

            NpgsqlParameter parameter = new NpgsqlParameter();
            PrepareParameter(parameter, parameterName, parameterValue, parameterType);
            return parameter;
        }

        public override IDbDataParameter CreateParameter(string parameterName, object parameterValue)
        {
            NpgsqlParameter parameter = new NpgsqlParameter();
            PrepareParameter(parameter, parameterName, parameterValue);
            if (parameterValue is string)
            {
                // Set after PrepareParameter, so this is the type the parameter keeps.
                parameter.NpgsqlDbType = NpgsqlDbType.Unknown;
            }
            return parameter;
        }

        /// <summary>
        /// PostgreSQL calls a function with its arguments in parentheses.
        /// </summary>
        protected override string GetStoredProcText(string storedProcedureName, int parameterCount)
        {
            // For "get_items" with 2 values this gives "SELECT * FROM get_items(" +
            // GetParameterList(2) + ")", a query over the function's result.
            return ExecuteCommand + " " + storedProcedureName + "(" + GetParameterList(parameterCount) + ")";
        }
    }
}
