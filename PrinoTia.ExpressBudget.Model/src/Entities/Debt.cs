using System;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	/// <summary>
	/// This object represents the properties and methods of a Debt.
	/// </summary>
	[Serializable]
	public class Debt : DebtBase
	{
		/// <summary>
		/// Standard amortization payment: P*r/(1-(1+r)^-n), where r is the annual percent rate over
		/// 1200. Example: 1000 at 12% over 12 months gives r=0.01 and about 88.85. At a zero rate
		/// the formula divides 0 by 0, so the principal is spread evenly over the term instead.
		/// </summary>
		public decimal CalculateMinimumPayment(int term)
		{
			if (this.Rate == 0)
			{
				return this.Principal / term;
			}

			double monthlyInterest = Convert.ToDouble(this.Rate / 1200);

			return this.Principal * Convert.ToDecimal(monthlyInterest / (1 - Math.Pow(1 + monthlyInterest, Convert.ToDouble(-1 * term))));
		}

		public decimal CalculateInterest()
		{
			// One month of simple interest: 1000 at 12% gives 10.
			return this.Principal * ((this.Rate / 100.0m) / 12);
		}

		/// <summary>
		/// Takes one month's payment plus extra and returns the overpayment left once the principal
		/// reaches zero. Example: principal 50, payment 30, extra 40 returns 20.
		/// </summary>
		public decimal ApplyPayment(decimal extraPayment, bool compoundInterest)
		{
			decimal totalPayment = extraPayment + this.Payment;
			decimal extraAgain = 0.0m;

			if (compoundInterest)
			{
				// Interest is added before the payment, so with compounding the payment also
				// covers this month's interest.
				this.Principal = this.Principal + this.CalculateInterest();
			}

			if (this.Principal >= totalPayment)
			{
				this.Principal = this.Principal - totalPayment;
			}
			else
			{
				extraAgain = totalPayment - this.Principal;
				this.Principal = 0;
			}

			return extraAgain;
		}
	}
}
