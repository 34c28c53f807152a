using System.Collections.Generic;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.Model.Packages;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging
{
	/// <summary>
	/// Interface for managing installed packages.
	/// </summary>
	public interface IInstalledPackagesManager
	{
		/// <summary>
		/// Gets installed packages.
		/// </summary>
		/// <returns>List of installed packages.</returns>
		IList<InstalledPackage> GetPackages();

		/// <summary>
		/// Saves new packages.
		/// </summary>
		/// <param name="package">The package.</param>
		void SavePackages(IEnumerable<IPackage> package);
	}
}
