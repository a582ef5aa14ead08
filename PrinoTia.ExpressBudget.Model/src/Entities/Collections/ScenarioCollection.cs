/*
 * Adds typed sorting and searching to a list of Scenario objects. Each SortBy pair sorts by one
 * named property, ascending by default, and returns the same collection for chaining.
 * FindByScenarioId returns one Scenario, and the other FindBy methods return a ScenarioCollection
 * of matches.
 */
using System.ComponentModel;

namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// This class is the default concrete derived class of the
	/// <see cref="ScenarioCollectionBase"/> class.
	/// </summary>
	/// <remarks>
	/// This class can be used anywhere where you need a collection
	/// of <see cref="Scenario"/> objects.
	/// </remarks>
	public class ScenarioCollection : ScenarioCollectionBase
	{
		#region SortBy methods

		public virtual ScenarioCollection SortByScenarioId()
		{
			return SortByScenarioId(ListSortDirection.Ascending);
		}

		public virtual ScenarioCollection SortByScenarioId(ListSortDirection sortDirection)
		{
			// The comparer looks the property up by this string, which the compiler doesn't check
			// against Scenario's members.
			Sort(new EntityComparer<Scenario>("ScenarioId", sortDirection));
			return this;
		}

		public virtual ScenarioCollection SortByBudgetId()
		{
			return SortByBudgetId(ListSortDirection.Ascending);
		}

		public virtual ScenarioCollection SortByBudgetId(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Scenario>("BudgetId", sortDirection));
			return this;
		}

		public virtual ScenarioCollection SortByName()
		{
			return SortByName(ListSortDirection.Ascending);
		}

		public virtual ScenarioCollection SortByName(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Scenario>("Name", sortDirection));
			return this;
		}

		public virtual ScenarioCollection SortByFlags()
		{
			return SortByFlags(ListSortDirection.Ascending);
		}

		public virtual ScenarioCollection SortByFlags(ListSortDirection sortDirection)
		{
			Sort(new EntityComparer<Scenario>("Flags", sortDirection));
			return this;
		}

		#endregion

		#region Find methods

		public virtual Scenario FindByScenarioId(int scenarioId)
		{
			// ScenarioId is used as a key, so this returns one item rather than a collection.
			return Find(delegate (Scenario item) { return item.ScenarioId.Equals(scenarioId); });
		}

		public virtual ScenarioCollection FindByBudgetId(int budgetId)
		{
			// The as cast yields null instead of throwing if the filtered list is not a
			// ScenarioCollection.
			return FindAll(delegate (Scenario item) { return item.BudgetId.Equals(budgetId); }) as ScenarioCollection;
		}

		public virtual ScenarioCollection FindByName(string name)
		{
			return FindAll(delegate (Scenario item)
			{
				// A null Name matches only a null search value, and the reverse holds too.
				if (item.Name == null || name == null)
				{
					return (item.Name == null && name == null);
				}
				// Lowercasing and trimming make " Base " equal to "base".
				return item.Name.ToLower().Trim().Equals(name.ToLower().Trim());
			}) as ScenarioCollection;
		}

		public virtual ScenarioCollection FindByFlags(int flags)
		{
			// The comparison is exact: searching for 2 won't find Flags 6.
			return FindAll(delegate (Scenario item) { return item.Flags.Equals(flags); }) as ScenarioCollection;
		}

		#endregion
	}
}
