using System;
using System.Data;
using System.Data.Common;
using System.Text;

using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Base
{
    /// <summary>
    ///		Represents a base database object
    /// </summary>
    public abstract class Database : IDatabase
    {
        private string connectionString = String.Empty;

        /// <summary>
        ///     Creates a new instance of the Database class with the specified connection string.
        /// </summary>
        /// <param name="connectionString">Specifies the connection string for the database</param>
        protected Database(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        ///		Gets or sets the current connection string for this database object
        /// </summary>
        protected string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value; }
        }

        #region Database Specific Information
        /// <summary>
        ///		Gets the command used to execute a stored procedure
        /// </summary>
        public abstract string ExecuteCommand { get; }

        /// <summary>
        ///		Gets the parameter identifier for the database
        /// </summary>
        public abstract char ParameterPrefix { get; }

        /// <summary>
        ///		Gets the opening field delimiter
        /// </summary>
        public abstract char OpeningFieldDelimiter { get; }

        public abstract char ClosingFieldDelimiter { get; }

        public abstract string IdentityStatement { get; }

        #endregion

        #region Database Object Creation Methods
        /// <summary>
        /// Creates a command with text only; no connection or transaction is attached until it is
        /// prepared.
        /// </summary>
        public virtual IDbCommand CreateCommand(string commandText)
        {
            IDbCommand command = CreateCommand();            
            command.CommandText = commandText;
            return command;
        }

        /// <summary>
        ///		Creates a new command for the database based on the specified transaction
        ///		and command text.
        /// </summary>
        /// <param name="transaction">The transaction that the command should be a part of.</param>
        /// <param name="commandText">The command text or stored procedure name.</param>
        /// <returns></returns>
        public virtual IDbCommand CreateCommand(IDbTransaction transaction, string commandText)
        {
            IDbCommand command = CreateCommand(commandText);
            PrepareCommand(command, transaction);

            return command;
        }

        /// <summary>
        ///		Creates a new connection to the database.
        /// </summary>
        /// <returns>An IDbConnection instance for this database</returns>
        public abstract IDbConnection CreateConnection();

        /// <summary>
        ///		Creates a new IDbCommand object for the specific database
        /// </summary>
        /// <returns>An IDbCommand instance for this database</returns>
        public abstract IDbCommand CreateCommand();

        /// <summary>
        ///		Creates a new IDbDataAdapter object for this database
        /// </summary>
        /// <returns>An IDbDataAdapter instance for this database</returns>
        public abstract IDbDataAdapter CreateAdapter();

        /// <summary>
		///		Creates a new IDbDataParameter object for this database
		/// </summary>
		public abstract IDbDataParameter CreateParameter(string parameterName, object parameterValue, DbType parameterType);

        /// <summary>
        ///		Creates a new IDbDataParameter object for this database
        /// </summary>
        public abstract IDbDataParameter CreateParameter(string parameterName, object parameterValue);
		#endregion

        #region Execute Non-Query Methods
        /// <summary>
        /// The query's command is disposed here after running on its own short-lived connection.
        /// </summary>
        public virtual int ExecuteNonQuery(IQuery query)
        {
            // Wrap in a using block to automatically dispose
            using (IDbCommand command = query.GetDbCommand(this))
            {
                return ExecuteNonQuery(command);
            }
        }

        public virtual int ExecuteNonQuery(IDbTransaction transaction, IQuery query)
        {
            // Wrap in a using block to automatically dispose
            using (IDbCommand command = query.GetDbCommand(this))
            {
                return ExecuteNonQuery(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters and returns the number of rows affected
        /// </summary>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An integer representing the number of rows effected.</returns>
        public virtual int ExecuteNonQuery(string storedProcedureName, params object[] parameterValues)
        {
            // Create a command (w/ all parameters if parameters passed)
            // Wrap in a using block to close the command when done execution
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteNonQuery(command);
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters in a transaction and
        ///		returns the number of rows affected
        /// </summary>
        /// <param name="transaction">The transaction to use for this execution.</param>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An integer representing the number of rows effected.</returns>
        public virtual int ExecuteNonQuery(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            // Create a command (w/ all parameters if parameters passed)
            // Wrap in a using block to close the command when done execution
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteNonQuery(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command text and returns the number of rows affected
        /// </summary>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An integer representing the number of rows effected.</returns>
        public virtual int ExecuteNonQuery(string commandText)
        {
            // Wrap in a using block to dispose when done
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteNonQuery(command);
            }
        }

        /// <summary>
        ///		Executes the specified command text and returns the number of rows affected
        /// </summary>
        /// <param name="transaction">The transaction to use for this execution.</param>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An integer representing the number of rows effected.</returns>
        public virtual int ExecuteNonQuery(IDbTransaction transaction, string commandText)
        {
            // Wrap in a using block to dispose when finished
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteNonQuery(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command in the specified transaction.
        ///		Returns the number of rows affected.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An integer representing the number of rows effected.</returns>
        public virtual int ExecuteNonQuery(IDbCommand command, IDbTransaction transaction)
        {
            // The command runs on the transaction's connection, which the caller must keep open;
            // it is not closed here.
            PrepareCommand(command, transaction);

            return DoExecuteNonQuery(command);
        }

        /// <summary>
        ///		Executes the specified command and returns the number of rows affected
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An integer representing the number of rows effected.</returns>
        public virtual int ExecuteNonQuery(IDbCommand command)
        {
            // Wrap in a using block to close the connection when done
            using (IDbConnection connection = OpenConnection())
            {
                PrepareCommand(command, connection);

                return DoExecuteNonQuery(command);
            }
        }

        protected virtual int DoExecuteNonQuery(IDbCommand command)
        {
            return command.ExecuteNonQuery();
        }
        #endregion

        #region Execute Data Reader Methods
        public virtual IDataReader ExecuteDataReader(IQuery query)
        {
            // Using block
            using (IDbCommand command = query.GetDbCommand(this))
            {
                // The reader is returned after the command is disposed; the reader and its
                // connection stay usable until the caller closes the reader.
                return ExecuteDataReader(command);
            }
        }

        public virtual IDataReader ExecuteDataReader(IDbTransaction transaction, IQuery query)
        {
            // Using block
            using (IDbCommand command = query.GetDbCommand(this))
            {
                return ExecuteDataReader(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters and returns 
        ///		a DataReader containing the results
        /// </summary>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An IDataReader containing the results of the query.</returns>
        public virtual IDataReader ExecuteDataReader(string storedProcedureName, params object[] parameterValues)
        {
            // Using block
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteDataReader(command);
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters and returns 
        ///		a DataReader containing the results
        /// </summary>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An IDataReader containing the results of the query.</returns>
        public virtual IDataReader ExecuteDataReader(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            // Using block
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteDataReader(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command and returns a DataReader containing the results of the query
        /// </summary>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An IDataReader containing the results of the query.</returns>
        public virtual IDataReader ExecuteDataReader(string commandText)
        {
            // Using block
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteDataReader(command);
            }
        }

        /// <summary>
        ///		Executes the specified command with the specified transaction and returns a DataReader 
        ///		containing the results of the query.
        /// </summary>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An IDataReader containing the results of the query.</returns>
        public virtual IDataReader ExecuteDataReader(IDbTransaction transaction, string commandText)
        {
            // Using block
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteDataReader(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command in the specified transaction and returns a 
        ///		DataReader containing the results of the query
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An IDataReader containing the results of the query.</returns>
        public virtual IDataReader ExecuteDataReader(IDbCommand command, IDbTransaction transaction)
        {
            PrepareCommand(command, transaction);
         
            return DoExecuteDataReader(command);
        }

        /// <summary>
        ///		Executes the specified command and returns a DataReader containing the results of the query
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An IDataReader containing the results of the query.</returns>
        public virtual IDataReader ExecuteDataReader(IDbCommand command)
        {
            // The connection is not in a using block because the returned reader needs it open; it
            // is closed only on failure here, otherwise by the reader.
            IDbConnection connection = OpenConnection();
            PrepareCommand(command, connection);
            try
            {
                return DoExecuteDataReader(command);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        protected virtual IDataReader DoExecuteDataReader(IDbCommand command)
        {
            // With no transaction the reader owns the connection and closes it when closed. With a
            // transaction the connection belongs to the caller, so closing the reader must leave
            // it open.
            if (command.Transaction == null)
            {
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            
            return command.ExecuteReader();
        }
        #endregion

        #region Execute Data Set Methods
        public virtual DataSet ExecuteDataSet(IQuery query)
        {
            // Using block
            using (IDbCommand command = query.GetDbCommand(this))
            {
                return ExecuteDataSet(command);
            }
        }

        public virtual DataSet ExecuteDataSet(IDbTransaction transaction, IQuery query)
        {
            // Using block
            using (IDbCommand command = query.GetDbCommand(this))
            {
                return ExecuteDataSet(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters and returns 
        ///		a DataSet containing the results
        /// </summary>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An DataSet containing the results of the query.</returns>
        public virtual DataSet ExecuteDataSet(string storedProcedureName, params object[] parameterValues)
        {
            // Using block
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteDataSet(command);
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters in the specified transaction and returns 
        ///		a DataSet containing the results
        /// </summary>
        /// <param name="transaction">The transaction to use for this execution.</param>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An DataSet containing the results of the query.</returns>
        public virtual DataSet ExecuteDataSet(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            // Using block
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteDataSet(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command and returns a DataSet containing the results of the query
        /// </summary>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An DataSet containing the results of the query.</returns>
        public virtual DataSet ExecuteDataSet(string commandText)
        {
            // Using block
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteDataSet(command);
            }
        }

        /// <summary>
        ///		Executes the specified command in the specified transaction and returns a DataSet 
        ///		containing the results of the query.
        /// </summary>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An DataSet containing the results of the query.</returns>
        public virtual DataSet ExecuteDataSet(IDbTransaction transaction, string commandText)
        {
            // Using block
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteDataSet(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command in the specified transaction and returns a DataSet
        ///		containing the results of the query.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An DataSet containing the results of the query.</returns>
        public virtual DataSet ExecuteDataSet(IDbCommand command, IDbTransaction transaction)
        {
            PrepareCommand(command, transaction);

            return DoExecuteDataSet(command);
        }

        /// <summary>
        ///		Executes the specified command and returns a DataSet containing the results of
        ///		the query
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An DataSet containing the results of the query.</returns>
        public virtual DataSet ExecuteDataSet(IDbCommand command)
        {
            // Using block
            using (IDbConnection connection = CreateConnection())
            {
                PrepareCommand(command, connection);

                return DoExecuteDataSet(command);
            }
        }

        protected virtual DataSet DoExecuteDataSet(IDbCommand command)
        {
            // Using block to dispose of the adapter when done
            using (DbDataAdapter adapter = (DbDataAdapter)CreateAdapter())
            {
                ((IDbDataAdapter)adapter).SelectCommand = command;

                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);

                return dataSet;
            }
        }
        #endregion

        #region Execute Scalar Methods
        public virtual object ExecuteScalar(IQuery query)
        {
            // Using block to dispose of command when done
            using (IDbCommand command = query.GetDbCommand(this))
            {
                // Using block to close connection when done
                using (IDbConnection connection = OpenConnection())
                {
                    PrepareCommand(command, connection);
                    // Execute the query in this case
                    if (query is IInsertQuery)
                    {
                        DoExecuteScalar(command);
                        command.CommandText = this.IdentityStatement;
                        return DoExecuteScalar(command);
                    }
                    else
                    {
                        return DoExecuteScalar(command);
                    }
                }
            }
        }

        public virtual object ExecuteScalar(IDbTransaction transaction, IQuery query)
        {
            // Using block to dispose of command when done
            using (IDbCommand command = query.GetDbCommand(this))
            {
                // Execute the query in this case
                if (query is IInsertQuery)
                {
                    // The first call attaches the transaction and connection, so the identity
                    // statement that follows runs in the same transaction.
                    ExecuteScalar(command, transaction);
                    command.CommandText = this.IdentityStatement;
                    return DoExecuteScalar(command);
                }
                else
                {
                    return ExecuteScalar(command, transaction);
                }
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters and returns
        ///		the scalar value that results form execution
        /// </summary>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An object representing the result of the query.</returns>
        public virtual object ExecuteScalar(string storedProcedureName, params object[] parameterValues)
        {
            // Create a command (w/ all parameters if parameters passed)
            // Wrap in a using block to close the command when done execution
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteScalar(command);
            }
        }

        /// <summary>
        ///		Executes the specified stored procedure with the specified parameters in the specified transaction and returns
        ///		the scalar value that results form execution
        /// </summary>
        /// <param name="transaction">The transaction to use for this execution.</param>
        /// <param name="storedProcedureName">The procedure to execute.</param>
        /// <param name="parameterValues">The parameters required for the procedure.</param>
        /// <returns>An object representing the result of the query.</returns>
        public virtual object ExecuteScalar(IDbTransaction transaction, string storedProcedureName, params object[] parameterValues)
        {
            // Create a command (w/ all parameters if parameters passed)
            // Wrap in a using block to close the command when done execution
            using (IDbCommand command = GetStoredProcCommand(storedProcedureName, parameterValues))
            {
                return ExecuteScalar(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command and returns the scalar value 
        ///		that results from execution
        /// </summary>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An object representing the result of the query.</returns>
        public virtual object ExecuteScalar(string commandText)
        {
            // Wrap in a using block
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteScalar(command);
            }
        }

        /// <summary>
        ///		Executes the specified command in the specified transaction and returns the scalar value 
        ///		that results from execution
        /// </summary>
        /// <param name="transaction">The transaction to use for this execution.</param>
        /// <param name="commandText">The command text to execute.</param>
        /// <returns>An object representing the result of the query.</returns>
        public virtual object ExecuteScalar(IDbTransaction transaction, string commandText)
        {
            // Wrap in a using block
            using (IDbCommand command = CreateCommand(commandText))
            {
                return ExecuteScalar(command, transaction);
            }
        }

        /// <summary>
        ///		Executes the specified command in the specified transaction and returns the scalar value 
        ///		that results from execution
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An object representing the result of the query.</returns>
        public virtual object ExecuteScalar(IDbCommand command, IDbTransaction transaction)
        {
            PrepareCommand(command, transaction);

            return DoExecuteScalar(command);
        }

        /// <summary>
        ///		Executes the specified command and returns the scalar value 
        ///		that results from execution
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>An object representing the result of the query.</returns>
        public virtual object ExecuteScalar(IDbCommand command)
        {
            // Wrap in a using block to close the connection when done
            using (IDbConnection connection = OpenConnection())
            {
                PrepareCommand(command, connection);

                return DoExecuteScalar(command);
            }
        }

        protected virtual object DoExecuteScalar(IDbCommand command)
        {
            return command.ExecuteScalar();
        }

        #endregion

        /// <summary>
        ///		Opens a new connection to the database and returns the open connection object
        /// </summary>
        /// <returns>The opened connection object</returns>
        protected IDbConnection OpenConnection()
        {
            // The connection is closed on failure and the exception is rethrown, so a half-opened
            // connection is never left to the caller.
            IDbConnection connection = CreateConnection();

            try
            {
                connection.Open();
                return connection;
            }
            catch
            {
                if (connection != null && connection.State != ConnectionState.Closed)
                {
                    connection.Close();
                }

                throw;
            }
        }

        /// <summary>
		///		Prepares a command based on the specified IDbTransaction
		/// </summary>
		protected void PrepareCommand(IDbCommand command, IDbTransaction transaction)
		{
			// Make sure we have these
			if(command == null)
			{
				throw new ArgumentNullException("command");
			}

			// A transaction is required; callers without one use the connection overloads.
			if (transaction == null)
			{
				throw new ArgumentNullException("transaction");
			}

			// Prepare the command under the covers
			PrepareCommand(command, transaction.Connection);

			// Set the transaction part of the command
			command.Transaction = transaction;
		}

		/// <summary>
		///		Prepares a command based on the command object and a connection object
		/// </summary>
		protected void PrepareCommand(IDbCommand command, IDbConnection connection)
		{
			// Make sure we have these
			if(command == null)
			{
				throw new ArgumentNullException("command");
			}
			
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			// Set the connection part of the command
			command.Connection = connection;
		}

		/// <summary>
		///		Prepares a parameter based on the name, value, and data type
		/// </summary>
		protected virtual void PrepareParameter(IDbDataParameter parameter, string parameterName, object parameterValue, DbType parameterType)
		{
			PrepareParameter(parameter, parameterName, parameterValue);

			// Set the type
			parameter.DbType = parameterType;
		}

		/// <summary>
		///		Prepares a parameter based on the name and value
		/// </summary>
		protected virtual void PrepareParameter(IDbDataParameter parameter, string parameterName, object parameterValue)
		{
			if (parameter == null)
			{
				throw new ArgumentNullException("parameter");
			}

			if (string.IsNullOrEmpty(parameterName))
			{
				throw new ArgumentException(Properties.Resources.ExceptionNullOrEmptyString, "parameterName");
			}

			// Add a prefix to the name string
			// and set the remaining parts
			parameter.ParameterName = ParameterPrefix + parameterName;
			// Null is changed to DBNull because ADO.NET providers do not treat a null Value as SQL
			// NULL.
			parameter.Value = parameterValue == null ? DBNull.Value : parameterValue;
		}

		/// <summary>
		///		Retrieves an IDbCommand to execute a stored procedure based on name with the 
		///		stored procedure and specified parameters.
		/// </summary>
		protected virtual IDbCommand GetStoredProcCommand(string storedProcedureName, object[] parameterValues)
		{
			// Make sure we have a name
			if (string.IsNullOrEmpty(storedProcedureName))
			{
				throw new ArgumentException(Properties.Resources.ExceptionNullOrEmptyString, "storedProcedureName");
			}

			// Setup the command
			IDbCommand newCommand = CreateCommand();
			// parameterValues must not be null; zero values yields a call with no arguments.
			newCommand.CommandText = GetStoredProcText(storedProcedureName, parameterValues.Length);
			
			for(int i = 0; i < parameterValues.Length; i++)
			{
				// Create and add a parameter
				newCommand.Parameters.Add(CreateParameter((i + 1).ToString(), parameterValues[i]));
			}
	
			// return the command
			return newCommand;
		}

		/// <summary>
		///		Retrieves the executable text for a stored procedure that takes the specified number of parameters
		/// </summary>
		protected virtual string GetStoredProcText(string storedProcedureName, int parameterCount)
		{
			StringBuilder builder = new StringBuilder();

			// Determine the prefix for executing a stored procedure
			builder.Append(this.ExecuteCommand);
			builder.Append(" ");

			// Set the procedure name
			builder.Append(storedProcedureName);
			builder.Append(" ");

			// Build the parameter list
			builder.Append(GetParameterList(parameterCount));

			// Return the result
			return builder.ToString();
		}


		/// <summary>
		///		Returns a comma separated list of the specified number of numbered parameters
		/// </summary>
		protected virtual string GetParameterList(int parameterCount)
		{
			// For a count of 3 and prefix '@' this gives "@1, @2, @3"; a count of zero or less
			// gives an empty string.
			StringBuilder builder = new StringBuilder();

			// Add the parameters
			for(int i = 1; i <= parameterCount; i++)
			{
				// Check for the last time
				if (i == parameterCount)
				{
					builder.Append(this.ParameterPrefix);
					builder.Append(i);
				}
				else
				{
					builder.Append(this.ParameterPrefix);
					builder.Append(i);
					builder.Append(", ");
				}
			}

			return builder.ToString();
		}
    }
}
