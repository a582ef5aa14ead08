/*
 * Base for query builders that write SQL with placeholder tokens for the parameter prefix and
 * field delimiters, so subclasses build text without knowing the target database. A subclass's
 * GetStringCommand swaps the tokens for the database's characters, and GetDbCommand wraps that
 * text in a command from the database and then adds the where parameters.
 */
using System;
using System.Data;

using QuateRa.Databases.Interfaces;
using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    public abstract class Query : IQuery
    {
        /// <summary>
        /// These tokens must not occur in table, column or value text, since every occurrence is
        /// replaced when the command text is built.
        /// </summary>
        private const string ParamPrefix = "^?^";
        private const string DelimPrefix = "^[^";
        private const string DelimSuffix = "^]^";

        private IWhereClause where;

        public abstract string GetStringCommand(IDatabase database, bool force);

        public virtual IWhereClause Where
        {
            get
            {
                if (where == null)
                {
                    where = new WhereClause(this);
                }
                return where;
            }
        }

        public virtual string ParameterPrefix
        {
            get { return ParamPrefix; }
        }

        public virtual string DelimiterPrefix
        {
            get { return DelimPrefix; }
        }

        public virtual string DelimiterSuffix
        {
            get { return DelimSuffix; }
        }

        /// <summary>
        /// With no database these overloads return text that still holds the tokens.
        /// </summary>
        public virtual string GetStringCommand()
        {
            return GetStringCommand(null, false);
        }

        public string GetStringCommand(bool force)
        {
            return GetStringCommand(null, force);
        }

        public virtual string GetStringCommand(IDatabase database)
        {
            return GetStringCommand(database, false);
        }

        public virtual IDbCommand GetDbCommand(IDatabase database)
        {
            return GetDbCommand(database, false);
        }

        public virtual IDbCommand GetDbCommand(IDatabase database, bool force)
        {
            return GetDbCommand(database, force, false);
        }

        public virtual IDbCommand GetDbCommand(IDatabase database, bool force, bool delayParameters)
        {
            if (database == null)
            {
                throw new ArgumentException("A database must be specified.", "database");
            }

            IDbCommand command = database.CreateCommand(GetStringCommand(database, force));

            // A subclass passes true to add its own parameters first; UpdateQuery does so, adding
            // its SET parameters before the where parameters.
            if (!delayParameters)
            {
                AddWhereParameters(database, command);
            }

            return command;
        }

        protected virtual void AddWhereParameters(IDatabase database, IDbCommand command)
        {
            foreach (IParameter param in Where.Parameters)
            {
                if (param.DbTypeSpecified)
                {
                    // The placeholder token is stripped from the name before the database creates
                    // the parameter.
                    command.Parameters.Add(database.CreateParameter(param.Name.Replace(ParameterPrefix, ""), param.Value, param.DbType));
                }
                else
                {
                    command.Parameters.Add(database.CreateParameter(param.Name.Replace(ParameterPrefix, ""), param.Value));
                }
            }
        }
    }
}
