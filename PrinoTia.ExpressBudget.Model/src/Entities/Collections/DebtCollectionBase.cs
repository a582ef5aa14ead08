namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// This class is an collection of <see cref="Debt"/> objects.
	/// </summary>
	public abstract class DebtCollectionBase : EntityList<Debt>
	{
		#region Type-specific overrides

		/// <summary>
		/// Creates a new <see cref="DebtCollection"/> instance.
		/// </summary>
		/// <returns>A new, empty <see cref="DebtCollection"/>.</returns>
		protected override EntityList<Debt> CreateList()
		{
		  // FindAll and similar results are built from this list, which is why the derived Find
		  // methods can cast them to DebtCollection.
		  return new DebtCollection();
		}

		#endregion
	}
}
