namespace DRAVEVIO.DS.DriveStartup.Core.Packages
{
    using Api.Packaging;
    using Api.Settings;
    using System;
    using System.Collections.Generic;
    using global::DRAVEVIO.Model.Packages;
    using global::DRAVEVIO.WizardEngine.Api.Packaging;
     
    /// <summary>
    /// Represents the installed packages manager that handles all the packages installed.
    /// </summary>
    public class InstalledPackagesManager : IInstalledPackagesManager
    {
        private readonly IAppDataSettingsProvider _settingsProvider;

        /// <summary>
        /// Initializes the InstalledPackagesManager instance.
        /// </summary>
        /// <param name="settingsProvider">The settings provider used to gets the Ds packages settings.</param>
        /// <exception cref="ArgumentNullException"><paramref name="settingsProvider"/> is null.</exception>
        public InstalledPackagesManager(IAppDataSettingsProvider settingsProvider)
        {
            if (settingsProvider == null)
            {
                throw new ArgumentNullException(nameof(settingsProvider));
            }
            _settingsProvider = settingsProvider;
        }

        /// <summary>
        /// Gets the list of the installed packages.
        /// </summary>
        public IList<InstalledPackage> GetPackages()
        {
            var settings = _settingsProvider.GetSettings();
            // The list is returned as held by the settings object, not copied.
            return settings.InstalledPackages;
        }

        /// <summary>
        /// Saves a list of packages for being used by the DS application.
        /// </summary>
        /// <param name="packages">The packages that should be saved.</param>
        public void SavePackages(IEnumerable<IPackage> packages)
        {
            var settings = _settingsProvider.GetSettings();

            // The stored list is replaced, not merged: packages left out of the argument are
            // dropped from the settings.
            settings.InstalledPackages.Clear();

            // Settings change only in memory until SaveSettings, so an exception while enumerating
            // leaves the saved list as it was, provided GetSettings returns a fresh copy.
            foreach (var package in packages)
            {
                // Only the file name and mode are persisted; Read later rebuilds the package from
                // these two values.
                var installedPackage = new InstalledPackage()
                {
                    Path = package.FileName,
                    Mode = package.Mode,
                };

                settings.InstalledPackages.Add(installedPackage);
            }

            _settingsProvider.SaveSettings(settings);
        }
    }
}
