/*
 * ServiceLocator is a lazily created singleton. It finds the data-layer provider by its
 * assembly-qualified type name, reads that type's static Instance property, and exposes each
 * entity provider and CreateTransaction by forwarding to it. Entities call it for lazy loading and
 * saving.
 */
using System;

using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.Model
{
	public class ServiceLocator
	{
		#region Singleton
		private static ServiceLocator instance = null;
		private static object syncRoot = new object();

		private ServiceLocator()
		{
			InitializeProviders();
		}
        
        private void InitializeProviders()
        {
            // Type.GetType returns null when the assembly or type cannot be resolved, and the
            // chained GetProperty call then throws. The as cast gives null if the object is not an
            // IDALProvider.
            this.dalProvider = Type.GetType("PrinoTia.ExpressBudget.DataLayer.Providers.DALProvider, DataLayer")
                                .GetProperty("Instance")
                                .GetValue(null, null) as IDALProvider;
        }

		/// <summary>
		/// Gets the Singleton instance of this class
		/// </summary>
		public static ServiceLocator Instance 
		{
			get
			{
				// Double-checked locking: the outer check skips the lock once the instance exists,
				// and the inner check stops a thread that waited on the lock from building a
				// second instance. If the constructor throws, instance stays null and the next
				// access tries again.
				if(instance == null)
				{
					lock(syncRoot)
					{
						if(instance == null) instance = new ServiceLocator();
					}
				}
				return instance;	
			}		
		}
		#endregion

        #region Private Members
        private IDALProvider dalProvider;
        #endregion

        #region Public Properties
        public virtual IBudgetProvider BudgetProvider
        {
            // Every property reads through dalProvider on each call and caches nothing here.
            get { return this.dalProvider.BudgetProvider; }
        }

        public virtual ICategoryProvider CategoryProvider
        {
            get { return this.dalProvider.CategoryProvider; }
        }

        public virtual ICategoryGroupProvider CategoryGroupProvider
        {
            get { return this.dalProvider.CategoryGroupProvider; }
        }

        public virtual IDebitProvider DebitProvider
        {
            get { return this.dalProvider.DebitProvider; }
        }

        public virtual IDebtProvider DebtProvider
        {
            get { return this.dalProvider.DebtProvider; }
        }

        public virtual IPaymentProvider PaymentProvider
        {
            get { return this.dalProvider.PaymentProvider; }
        }

        public virtual IScenarioProvider ScenarioProvider
        {
            get { return this.dalProvider.ScenarioProvider; }
        }

        public virtual ITransferProvider TransferProvider
        {
            get { return this.dalProvider.TransferProvider; }
        }
        #endregion

	    public virtual ITransactionManager CreateTransaction()
		{
			return this.dalProvider.CreateTransaction();
		}
	}
}
