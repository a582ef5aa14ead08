using System;
using System.Data;

using QuateRa.Databases.Interfaces;

namespace QuateRa.Databases
{
    /// <summary>
    /// Keeps one connection and at most one transaction for a database, for running several
    /// commands as one unit.
    /// </summary>
    public class TransactionManager : IDisposable
    {
        IDatabase database;
        IDbTransaction transaction;
        IDbConnection connection;
        bool disposed;
        bool transactionOpen;

        #region Constructors
        /// <summary>
        ///     Creates a new instance of the TransactionManager class.
        /// </summary>
        internal TransactionManager()
        {
        }

        /// <summary>
        ///     Creates a new instance of the TransactionManager class based on the specified connection string
        ///     and database type.
        /// </summary>
        /// <param name="connectionString">The connection string to connect to.</param>
        /// <param name="databaseType">The type of database.</param>
        internal TransactionManager(string connectionString, string databaseType)
        {
            database = DatabaseFactory.GetDatabase(connectionString, databaseType);
            // The connection is created here and opened only by BeginTransaction.
            connection = database.CreateConnection();
        }

        #endregion

        /// <summary>
        ///     Gets the current database instance.
        /// </summary>
        public IDatabase Database
        {
            get { return database; }
        }

        /// <summary>
        ///     Gets the current transaction.
        /// </summary>
        public IDbTransaction Transaction
        {
            get { return transaction; }
        }

        /// <summary>
        ///     Gets whether the current transaction is open
        /// </summary>
        public bool IsOpen
        {
            get { return transactionOpen; }
        }

        /// <summary>
        ///     Opens a new database connection and begins a transaction with the specified iso level.
        /// </summary>
        /// <param name="isolationLevel">The isolation level for this transaction.</param>
        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            if (transactionOpen)
            {
                throw new InvalidOperationException("Transaction already open.");
            }

            try
            {
                // A second begin after Commit reopens the same connection; after Rollback the
                // connection has been disposed, so the manager cannot be reused.
                connection.Open();
                transaction = connection.BeginTransaction(isolationLevel);
                transactionOpen = true;
            }
            catch
            {
                if (connection != null && connection.State != ConnectionState.Closed)
                {
                    connection.Close();
                }

                if (transaction != null)
                {
                    transaction.Dispose();
                }

                throw;
            }
        }

        /// <summary>
        ///     Commits the current transaction.
        /// </summary>
        public void Commit()
        {
            if (!transactionOpen)
            {
                throw new InvalidOperationException("Transaction needs to begin first.");
            }
            // Commit must come before the connection is closed, since closing an open transaction
            // rolls it back.
            transaction.Commit();
            connection.Close();
            transaction.Dispose();
            transactionOpen = false;
        }

        /// <summary>
        ///     Rolls the current transaction back.
        /// </summary>
        public void Rollback()
        {
            // Need to check this, because with try-finally blocks, closing connections due
            // to exceptions can be unwanted
            if (!transactionOpen)
            {
                return;
            }

            transaction.Rollback();
            connection.Close();
            connection.Dispose();
            transactionOpen = false;
        }

        /// <summary>
        ///     Disposes off this transaction
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                // Commit or Rollback may already have disposed these; a second Dispose on ADO.NET
                // objects does nothing.
                if (transaction != null)
                {
                    transaction.Dispose();
                }

                if (connection != null)
                {
                    connection.Dispose();
                }

                transactionOpen = false;
            }
        }
    }
}
