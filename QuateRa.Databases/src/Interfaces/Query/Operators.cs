namespace QuateRa.Databases.Interfaces.Query
{
    /// <summary>
    /// Joins a condition to the ones before it.
    /// </summary>
    public enum LogicOperator
    {
        And,
        Or
    }

    /// <summary>
    /// Compares a column with a parameter value.
    /// </summary>
    public enum ComparisonOperator
    {
        Equal,
        GreaterThanOrEquals,
        LessThan
    }
}
