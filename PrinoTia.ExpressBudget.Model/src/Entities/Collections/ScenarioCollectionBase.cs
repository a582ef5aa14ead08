namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// This class is an collection of <see cref="Scenario"/> objects.
	/// </summary>
	public abstract class ScenarioCollectionBase : EntityList<Scenario>
	{
		#region Type-specific overrides

		/// <summary>
		/// Creates a new <see cref="ScenarioCollection"/> instance.
		/// </summary>
		/// <returns>A new, empty <see cref="ScenarioCollection"/>.</returns>
		protected override EntityList<Scenario> CreateList()
		{
		  // Find results are built through this list, which lets ScenarioCollection cast them.
		  return new ScenarioCollection();
		}

		#endregion
	}
}
