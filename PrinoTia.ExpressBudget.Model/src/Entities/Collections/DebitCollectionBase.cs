namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Base class for collections of debits.
	/// </summary>
	public abstract class DebitCollectionBase : EntityList<Debit>
	{
		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns></returns>
		protected override EntityList<Debit> CreateList()
		{
			// Keeps FindAll results typed as DebitCollection.
			return new DebitCollection();
		}
	}
}
