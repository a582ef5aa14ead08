/*
 * One column and the value an INSERT query writes into it.
 */
namespace QuateRa.Databases.Interfaces.Query
{
    public interface IColumnInsert
    {
        string Column { get; }

        string Value { get; }
    }
}
