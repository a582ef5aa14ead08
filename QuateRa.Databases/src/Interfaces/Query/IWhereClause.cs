using System.Collections.Generic;

namespace QuateRa.Databases.Interfaces.Query
{
    /// <summary>
    /// The conditions of a WHERE clause, written without the WHERE keyword.
    /// </summary>
    public interface IWhereClause
    {
        string Statement { get; }

        int ConditionCount { get; }

        IList<IParameter> Parameters { get; }

        void AddCondition(string column, ComparisonOperator comparisonOperator, string value);

        void AddCondition(LogicOperator logicOperator, string column, ComparisonOperator comparisonOperator, string value);

        void AddClause(LogicOperator logicOperator, IWhereClause clause);
    }
}
