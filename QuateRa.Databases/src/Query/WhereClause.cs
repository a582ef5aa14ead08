/*
 * Keeps an ordered list of conditions and renders them on demand. Each condition is either a
 * column comparison or a nested WhereClause. Statement and Parameters both run the same recursive
 * Build with an index starting at 0, one keeping the text and the other the parameter list. They
 * therefore agree as long as the conditions do not change between the two reads. Nothing is
 * cached, so each read rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Text;

using QuateRa.Databases.Interfaces.Query;

namespace QuateRa.Databases.Query
{
    /// <summary>
    /// Conditions of a WHERE clause, written with the owning query's tokens. Each condition's
    /// parameter is named after its column and its position in the whole clause, nested clauses
    /// included, so two conditions on one column never share a placeholder.
    /// </summary>
    public class WhereClause : IWhereClause
    {
        private readonly IQuery query;
        private readonly IList<Condition> conditions = new List<Condition>();

        public WhereClause(IQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            this.query = query;
        }

        public string Statement
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Starting at 0 on every read gives the same names each time; conditions on Price
                // then Id give Price0 and Id1.
                int index = 0;
                Build(sb, new List<IParameter>(), ref index);
                return sb.ToString();
            }
        }

        public int ConditionCount
        {
            get { return conditions.Count; }
        }

        /// <summary>
        /// The parameters in the order of their placeholders in Statement.
        /// </summary>
        public IList<IParameter> Parameters
        {
            get
            {
                List<IParameter> parameters = new List<IParameter>();
                int index = 0;
                Build(new StringBuilder(), parameters, ref index);
                return parameters;
            }
        }

        public void AddCondition(string column, ComparisonOperator comparisonOperator, string value)
        {
            AddCondition(LogicOperator.And, column, comparisonOperator, value);
        }

        public void AddCondition(LogicOperator logicOperator, string column, ComparisonOperator comparisonOperator, string value)
        {
            conditions.Add(new Condition(logicOperator, column, comparisonOperator, value, null));
        }

        public void AddClause(LogicOperator logicOperator, IWhereClause clause)
        {
            // Only a WhereClause can be nested; any other IWhereClause fails the cast with
            // InvalidCastException. The nested clause is read at build time, so conditions added
            // to it later still appear.
            conditions.Add(new Condition(logicOperator, null, ComparisonOperator.Equal, null, (WhereClause)clause));
        }

        private void Build(StringBuilder sb, IList<IParameter> parameters, ref int index)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                Condition condition = conditions[i];

                // The first condition has nothing before it to join, so its operator is dropped.
                if (i > 0)
                {
                    // Each LogicOperator joins its condition to the text before it with no
                    // grouping: A, Or B, And C gives A OR B AND C, which SQL reads as A OR (B AND
                    // C).
                    sb.Append(condition.LogicOperator == LogicOperator.Or ? " OR " : " AND ");
                }

                // A nested clause shares the parameter list and index with its parent, so
                // numbering runs through it: Id, then a clause on Name and Age, then Id again
                // gives Id0, Name1, Age2, Id3.
                if (condition.Clause != null)
                {
                    sb.Append("(");
                    condition.Clause.Build(sb, parameters, ref index);
                    sb.Append(")");
                    continue;
                }

                // Name is the column plus the running index; "Price" at index 2 gives Price2, and
                // "t.Price" keeps its dot as t.Price2.
                Parameter parameter = new Parameter(condition.Column + index, condition.Value);
                index++;
                parameters.Add(parameter);

                // Each dot-separated part is delimited on its own: t.Price becomes prefix, t,
                // suffix, dot, prefix, Price, suffix.
                sb.Append(query.DelimiterPrefix + condition.Column.Replace(".", query.DelimiterSuffix + "." + query.DelimiterPrefix) + query.DelimiterSuffix);
                sb.Append(GetOperator(condition.ComparisonOperator));
                // Only the placeholder goes into the text; the value travels in Parameters.
                sb.Append(query.ParameterPrefix + parameter.Name);
            }
        }

        private static string GetOperator(ComparisonOperator comparisonOperator)
        {
            switch (comparisonOperator)
            {
                case ComparisonOperator.GreaterThanOrEquals:
                    return " >= ";
                case ComparisonOperator.LessThan:
                    return " < ";
                // Equal and any value outside the enum fall to this default.
                default:
                    return " = ";
            }
        }

        /// <summary>
        /// A set Clause marks a nested group; otherwise Column, ComparisonOperator and Value
        /// describe a comparison.
        /// </summary>
        private class Condition
        {
            public readonly LogicOperator LogicOperator;
            public readonly string Column;
            public readonly ComparisonOperator ComparisonOperator;
            public readonly string Value;
            public readonly WhereClause Clause;

            public Condition(LogicOperator logicOperator, string column, ComparisonOperator comparisonOperator, string value, WhereClause clause)
            {
                LogicOperator = logicOperator;
                Column = column;
                ComparisonOperator = comparisonOperator;
                Value = value;
                Clause = clause;
            }
        }
    }
}
