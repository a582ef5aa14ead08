/*
 * Gives the data layer one shared access point to its entity providers. The static Instance
 * property builds a single DALProvider on first read, under a lock. It takes its connection string
 * from GetConnectionString and its database type from settings. Each provider property passes its
 * cached field to InstantiateProvider, which builds the provider by reflection on first use or
 * updates its connection string when it differs, and the result is stored back into the field. One
 * lock object guards both singleton creation and provider creation. CreateTransaction hands out
 * new transaction managers on the same connection string and database type.
 */
using System;
using System.Web;
using System.Web.Configuration;
using PrinoTia.ExpressBudget.Model.Providers;

namespace PrinoTia.ExpressBudget.DataLayer.Providers
{
	public class DALProvider : IDALProvider
	{
		#region Fields.

		/// <summary>
		/// Set once by the constructor and handed to every provider and transaction this instance
		/// creates.
		/// </summary>
		private string connectionString;
		private string databaseType;
		/// <summary>
		/// Cached providers; each stays null until its property is read with a non-empty connection
		/// string, then is reused on later reads.
		/// </summary>
		private IBudgetProvider budgetProvider;
		private ICategoryProvider categoryProvider;
		private ICategoryGroupProvider categoryGroupProvider;
		private IDebitProvider debitProvider;
		private IDebtProvider debtProvider;
		private IPaymentProvider paymentProvider;
		private IScenarioProvider scenarioProvider;
		private ITransferProvider transferProvider;

		#endregion

		#region Constructors.

		/// <summary>
		/// Private, so instances are only built through Instance.
		/// </summary>
		private DALProvider(string connectionString, string databaseType)
		{
			this.connectionString	= connectionString;
			this.databaseType		= databaseType;
		}

		#endregion

		#region Static Members.

		/// <summary>
		/// Shared by Instance and, through SyncRoot, by every InstantiateProvider call, so
		/// singleton creation and provider creation take the same lock.
		/// </summary>
		static object syncRoot				= new object();
		private static DALProvider instance	= null;

		#endregion

		#region Properties.

		/// <summary>
		/// Gets a valid instance of DALProvider.
		/// </summary>
		public static DALProvider Instance
		{
			get
			{
				lock (syncRoot)
				{
					// The null check sits inside the lock, so two threads reading Instance at once
					// cannot both build an instance.
					if (instance == null)
					{
						// Both values are read once here; later changes to the settings do not
						// reach the existing instance.
						instance = new DALProvider(GetConnectionString(), DataLayer.Properties.Settings.Default.DatabaseType);
					}
				}
				return instance;
			}
		}

		public string ConnectionString
		{
			get { return this.connectionString; }
			private set { this.connectionString = value; }
		}

		protected virtual string DatabaseType
		{
			get { return this.databaseType; }
			private set { this.databaseType = value; }
		}

		protected object SyncRoot
		{
			get { return syncRoot; }
		}

		#endregion

		#region Provider Instances.

	
		public virtual IBudgetProvider BudgetProvider
		{
			get
			{
				// If the connection string is null or empty, the field comes back unchanged, which
				// is null before any successful creation.
				this.budgetProvider = (IBudgetProvider)InstantiateProvider(this.budgetProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.BudgetProvider));
				return this.budgetProvider;
			}
		}


		public virtual ICategoryProvider CategoryProvider
		{
			get
			{
				this.categoryProvider = (ICategoryProvider)InstantiateProvider(this.categoryProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.CategoryProvider));
				return this.categoryProvider;
			}
		}


		public virtual ICategoryGroupProvider CategoryGroupProvider
		{
			get
			{
				this.categoryGroupProvider = (ICategoryGroupProvider)InstantiateProvider(this.categoryGroupProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.CategoryGroupProvider));
				return this.categoryGroupProvider;
			}
		}


		public virtual IDebitProvider DebitProvider
		{
			get
			{
				this.debitProvider = (IDebitProvider)InstantiateProvider(this.debitProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.DebitProvider));
				return this.debitProvider;
			}
		}


		public virtual IDebtProvider DebtProvider
		{
			get
			{
				this.debtProvider = (IDebtProvider)InstantiateProvider(this.debtProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.DebtProvider));
				return this.debtProvider;
			}
		}


		public virtual IPaymentProvider PaymentProvider
		{
			get
			{
				this.paymentProvider = (IPaymentProvider)InstantiateProvider(this.paymentProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.PaymentProvider));
				return this.paymentProvider;
			}
		}


		public virtual IScenarioProvider ScenarioProvider
		{
			get
			{
				this.scenarioProvider = (IScenarioProvider)InstantiateProvider(this.scenarioProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.ScenarioProvider));
				return this.scenarioProvider;
			}
		}


		public virtual ITransferProvider TransferProvider
		{
			get
			{
				this.transferProvider = (ITransferProvider)InstantiateProvider(this.transferProvider, SyncRoot, ConnectionString, DatabaseType, typeof(PrinoTia.ExpressBudget.DataLayer.Providers.TransferProvider));
				return this.transferProvider;
			}
		}

		/// <summary>
		/// Returns provider untouched when connectionString is null or empty. Otherwise a null
		/// provider is replaced by a new providerType, built through its public constructor taking
		/// (connectionString, databaseType), and an existing provider whose ConnectionString
		/// differs is given the new string. The outer comparison lets the lock be skipped when
		/// nothing needs doing. Because of the as cast, a providerType that does not implement
		/// IEntityProvider&lt;T, Y&gt; yields null.
		/// </summary>
		public static IEntityProvider<T, Y> InstantiateProvider<T, Y>(IEntityProvider<T, Y> provider, object syncRoot, string connectionString, string databaseType, Type providerType)
			where T : Model.Entities.Base.Entity
			where Y : Model.Entities.Collections.EntityList<T>, new()
		{
			if (connectionString != null && connectionString.Length > 0)
			{
				if (provider == null || !provider.ConnectionString.Equals(connectionString))
				{
					lock (syncRoot)
					{
						if (provider == null)
							provider = providerType.GetConstructor(new Type[] {typeof (string), typeof (string)}).Invoke(new object[] {connectionString, databaseType}) as IEntityProvider<T, Y>;
						else if (!provider.ConnectionString.Equals(connectionString))
							provider.ConnectionString = connectionString;
					}
				}
			}

			return provider;
		}

		/// <summary>
		/// Every call returns a new TransactionManager; the caller begins, commits or rolls it
		/// back, as DeepSave in ScenarioProviderBase does.
		/// </summary>
		public virtual ITransactionManager CreateTransaction()
		{
			return new TransactionManager(this.connectionString, this.databaseType);
		}

		#endregion

		#region Private Methods.

		private static string GetConnectionString()
		{
			// Inside a web request the name in ActiveConnection selects an entry from the root
			// web.config connection strings; elsewhere it names a setting whose value is the
			// string itself.
			if (HttpContext.Current != null)
			{
				return WebConfigurationManager.OpenWebConfiguration("~").
											   ConnectionStrings.ConnectionStrings[DataLayer.Properties.Settings.Default.ActiveConnection].
											   ConnectionString;
			}
			else
			{
				return DataLayer.Properties.Settings.Default[DataLayer.Properties.Settings.Default.ActiveConnection];
			}	
		}

		#endregion
	}
}
