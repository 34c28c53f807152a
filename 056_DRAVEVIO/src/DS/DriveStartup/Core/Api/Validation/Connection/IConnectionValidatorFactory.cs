using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection
{
	/// <summary>
	/// Validator factory interface.
	/// </summary>
	public interface IConnectionValidatorFactory
	{
		/// <summary>
		/// Returns validator for specified packages.
		/// </summary>
		/// <param name="packages">The packages.</param>
		/// <returns></returns>
		IConnectionValidator GetConnectionValidator(IPackage[] packages);
	}

	/// <summary>
	/// Abstract validator factory interface.
	/// </summary>
	public interface IAbstractConnectionValidatorFactory
	{
		/// <summary>
		/// Returns factory for specified packages.
		/// </summary>
		IConnectionValidatorFactory GetConnectionValidatorFactory(DriveStartupMode mode);
	}
}
