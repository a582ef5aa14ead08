using System;

using PrinoTia.ExpressBudget.Model.DataModeling;

namespace PrinoTia.ExpressBudget.Model.Entities
{
	/// <summary>
	/// This class represents an object of type 'Scenario'.
	/// </summary>
	[Serializable]
	public class Scenario : ScenarioBase
	{
		#region Methods

		/// <summary>
		/// Gets the scenario model.
		/// </summary>
		/// <returns>Scenario Model Object</returns>
		public virtual ScenarioModel GetScenarioModel()
		{
			// Debts are loaded before payments, and both come from this scenario's lazy
			// collections.
			ScenarioModel scenarioModel = new ScenarioModel();
			scenarioModel.LoadDebts(this.DebtCollection);
			scenarioModel.LoadPayments(this.PaymentCollection);
			return scenarioModel;
		}
		#endregion
	}
}
