using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation
{
	/// <summary>
	/// Interface package validator.
	/// </summary>
	public interface IPackageValidator
	{
		/// <summary>
		/// Validates the specified package.
		/// </summary>
		/// <param name="package">The package.</param>
		/// <returns>True if the package passed validation; otherwise false.</returns>
		bool Validate(DriveStartupPackage package);
	}
}
