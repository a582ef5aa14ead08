namespace PrinoTia.ExpressBudget.Model.Entities.Collections
{
	/// <summary>
	/// This class is the base class for any <see cref="TransferCollection"/> class.
	/// </summary>
	public abstract class TransferCollectionBase : EntityList<Transfer>
	{
		/// <summary>
		/// Creates a new <see cref="TransferCollection"/> instance.
		/// </summary>
		protected override EntityList<Transfer> CreateList()
		{
			// Overridden so that list-producing operations in the base return the derived
			// TransferCollection type.
			return new TransferCollection();
		}
	}
}
