namespace Core.Lib.UnicosLoader.NativeWrappers
{
    using System;

    /// <summary>
    /// Base interface for a native Unicos Loading Package
    /// wrapper.
    /// </summary>
    public interface IBaseUnicosLoadingPackage
       : IDisposable
    {
        /// <summary>
        /// Indicates that the Unicos Loading Package is
        /// well formatted, can be used for further
        /// operations.
        /// </summary>
        bool IsPackageCorrect { get; }

        /// <summary>
        /// Returns with the error description text for
        /// the initialization error.
        /// </summary>
        string PackageInitializationError { get; }

        /// <summary>
        /// Returns with the error code for
        /// the initialization error.
        /// </summary>
        int PackageInitializationErrorCode { get; }

        /// <summary>
        /// Returns with the version of the Unicos Tools Library.
        /// </summary>
        Version UnicosToolsLibraryVersion { get; }

        /// <summary>
        /// Fetches with the given error code's description text
        /// from the Unicos Tools Library.
        /// </summary>
        /// <param name="errorCode">Error code to be resolved.</param>
        /// <returns>Error code's description text.</returns>
        string GetErrorCodeText(ushort errorCode);
    }
}
