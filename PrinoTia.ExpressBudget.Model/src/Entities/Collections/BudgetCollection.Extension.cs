namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Extends the base <see cref="BudgetCollectionBase"/> class.
	/// </summary>
	public partial class BudgetCollection : PrinoTia.ExpressBudget.Model.Entities.Collections.BudgetCollectionBase
	{
	}
}
