namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// Base class for collections of payments.
	/// </summary>
	public abstract class PaymentCollectionBase : EntityList<Payment>
	{
		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns></returns>
		protected override EntityList<Payment> CreateList()
		{
			// Keeps FindAll results typed as PaymentCollection.
			return new PaymentCollection();
		}
	}
}
