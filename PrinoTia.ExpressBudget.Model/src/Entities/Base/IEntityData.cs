namespace PrinoTia.ExpressBudget.Model.Entities.Base
{
	/// <summary>
	/// The field values of an entity, copied for its change backup.
	/// </summary>
	public interface IEntityData
	{
		object Clone();
	}
}
