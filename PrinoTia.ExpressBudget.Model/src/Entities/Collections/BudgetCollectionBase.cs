namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Encapsulates a collection of <see cref="PrinoTia.ExpressBudget.Model.Entities.Budget" /> instances.
	/// </summary>
	public abstract class BudgetCollectionBase : EntityList<Budget>
	{
		/// <summary>
		/// Creates a new instance of the <see cref="PrinoTia.ExpressBudget.Model.Entities.Collections.BudgetCollection" /> class.
		/// </summary>
		/// <returns>An empty instance of type <see cref="PrinoTia.ExpressBudget.Model.Entities.Collections.BudgetCollection" />.</returns>
		protected override EntityList<Budget> CreateList()
		{
			// Makes FindAll results castable to BudgetCollection.
			return new BudgetCollection();
		}
	}
}
