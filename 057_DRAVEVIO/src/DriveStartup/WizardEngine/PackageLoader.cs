/*
 * Validates a set of package information entries, passes all of them to every registered package
 * configurable in execution order, and returns the entries' packages that are DriveStartupPackage
 * instances. Load validates first and then configures. If a configurable throws, those already
 * configured are unconfigured in reverse order and the exception is rethrown. Unload, also reached
 * through Dispose, unconfigures every configurable and only logs failures. The configurables and
 * logger are shared by these calls until disposal clears them.
 */
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DRAVEVIO.DriveStartup.Packaging;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.WizardEngine.Api.Packaging;
    using DRAVEVIO.WizardEngine.Api.ProjectManagement;

    public class PackageLoader
         : IPackageLoader<DriveStartupPackage, PackageInformation>, IDisposable
    {
        private IDSLoggerManager loggerManager;
        /// <summary>
        /// Configure walks this sequence through OrderByExecution, while Unload walks it in its own
        /// enumeration order.
        /// </summary>
        private IEnumerable<IPackageConfigurable<PackageInformation>> packageConfigurables;

        public PackageLoader(IEnumerable<IPackageConfigurable<PackageInformation>> packageConfigurables, IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            this.packageConfigurables = packageConfigurables;
        }

        public DriveStartupPackage[] Load(params PackageInformation[] packageInformation)
        {
            ValidatePackageInformation(packageInformation);

            // Packages are read from each entry before configuration runs.
            var packages = packageInformation
                                .Select(pi => pi.Package)
                                .ToArray();

            ConfigurePackages(packageInformation);

            // Entries holding some other package type are dropped here, so three entries with one
            // non-DriveStartupPackage yield a two-element array.
            return packages.OfType<DriveStartupPackage>().ToArray();
        }

        public void Unload()
        {
            // Every configurable is visited, including any that were never configured, and one
            // that throws is logged so the loop continues with the rest.
            foreach (var packageConfigurable in this.packageConfigurables)
            {
                try
                {
                    packageConfigurable.Unconfigure();
                }
                catch (Exception ex)
                {
                    this.loggerManager.LogError("Error in Package '" + packageConfigurable + "' when unconfiguring, ex: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Verify the rules for packages informations. Throws the appropriated exception when one rule is not followed.
        /// </summary>
        /// <param name="packageInfos">Package informations to verify.</param>
        private void ValidatePackageInformation(params PackageInformation[] packageInfos)
        {
            if (packageInfos == null)
            {
                throw new ArgumentNullException(nameof(packageInfos));
            }

            if (packageInfos.Length == 0)
            {
                throw new ArgumentException("There should be at least one package information.", nameof(packageInfos));
            }

            // At least one primary entry is required; more than one is not rejected here.
            var countPrimary = packageInfos.Count(p => p.IsPrimary);

            if (countPrimary == 0)
            {
                throw new ArgumentException("There should be one primary package.", nameof(packageInfos));
            }

            // This runs after the primary check, so input with no primary and a null package
            // reports the primary error. The message joins the PackageVersion of each entry whose
            // Package is null.
            if (packageInfos.Count(p => p.Package == null) > 0)
            {
                var missingPackages = packageInfos.Where(p => p.Package == null);
                var packageNames = string.Join(", ", missingPackages.Select(p => p.PackageVersion).ToArray());
                throw new InvalidOperationException("The packages are not considered valid. If not primary make ensure there is one version to be loaded: " + packageNames);
            }
        }

        private void ConfigurePackages(params PackageInformation[] packageInfos)
        {
            Stack<IPackageConfigurable<PackageInformation>> configuredPackages = null;

            // A stack makes the rollback enumerate in reverse, last configured first: after A then
            // B succeed and C fails, B is unconfigured before A.
            configuredPackages = new Stack<IPackageConfigurable<PackageInformation>>();

            using (var orderedPackageConfigurables = this.packageConfigurables.OrderByExecution().GetEnumerator())
            {
                while (orderedPackageConfigurables.MoveNext())
                {
                    var packageConfigurable = orderedPackageConfigurables.Current;

                    try
                    {
                        this.loggerManager.LogImportantInfo("Configuring package configurable " + packageConfigurable + ".");

                        packageConfigurable.Configure(packageInfos);
                        // The push happens only after Configure returns, so a configurable whose
                        // Configure throws is not included in the rollback.
                        configuredPackages.Push(packageConfigurable);
                    }
                    catch (Exception ex)
                    {
                        this.loggerManager.LogError(ex, "Configuring package configurable " + packageConfigurable + " failed, ex: " + ex.Message);
                        // Unconfigure calls in this rollback are not wrapped in a try block,
                        // unlike those in Unload.
                        UnconfigurePackages(configuredPackages);
                        // A bare throw rethrows the original exception with its stack trace
                        // intact.
                        throw;
                    }
                }
            }
        }

        private void UnconfigurePackages(IEnumerable<IPackageConfigurable<PackageInformation>> packageConfigurables)
        {
            foreach (var configurable in packageConfigurables)
            {
                this.loggerManager.LogImportantInfo($"Unconfiguring package configurable {configurable}.");
                configurable.Unconfigure();
            }
        }

        #region IDisposable

        /// <summary>
        /// Gets a value indicating whether is disposed.
        /// </summary>
        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing"> The disposing. </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                // Unload and the logger reset run only on the explicit Dispose path, while the
                // configurables are released on either path.
                if (disposing)
                {
                    // Dispose/clean up managed objects
                    Unload();
                    loggerManager = null;
                }

                this.packageConfigurables = null;
                // Setting the flag makes a second Dispose call do nothing, so Unload is not
                // repeated.
                this.IsDisposed = true;
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because the cleanup above has already run.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
