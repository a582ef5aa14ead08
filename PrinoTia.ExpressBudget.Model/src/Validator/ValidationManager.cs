using System;

namespace PrinoTia.ExpressBudget.Validator
{
	/// <summary>
	/// The program's registration client. It asks the licence service whether an e-mail and key
	/// are valid for this product version; only an accepted validation registers the program.
	/// </summary>
	public static class ValidationManager
	{
		private static bool isRegistered;

		/// <summary>
		/// Gets whether a validation has been accepted in this run.
		/// </summary>
		public static bool IsRegistered
		{
			get { return isRegistered; }
		}

		/// <summary>
		/// Validates the registration; throws <see cref="UnauthorizedAccessException"/> when the
		/// licence service refuses it.
		/// </summary>
		public static void Validate(string email, string key, string productVersion)
		{
			if (!new LicenceService.LicenceService().Validate(email, key, productVersion))
			{
				throw new UnauthorizedAccessException("The registration was refused.");
			}

			isRegistered = true;
		}
	}
}
