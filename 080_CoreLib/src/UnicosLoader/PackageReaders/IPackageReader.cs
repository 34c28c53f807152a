namespace Core.Lib.UnicosLoader.PackageReaders
{
    using Core.Lib.UnicosLoader.Models;

    /// <summary>
    /// Interface for package readers. the <see cref="IPackageReader"/> makes packages loading library independent
    /// </summary>
    public interface IPackageReader
    {
        /// <summary>
        /// Determines is the package is compatible with the current library ot not.
        /// </summary>
        /// <param name="packageFileName">The package file name.</param>
        /// <returns>The result of the determination.</returns>
        OperationResult IsPackageCompatible(string packageFileName);
        
        /// <summary>
        /// Reads the package.
        /// </summary>
        /// <param name="packageFileName">The package file name.</param>
        /// <returns>The package's content</returns>
        LpPackageInfo ReadPackageInfo(string packageFileName);
    }
}
