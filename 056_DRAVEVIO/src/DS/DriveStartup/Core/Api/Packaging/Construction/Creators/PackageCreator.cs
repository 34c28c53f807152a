/*
 * Base for objects that build a DriveStartupPackage from a file path.
 */
using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators
{
	public abstract class PackageCreator
	{
		public abstract DriveStartupPackage BuildPackage(string packageFilePath);
	}
}
