/*
 * Holds one named value for a where clause; Query.AddWhereParameters turns each one into a
 * database parameter, passing the DbType only when one was given.
 */
using System;
using System.Data;

using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    public class Parameter : IParameter
    {
        private string name;
        private string value;
        private DbType type;
        private bool typeSpecified;

        public Parameter(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A parameter name must be specified.", "name");
            }

            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("A parameter value must be specified.", "value");
            }

            // Dots are removed, so a qualified column such as "Users.Id" yields the name
            // "UsersId"; empty names and values are rejected above.
            this.name = name.Replace(".", "");
            this.value = value;
        }

        public Parameter(string name, string value, DbType type)
            : this(name, value)
        {
            this.type = type;
            // Marks that the type field holds a chosen type, since its default value cannot be
            // told apart from an explicit one.
            this.typeSpecified = true;
        }

        public string Name
        {
            get { return name; }
        }

        public string Value
        {
            get { return value; }
        }

        public DbType DbType
        {
            get { return type; }
        }

        public bool DbTypeSpecified
        {
            get { return typeSpecified; }
        }
    }
}
