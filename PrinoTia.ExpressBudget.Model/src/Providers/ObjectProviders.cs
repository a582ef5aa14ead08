/*
 * Per-entity provider contracts built on IEntityProvider, each adding lookups by a foreign key or
 * date. Every lookup is offered both with and without an ITransactionManager. IDebitProvider
 * extends its base with a by-month query.
 */
using System;
using PrinoTia.ExpressBudget.Model.Entities;
using PrinoTia.ExpressBudget.Model.Entities.Collections;

namespace PrinoTia.ExpressBudget.Model.Providers
{
	public interface ICategoryGroupProviderBase : IEntityProvider<CategoryGroup, CategoryGroupCollection>			
	{   
		#region Custom Method Prototypes
		CategoryGroupCollection GetByBudgetId(int budgetId);

		CategoryGroupCollection GetByBudgetId(ITransactionManager transaction, int budgetId);
		#endregion
	}

    public interface ICategoryProviderBase : IEntityProvider<Category, CategoryCollection>			
	{   
		#region Custom Method Prototypes
		/// <summary>
		/// CategoryBase.GetByCategoryGroupId forwards here, passing a null transaction for its
		/// overload that takes no transaction.
		/// </summary>
		CategoryCollection GetByCategoryGroupId(int categoryGroupId);

		CategoryCollection GetByCategoryGroupId(ITransactionManager transaction, int categoryGroupId);

		CategoryCollection GetByBudgetId(int budgetId);

		CategoryCollection GetByBudgetId(ITransactionManager transaction, int budgetId);
		#endregion
	}

    public interface IDebitProviderBase : IEntityProvider<Debit, DebitCollection>			
	{   
		#region Custom Method Prototypes
		/// <summary>
		/// CategoryBase's DebitCollection getter calls the overload without a transaction to
		/// lazy-load debits, then sets each debit's CategoryIdSource.
		/// </summary>
		DebitCollection GetByCategoryId(int categoryId);

		DebitCollection GetByCategoryId(ITransactionManager transaction, int categoryId);

		DebitCollection GetByCategoryGroupId(int categoryGroupId);

		DebitCollection GetByCategoryGroupId(ITransactionManager transaction, int categoryGroupId);

		DebitCollection GetByBudgetId(int budgetId);

		DebitCollection GetByBudgetId(ITransactionManager transaction, int budgetId);

		DebitCollection GetByCategoryIdAndDate(int categoryId, DateTime date);

		DebitCollection GetByCategoryIdAndDate(ITransactionManager transaction, int categoryId, DateTime date);
		#endregion
	}
    
    public interface IDebitProvider : IDebitProviderBase 
    {
        #region Custom Method Prototypes
		/// <summary>
		/// This takes a DateTime as the month, alongside the exact-date lookup it inherits from
		/// IDebitProviderBase.
		/// </summary>
		DebitCollection GetByCategoryIdAndMonth(int categoryId, DateTime month);

		DebitCollection GetByCategoryIdAndMonth(ITransactionManager transaction, int categoryId, DateTime month);
		#endregion
    }

    public interface IDebtProviderBase : IEntityProvider<Debt, DebtCollection>			
	{   
		#region Custom Method Prototypes
		DebtCollection GetByScenarioId(int scenarioId);

		DebtCollection GetByScenarioId(ITransactionManager transaction, int scenarioId);
		#endregion
	}
    
    public interface IPaymentProviderBase : IEntityProvider<Payment, PaymentCollection>			
	{   
		#region Custom Method Prototypes
        PaymentCollection GetByScenarioId(int scenarioId);

        PaymentCollection GetByScenarioId(ITransactionManager transaction, int scenarioId);
		#endregion
	}
    
    public interface IScenarioProviderBase : IEntityProvider<Scenario, ScenarioCollection>			
	{   
		#region Custom Method Prototypes
		ScenarioCollection GetByBudgetId(int budgetId);

		ScenarioCollection GetByBudgetId(ITransactionManager transaction, int budgetId);
		#endregion
	}
}
