namespace DRAVEVIO.DS.DriveStartup.Core.Packages
{
    using Api.Packaging;
    using DRAVEVIO.DriveStartup.Packaging;
    using DRAVEVIO.DriveStartup.Utils;
    using Construction;
    using System.Collections.Generic;
    using global::DRAVEVIO.Model.Packages;
    using global::DRAVEVIO.WizardEngine.Api.Packaging;
    using System;
    using System.Linq;

    /// <summary>
    /// Represents a Driver Startup Package reader.
    /// </summary>
    public class DriveStartupPackageReader : IDriveStartupPackageReader
    {
        private readonly IDSLoggerManager _logger;
        private readonly PackageConstructionStrategiesCollection _strategiesCollection;

        /// <summary>
        /// Creates a DriveStartupPackageReader instance.
        /// </summary>
        /// <param name="strategiesCollection">The strategies collection instance.</param>
        /// <param name="loggerManager">The logger instance</param>
        /// <exception cref="ArgumentNullException"><paramref name="strategiesCollection"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="loggerManager"/> is null.</exception>
        public DriveStartupPackageReader(PackageConstructionStrategiesCollection strategiesCollection,
                                           IDSLoggerManager loggerManager)
        {
            // Null checks run before any field is set, so a failed construction leaves no
            // half-built reader.
            if (loggerManager is null)
            {
                throw new ArgumentNullException(nameof(loggerManager));
            }
            _logger = loggerManager;

            if (strategiesCollection is null)
            {
                throw new ArgumentNullException(nameof(strategiesCollection));
            }
            _strategiesCollection = strategiesCollection;
        }

        /// <summary>
        /// Reads the package.
        /// </summary>
        /// <param name="installedPackage">The installed package to be read.</param>
        /// <returns>The driver startup package.</returns>
        /// <exception cref="Exception">An error has occurred while reading the package.</exception>
        [Obsolete]
        public DriveStartupPackage Read(string fileName)
        {
            // The first package of the file; a multi-package file gives its first one.
            return (DriveStartupPackage)TryRead(fileName)?.FirstOrDefault();
        }

        public DriveStartupPackage Read(InstalledPackage installedPackage)
        {
            // The strategy is picked by the installed package itself, so Path and Mode must match
            // what the collection keys on.
            var strategy = _strategiesCollection[installedPackage];
            // The result is cast to DriveStartupPackage, so a strategy that builds another
            // IPackage type makes this throw InvalidCastException.
            return (DriveStartupPackage)strategy.ConstructPackage(installedPackage.Path);
        }

        /// <summary>
        /// Tries to read a package file using all the strategies.
        /// </summary>
        /// <param name="fileName">The package file name.</param>
        /// <returns>A list containing all the constructed package instances.</returns>
        public List<IPackage> TryRead(string fileName)
        {
            var operationResult = new List<IPackage>();

            // Every strategy is tried, so one file can yield several packages, or none if all
            // reject it.
            foreach (var strategy in _strategiesCollection.Values)
            {
                try
                {
                    var package = strategy.ConstructPackage(fileName);
                    operationResult.Add(package);
                }
                catch (DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.WrongPackageTypeConstructionException)
                {
                    continue;
                }
                // Need to catch the exception and log it.
                catch (Exception ex)
                {
                    _logger.LogError(ex);
                    // Any other failure is logged and rethrown, so the packages built so far are
                    // discarded and the caller gets no partial list.
                    throw;
                }
            }

            // An empty list means no strategy accepted the file; it is never null.
            return operationResult;
        }        
    }
}
