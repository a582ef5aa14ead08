using System;

namespace PrinoTia.ExpressBudget.Model.DataModeling
{
	/// <summary>
	/// Represents an entry in the scenario model.
	/// </summary>
	public class ScenarioEntry
	{
		private DateTime entryDate;

		/// <summary>
		/// Gets or sets the date of the scenario entry.
		/// </summary>
		/// <value>The entry date.</value>
		public DateTime EntryDate
		{
			get { return entryDate;}
			set 
			{ 
				// The equality checks skip redundant assignments only; this class raises no change
				// events.
				if (entryDate == value) return;
				entryDate = value;
			}
		}

		private decimal totalDebt;

		/// <summary>
		/// Gets or sets the total debt.
		/// </summary>
		/// <value>The total debt.</value>
		public decimal TotalDebt
		{
			get { return totalDebt;}
			set 
			{ 
				if (totalDebt == value) return;
				totalDebt = value;
			}
		}

		private decimal amountPaid;

		/// <summary>
		/// Gets or sets the amount paid.
		/// </summary>
		/// <value>The amount paid.</value>
		public decimal AmountPaid
		{
			get { return amountPaid;}
			set 
			{ 
				if (amountPaid == value) return;
				amountPaid = value;
			}
		}

		private decimal interestPaid;

		/// <summary>
		/// Gets or sets the interest paid.
		/// </summary>
		/// <value>The interest paid.</value>
		public decimal InterestPaid
		{
			get { return interestPaid; }
			set 
			{ 
				if (interestPaid == value) return;
				interestPaid = value;
			}
		}

		private string cardPaidOff;

		/// <summary>
		/// Gets or sets the card paid off.
		/// </summary>
		/// <value>The card paid off.</value>
		public string CardPaidOff
		{
			get { return cardPaidOff; }
			set 
			{ 
				if (cardPaidOff == value) return;
				cardPaidOff = value;
			}
		}
	}
	
}
