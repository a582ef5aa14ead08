/*
 * Fetches the transfers that involve one budget category, either across all dates or within a
 * single calendar month, by building select queries and passing them to the base class's GetList.
 * A category matches when it is either the transfer's destination (DueToId) or its source
 * (DueFromId). Each overload without a transaction passes null as the transaction to its
 * counterpart.
 */
using System;
using QuateRa.Databases.Interfaces.Query;
using QuateRa.Databases.Query;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
    public class TransferProvider : TransferProviderBase, ITransferProvider
    {
        public TransferProvider(string connectionString, string databaseType)
            : base(connectionString, databaseType)
        {
        }

        public TransferCollection GetByCategoryId(int categoryId)
        {
            return GetByCategoryId(null, categoryId);
        }

        public TransferCollection GetByCategoryId(ITransactionManager transaction, int categoryId)
        {
            var query = CreateSelectQuery(true);
            // Joining the two conditions with Or counts a transfer whether money moved into or out
            // of the category.
            query.Where.AddCondition(TransferBase.Columns.DueToId, ComparisonOperator.Equal,
                Convert.ToString(categoryId));
            query.Where.AddCondition(LogicOperator.Or, TransferBase.Columns.DueFromId, ComparisonOperator.Equal,
                Convert.ToString(categoryId));
            return GetList(transaction, query);
        }

        public TransferCollection GetByCategoryIdAndMonth(int categoryId, DateTime month)
        {
            return GetByCategoryIdAndMonth(null, categoryId, month);
        }

        public TransferCollection GetByCategoryIdAndMonth(ITransactionManager transaction, int categoryId,
            DateTime month)
        {
            var query = CreateSelectQuery(true);
            // Only the year and month are kept. Any day in month 3 gives a start of day 1 of month
            // 3, and the range runs up to, but not including, day 1 of month 4.
            var startDate = new DateTime(month.Year, month.Month, 1);
            query.Where.AddCondition(LogicOperator.And, TransferBase.Columns.Date, ComparisonOperator.GreaterThanOrEquals,
                startDate.ToShortDateString());
            query.Where.AddCondition(LogicOperator.And, TransferBase.Columns.Date, ComparisonOperator.LessThan,
                startDate.AddMonths(1).ToShortDateString());
            // The category conditions go into a nested clause, so their Or is grouped on its own
            // and then joined to the date range with And.
            var categoryWhere = new WhereClause(query);
            categoryWhere.AddCondition(TransferBase.Columns.DueToId, ComparisonOperator.Equal,
                Convert.ToString(categoryId));
            categoryWhere.AddCondition(LogicOperator.Or, TransferBase.Columns.DueFromId, ComparisonOperator.Equal,
                Convert.ToString(categoryId));
            query.Where.AddClause(LogicOperator.And, categoryWhere);
            return GetList(transaction, query);
        }
    }
}
