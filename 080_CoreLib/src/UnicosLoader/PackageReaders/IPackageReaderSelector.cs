namespace Core.Lib.UnicosLoader.PackageReaders
{
    /// <summary>
    /// Interface for selectors for package readers.
    /// </summary>
    public interface IPackageReaderSelector
    {
        /// <summary>
        /// Gets the best matching reader implementation for the file
        /// </summary>
        /// <param name="packageFileName">File to the the reader for.</param>
        /// <returns>The package's content</returns>
        IPackageReader GetReader(string packageFileName);
    }
}
