using System;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	/// <summary>
	/// Extends base <see cref="PaymentBase"/> class.
	/// </summary>
	[Serializable]
	public class Payment : PaymentBase
	{
		#region Nested Types
		
		/// <summary>
		/// Enumerates the bit flags that can be applied to this Payment.
		/// </summary>
		private enum PaymentFlags
		{
			/// <summary>
			/// Specifies that this Payment will only occur once in its lifespan.
			/// </summary>
			OneTime = 1
		}
		#endregion
		#region Properties
		
		/// <summary>
		/// Gets or sets the paid out flag. This is used by the BudgetReportModel to verify
		/// that a OneTime payment date and has been paid.
		/// </summary>
		public bool PaidOut
		{
			get { return paidOut; }
			set { paidOut = value; }
		}
		#endregion
		#region Methods
		
		/// <summary>
		/// Determines if this Payment should be paid on a given date.
		/// </summary>
		/// <param name="date">Date to check</param>
		/// <returns>True of this Payment should occur on the given date; otherwise, false.</returns>
		public bool PayOnDate(DateTime date)
		{
			if (this.StartDate <= date)
			{
				// Recurring payments apply on every date from StartDate onward. One-time payments
				// apply only until PaidOut is set.
				if (!OneTime || (OneTime && !PaidOut))
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Gets the amount of the Payment on a given date.
		/// </summary>
		/// <param name="date">Date to check.</param>
		/// <returns>The Amount of the Payment if the Payment should apply to the given date;
		/// Otherwise 0.</returns>
		public decimal GetAmount(DateTime date)
		{
			// Returns zero before StartDate and for one-time payments that are already paid out.
			if (PayOnDate(date) == false)
				return 0.0M;
			return Amount;
		}
		
		/// <summary>
		/// Gets or sets a value that indicates that this payment is a single occurence.
		/// </summary>
		/// <value><c>true</c> if this instance is one time; otherwise, <c>false</c>.</value>
		public bool OneTime
		{
			get { return IsBitSet(this.Flags, (int)PaymentFlags.OneTime); }
			// Toggling the bit is correct only because it runs after the check that the value
			// differs. An unconditional toggle would invert the flag.
			set { if(OneTime != value) {
					this.Flags = ToggleBit(this.Flags, (int)PaymentFlags.OneTime);
					// Raises the event with "Payment.OneTime" instead of a column name, since the
					// flag lives inside Flags.
					OnPropertyChanged("Payment.OneTime");
				}
			}
		}
		#endregion
		
		#region Fields
		
		/// <summary>
		/// Kept in memory only and not stored in Flags, so it resets to false on every new or
		/// reloaded instance.
		/// </summary>
		private bool paidOut = false; 
		#endregion
	}
}
