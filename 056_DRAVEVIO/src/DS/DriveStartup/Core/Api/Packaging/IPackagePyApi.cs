using System;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging
{
	/// <summary>
	/// Contract for Python plugins API.
	/// </summary>
	public interface IPackagePyApi : IPackage, IDisposable
	{
		/// <summary>
		/// Gets or sets the command line details.
		/// </summary>
		/// <value>
		/// The command line details.
		/// </value>
		ApplicationConfiguration ApplicationConfiguration { get; set; }

		/// <summary>
		/// Gets or sets a <see cref="bool"/>, determining whether <see cref="PackageMultiplicity.Multiple"/> Python package can be setup as a master package.
		/// </summary>
		bool? CanBeMaster { get; set; }

		/// <summary>
		/// Gets or sets the drive type.
		/// </summary>
		/// <value>
		/// The drive type.
		/// </value>
		string DriveType { get; set; }

		/// <summary>
		/// Gets or sets whether the <see cref="PackageMultiplicity.Multiple" />  plugin can be setup as master.
		/// </summary>
		bool Multipackage { get; set; }

		/// <summary>
		/// Gets or sets the multiplicity which determines whether multiple packages can be set up.
		/// </summary>
		int Multiplicity { get; set; }

		/// <summary>
		/// Gets the software packages available in the Package.
		/// </summary>
		SoftwarePackage[] SoftwarePackages { get; set; }

		/// <summary>
		/// Gets the Python command by key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>Found Python command</returns>
		string GetCommand(string key);

		/// <summary>
		/// Determines whether package has user defined commands.
		/// </summary>
		/// <returns>True, if there are commands, false otherwise.
		/// </returns>
		bool HasCommands();
	}
}
