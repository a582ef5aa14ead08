/*
 * Loads the debits of one category whose date falls in the calendar month of a given date; the
 * two-argument overload passes a null transaction.
 */
using System;
using QuateRa.Databases.Interfaces.Query;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
	/// <summary>
	/// This class provides access to Debit entities.
	/// </summary>
	public class DebitProvider : DebitProviderBase, IDebitProvider
	{
		public DebitProvider(string connectionString, string databaseType)
			: base(connectionString, databaseType) { }

		public DebitCollection GetByCategoryIdAndMonth(int categoryId, DateTime month)
		{
			return GetByCategoryIdAndMonth(null, categoryId, month);
		}

		public DebitCollection GetByCategoryIdAndMonth(ITransactionManager transaction, int categoryId, DateTime month)
		{
			ISelectQuery query = CreateSelectQuery(true);
			query.Where.AddCondition(DebitBase.Columns.CategoryId, ComparisonOperator.Equal, Convert.ToString(categoryId));
			// Truncates to the first of the month, so any day of a month gives the same range; the
			// 17th becomes the 1st.
			DateTime currentMonth = new DateTime(month.Year, month.Month, 1);
			query.Where.AddCondition(LogicOperator.And, DebitBase.Columns.Date, ComparisonOperator.GreaterThanOrEquals, currentMonth.ToShortDateString());
			// The bound is exclusive at the next month's first day, covering months of any length;
			// December rolls into next January.
			query.Where.AddCondition(LogicOperator.And, DebitBase.Columns.Date, ComparisonOperator.LessThan, currentMonth.AddMonths(1).ToShortDateString());
			return GetList(transaction, query);
		}
	}
}
