namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	///		Represents a typed collection of <see cref="Category"/>.
	///		This class is the underlying list for <see cref="CategoryCollection"/> but is protected so that a custom list can be used instead.
	///	</summary>
	public abstract class CategoryCollectionBase : EntityList<Category>
	{
		/// <summary>
		/// Overridden so that list operations in EntityList that build new lists produce
		/// CategoryCollection instances.
		/// </summary>
		protected override EntityList<Category> CreateList()
		{
			return new CategoryCollection();
		}
	} // end of class
} // end of namespace
