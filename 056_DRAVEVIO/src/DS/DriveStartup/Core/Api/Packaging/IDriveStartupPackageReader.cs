using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.Model.Packages;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging
{
	/// <summary>
	/// Interface for base DS Package reaader.
	/// </summary>
	public interface IDriveStartupPackageReader
	{
		/// <summary>
		/// Reads the DS Package from file.
		/// </summary>
		/// <param name="fileName">The packege file name.</param>
		/// <returns>Collection of inner DS packages.
		/// There will be only one element for DS3 packages and several
		/// elements for DS4 packages.
		/// </returns>
		[System.Obsolete]
		DriveStartupPackage Read(string fileName);

		/// <summary>
		/// Reads the DS Package from file.
		/// </summary>
		/// <param name="installedPackage">The installed package object (model).</param>
		/// <returns>DriveStartupPackage object.</returns>
		DriveStartupPackage Read(InstalledPackage installedPackage);

		/// <summary>
		/// Reads the package.
		/// Returns empty list if the package is not in the DST 20 format.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns>List of packages.</returns>
		List<IPackage> TryRead(string fileName);
	}
}
