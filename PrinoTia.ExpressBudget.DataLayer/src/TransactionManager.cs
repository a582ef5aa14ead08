using System;
using PrinoTia.ExpressBudget.Model.Providers;
using System.Data;
using QuateRa.Databases;
using DbInterfaces = QuateRa.Databases.Interfaces;

namespace PrinoTia.ExpressBudget.DataLayer
{
    /// <summary>
    /// Manages the transaction for a Datasource.
    /// </summary>
    public class TransactionManager : ITransactionManager, IDisposable
    {
        #region Members
        
        private bool disposed;
        private bool transactionOpen;
        private DbInterfaces.IDatabase database;
        private IDbTransaction transaction;
        private IDbConnection connection;
        
        #endregion

        /// <summary>
        /// Constructor should not be used directly
        /// use the Data Access Layer class to create this object.
        /// </summary>
        internal TransactionManager()
        {
        }

        ///<summary>
        /// Constructor should not be used directly, use the Data Access Layer class to create this object.
        ///</summary>
        /// <param name="connectionString">The connection string for the database.</param>
        /// <param name="databaseType">The type of data source is being used.</param>
        internal TransactionManager(string connectionString, string databaseType)
        {
            this.database = DatabaseFactory.GetDatabase(connectionString, databaseType);
            this.connection = this.database.CreateConnection();
        }

        /// <summary>
        /// Gets the database.
        /// </summary>
        /// <value>IDatabase.</value>
        public DbInterfaces.IDatabase Database
        {
            get { return this.database;}
        }

        /// <summary>
        /// Gets the <see cref="IDbTransaction"/> object.
        /// </summary>
        /// <value>IDbTransaction.</value>
        public IDbTransaction Transaction
        {
            get { return this.transaction; }
        }
        
        /// <summary>
        /// Gets the value if the transaction is open to the datasource.
        /// </summary>
        /// <value><b>True</b> if the transaction is open, <b>False</b> otherwise.</value>
        public bool IsOpen
        {
            get { return this.transactionOpen;}
        }
        
        ///<summary>
        /// Begins a Transaction against the datasource.
        ///</summary>
        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            // A second BeginTransaction call on the same manager is refused rather than opening
            // another connection.
            if(this.transactionOpen)
            {
                throw new System.InvalidOperationException("Transaction already open.");
            }

            try
            {
                this.connection.Open();
                this.transaction = this.connection.BeginTransaction(isolationLevel);
                this.transactionOpen = true;
            }
            catch
            {
                // If opening or beginning fails, the connection is closed and the exception is
                // rethrown, so the manager stays not open.
                if(connection != null && this.connection.State != ConnectionState.Closed)
                {
                    this.connection.Close();
                }

                if(this.transaction != null)
                {
                    this.transaction.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Commits the changes to the data source.
        /// </summary>
        public void Commit()
        {
            if(!this.transactionOpen)
            {
                throw new System.InvalidOperationException("Transaction needs to begin first.");
            }

            // The connection is closed after commit, so this manager cannot run a further
            // transaction once it has committed.
            transaction.Commit();
            this.connection.Close();
            transaction.Dispose();
            this.transactionOpen = false;
        }

        /// <summary>
        /// Roll backs the changes against the data source.
        /// </summary>
        public void Rollback()
        {
            // Rolling back when no transaction is open does nothing, so callers may call Rollback
            // on a failure path without checking IsOpen first.
            if(!this.transactionOpen)
            {
                return;
            }

            transaction.Rollback();
            this.connection.Close();
            // Unlike Commit, rollback disposes the connection itself, not the transaction object;
            // the transaction is released later in Dispose.
            this.connection.Dispose();
            this.transactionOpen = false;
        }

        /// <summary>
        /// Disposes the closed Transaction.
        /// </summary>
        public void Dispose()
        {
            // Disposal releases the transaction and the connection whenever they exist, whether or
            // not they were already closed.
            if(!this.disposed)
            {
                if(this.transaction != null)
                {
                    this.transaction.Dispose();
                }

                if(this.connection != null)
                {
                    this.connection.Dispose();
                }
                this.transactionOpen = false;
            }
        }
    }
}
