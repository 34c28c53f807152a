/*
 * Base for strategies that produce a DriveStartupPackage from a file path.
 */
using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Strategies
{
    public abstract class PackageConstructionStrategy
    {
        public abstract DriveStartupPackage ConstructPackage(string filePath);
    }
}
