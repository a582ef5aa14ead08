/*
 * Maps a database type name to an IDatabase built on the given connection string. A null or empty
 * connection string is rejected before the type name is looked at.
 */
using System;

using QuateRa.Databases.Interfaces;

namespace QuateRa.Databases
{
    /// <summary>
    /// Returns the database that a database type name stands for.
    /// </summary>
    public static class DatabaseFactory
    {
        public const string PostgreSql = "PostgreSQL";

        public static IDatabase GetDatabase(string connectionString, string databaseType)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException(Properties.Resources.ExceptionNullOrEmptyString, "connectionString");
            }

            // The match is ordinal and case-sensitive, so "postgresql" or a null type falls
            // through to NotSupportedException.
            if (databaseType == PostgreSql)
            {
                return new PostgreSqlDatabase(connectionString);
            }

            throw new NotSupportedException(string.Format(Properties.Resources.ExceptionUnknownDatabaseType, databaseType));
        }
    }
}
