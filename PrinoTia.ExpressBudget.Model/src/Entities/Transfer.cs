namespace PrinoTia.ExpressBudget.Model.Entities
{
	using System;

	/// <summary>
	/// Class that represents the database table Transfer.
	/// </summary>
	[Serializable]
	public class Transfer : TransferBase
	{
	}
}
