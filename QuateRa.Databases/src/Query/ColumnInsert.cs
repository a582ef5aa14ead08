using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    /// <summary>
    /// One column of an INSERT; a null or empty value is written as NULL.
    /// </summary>
    public class ColumnInsert : IColumnInsert
    {
        private string column;
        private string value;

        public ColumnInsert(string column, string value)
        {
            this.column = column;
            this.value = value;
        }

        public string Column
        {
            get { return column; }
        }

        public string Value
        {
            get { return value; }
        }
    }
}
