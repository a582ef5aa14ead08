namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Encapsulates a collection of <see cref="PrinoTia.ExpressBudget.Model.Entities.CategoryGroup" /> instances.
	/// </summary>
	public abstract class CategoryGroupCollectionBase : EntityList<CategoryGroup>
	{
		/// <summary>
		/// Creates a new instance of the <see cref="PrinoTia.ExpressBudget.Model.Entities.Collections.CategoryGroupCollection" /> class.
		/// </summary>
		/// <returns>An empty instance of type <see cref="PrinoTia.ExpressBudget.Model.Entities.Collections.CategoryGroupCollection" />.</returns>
		protected override EntityList<CategoryGroup> CreateList()
		{
			// Makes results from list operations come back as the derived collection type, which
			// the casts in FindAll callers depend on.
			return new CategoryGroupCollection();
		}
	}
}
