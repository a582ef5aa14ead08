using System.Text;

using QuateRa.Databases.Interfaces;

namespace QuateRa.Databases.Query
{
    /// <summary>
    /// Builds DELETE FROM the table, with a WHERE only when conditions were added. The text is
    /// cached like UpdateQuery's; pass force to rebuild it.
    /// </summary>
    public class DeleteQuery : Query
    {
        string table;
        string commandString;

        public string Table
        {
            get { return table; }
            set { table = value; }
        }

        public override string GetStringCommand(IDatabase database, bool force)
        {
            if (!string.IsNullOrEmpty(commandString) && !force)
            {
                return commandString;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE FROM ");
            sb.Append(DelimiterPrefix);
            sb.Append(Table.Replace(".", DelimiterSuffix + "." + DelimiterPrefix));
            sb.Append(DelimiterSuffix);
            if (Where.ConditionCount > 0)
            {
                sb.Append(" WHERE ");
                sb.Append(Where.Statement);
            }

            if (database != null)
            {
                commandString = sb.ToString().Replace(ParameterPrefix, database.ParameterPrefix.ToString()).Replace(DelimiterPrefix, database.OpeningFieldDelimiter.ToString()).Replace(DelimiterSuffix, database.ClosingFieldDelimiter.ToString());
            }
            else
            {
                // Text with placeholder tokens is not cached, so a later call with a database
                // builds text that the database can run.
                return sb.ToString();
            }

            return commandString;
        }
    }
}
