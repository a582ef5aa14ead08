/*
 * Groups one provider per entity with the connection string and a transaction factory.
 * ServiceLocator loads an implementation by reflection and forwards its properties and
 * CreateTransaction to it.
 */
namespace PrinoTia.ExpressBudget.Model.Providers
{
	public interface IDALProvider
	{
	    #region Properties
        IBudgetProvider BudgetProvider { get; }

		ICategoryProvider CategoryProvider { get; }
		
		ICategoryGroupProvider CategoryGroupProvider { get; }
		
		IDebitProvider DebitProvider { get; }
		
		IDebtProvider DebtProvider { get; }
		
		IPaymentProvider PaymentProvider { get; }
		
		IScenarioProvider ScenarioProvider { get; }
		
		ITransferProvider TransferProvider { get; }

	    string ConnectionString { get; }
        #endregion

		ITransactionManager CreateTransaction(); 
	}
}
