namespace PrinoTia.ExpressBudget.Model.Entities.Collections {
	/// <summary>
	/// Extends the base <see cref="CategoryGroupCollectionBase"/> class.
	/// </summary>
	public partial class CategoryGroupCollection : CategoryGroupCollectionBase
	{
		/// <summary>
		/// Gets the total amount of all the items in this collection
		/// </summary>
		public decimal TotalAmount
		{
			get
			{
				decimal total = 0.0M;
				// Inactive groups are left out of every total here. An empty collection totals
				// zero.
				foreach(CategoryGroup cgrp in Items)
				{
					if(!cgrp.InActive)
						total += cgrp.CategoryCollection.TotalAmount;
				}
				return total;
			}
		}

		/// <summary>
		/// Gets the total spent amount of all items in this collection.
		/// </summary>
		public decimal TotalSpent
		{
			get
			{
				decimal total = 0.0M;
				foreach(CategoryGroup cgrp in Items)
				{
					if(!cgrp.InActive)
						total += cgrp.CategoryCollection.TotalSpent;
				}
				return total;
			}
		}
		
		/// <summary>
		/// Gets the total remaining amount of all items in this collection.
		/// </summary>
		public decimal TotalRemaining
		{
			get
			{
				decimal total = 0.0M;
				foreach(CategoryGroup cgrp in Items)
				{
					if(!cgrp.InActive)
						total += cgrp.CategoryCollection.TotalRemaining;
				}
				return total;
			}
		}
	}
}
