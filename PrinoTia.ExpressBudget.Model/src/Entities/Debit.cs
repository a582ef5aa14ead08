using System;
using PrinoTia.ExpressBudget.Model.Entities.Collections;
using PrinoTia.ExpressBudget.Validator;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	/// <summary>
	/// Extends the <see cref="DebitBase"/> class.
	/// </summary>
	[Serializable]
	public class Debit : DebitBase
	{
		#region Properties

		/// <summary>
		/// Gets the name of the category this debit is charged to.
		/// </summary>
		public string CategoryName
		{
				// Goes through the lazy CategoryIdSource. A null category, for example when lazy
				// loading is off and nothing was assigned, throws here.
				get { return CategoryIdSource.Description; }
		}
		
		/// <summary>
		/// Gets the name of the category group this debit is charged to.
		/// </summary>
		public string CategoryGroupName
		{
				// Goes through the category's group, not this debit's own CategoryGroupIdSource.
				get { return CategoryIdSource.CategoryGroupIdSource.Description; }
		}
		
		/// <summary>
		/// Gets the full name of the category this debit is charged to.
		/// </summary>
		public string FullCategoryName
		{
				get { return CategoryIdSource.FullCategoryName; }
		}
		/// <summary>
		/// Gets the first day of the month the debit is charged.
		/// </summary>
		public DateTime ReportDate
		{
			get
			{
				// Normalizes to the first day of the month, so 2010-03-17 becomes 2010-03-01. This
				// groups debits by month in reports.
				return new DateTime( Date.Year, Date.Month, 1 );
			}
		}

		/// <summary>
		/// Gets or sets the value of the <see cref="DebitBase.Amount" /> property.
		/// </summary>
		/// <remarks>This member overrides <see cref="DebitBase.Amount" />.</remarks>
		override public decimal Amount
		{
			set
			{
				// Setting Amount also resets ReportAmount to the same value, so any earlier report
				// override is discarded.
				base.Amount = value;
				reportAmount = value;
			}
			get
			{
				return base.Amount;
			}
		}
		
		/// <summary>
		/// Gets or sets the report amount.
		/// </summary>
		/// <remarks> If this value is set, then this amount will appear as spent in the budget report 
		/// instead of the full Amount.</remarks>
		public decimal? ReportAmount
		{
    		get { return reportAmount; }
    		set
    		{
    			if(reportAmount == value)
    				return;
    				
    			reportAmount = value;
    		}
		}

		/// <summary>
		/// Gets the value that indicates if this Debit is associated with a InActive flag.
		/// </summary>
		/// <value><c>true</c> if this Debit is in an inactive category or category group; otherwise, <c>false</c>.</value>
		public bool InActive
		{
			// A debit counts as inactive when either its category or that category's group is
			// inactive. Both are loaded lazily.
			get { return (CategoryIdSource.InActive || CategoryIdSource.CategoryGroupIdSource.InActive); }
		}
		#endregion

		#region Validation

		/// <summary>
		/// Allows custom validation of object properties beyond what is specified by validation attributes.
		/// </summary>
		/// <param name="transaction">Transaction encapsulating this operation.</param>
		/// <returns>
		/// 	<c>true</c> if object is valid; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="InvalidOperationException">If validation fails.</exception>
		/// <remarks>This custom validation is performed after all validation attributes have been validated.</remarks>
		public override bool Validate(PrinoTia.ExpressBudget.Model.Providers.ITransactionManager transaction)
		{
			// The cap counts the debits stored in the current budget, not this debit's own
			// BudgetId. It fails once more than 20 are stored.
			if(!ValidationManager.IsRegistered)
			{
				DebitCollection debits = GetByBudgetId(Budget.Current.BudgetId);
				if (debits.Count > 20)
					throw new InvalidOperationException(Properties.Resources.ExceptionTrialLimit);
			}
			// Base validation runs only after the limit check passes.
			return base.Validate(transaction);
		}
		#endregion
		#region Fields
		private decimal? reportAmount = null;
		#endregion
	}
}
