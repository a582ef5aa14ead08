/*
 * Declares the provider interfaces for the model's entities. IBudgetProvider reaches the generic
 * IEntityProvider over Budget and BudgetCollection through IBudgetProviderBase, and each other
 * interface adds nothing to its Base interface.
 */
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Providers
{
	public interface IBudgetProviderBase : IEntityProvider<Budget, BudgetCollection>
	{
	}

	public interface IBudgetProvider : IBudgetProviderBase
	{
	}

	public interface ICategoryProvider : ICategoryProviderBase
	{
	}

	public interface ICategoryGroupProvider : ICategoryGroupProviderBase
	{
	}

	public interface IDebtProvider : IDebtProviderBase
	{
	}

	public interface IPaymentProvider : IPaymentProviderBase
	{
	}

	public interface IScenarioProvider : IScenarioProviderBase
	{
	}
}
