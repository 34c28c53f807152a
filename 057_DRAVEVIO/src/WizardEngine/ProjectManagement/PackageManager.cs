/*
 * Tracks the packages of a wizard project in two bindable lists: one holds every package read,
 * possibly several per file, and the other holds one entry per added file. Packages come in from a
 * file through the package reader, directly as objects, or from the installed packages manager via
 * ReadInstalledPackages, which rebuilds both lists. Each add rejects a clash of file name or
 * version before changing either list, and each mutation raises PropertyChanged for Packages.
 * IsSaved compares the current file names with the installed package paths, and SavePackages hands
 * the full list back to the installed packages manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.Steps;
using Core.Lib.Extensions;
using IDriveStartupModeProvider = DRAVEVIO.DS.DriveStartup.Core.Api.IDriveStartupModeProvider;

namespace DRAVEVIO.WizardEngine.ProjectManagement
{
    public class PackageManager : IPackageManagementService, INotifyPropertyChanged, IDisposable
    {
        #region Private fields

        private IDriveStartupModeProvider _driveStartupModeProvider;
        private IInstalledPackagesManager _installedPackagesManager;
        private IDriveStartupPackageReader _packageReader;
        /// <summary>
        /// One entry per added file, the first package read from it, so the file shows once even
        /// when it holds several packages.
        /// </summary>
        private BindingList<IPackage> _packages;
        /// <summary>
        /// Every package read from every file; duplicate checks, mode lookups, IsSaved and
        /// SavePackages all work on this list.
        /// </summary>
        private BindingList<IPackage> _packagesByStepDefinition;
        private IDSLoggerManager _loggerManager;

        #endregion

        public PackageManager(IDriveStartupPackageReader packageReader, IInstalledPackagesManager installedPackagesManager, IDriveStartupModeProvider driveStartupModeProvider, IDSLoggerManager loggerManager)
        {
            _loggerManager = loggerManager;
            _driveStartupModeProvider = driveStartupModeProvider;
            _packageReader = packageReader;
            _installedPackagesManager = installedPackagesManager;
            _packagesByStepDefinition = new BindingList<IPackage>();
            _packages = new BindingList<IPackage>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsSaved
        {
            get
            {
                // Both sides are lowercased and made distinct, so the check is a case-insensitive
                // set comparison: installed {a.pkg, B.pkg} and current {A.pkg, b.pkg, b.pkg} give
                // 2 and 2 names and an intersection of 2, so the result is true.
                var installedPkgs = _installedPackagesManager.GetPackages().Select(x => x.Path.ToLower()).Distinct().ToList();
                var currentPackagesFilenames = _packagesByStepDefinition.Select(x => x.FileName.ToLower()).Distinct().ToList();

                // Distinct sets of different size can never be equal, so this exits early.
                if (installedPkgs.Count != currentPackagesFilenames.Count)
                {
                    return false;
                }

                // With equal distinct counts, a full intersection means both sets hold exactly the
                // same names.
                return installedPkgs.Intersect(currentPackagesFilenames).Count() == installedPkgs.Count;
            }
        }

        public IWizardMessageLogger MessageLogger { get; set; }

        public IEnumerable<IPackage> Packages => _packages;

        public IEnumerable<IPackage> PackagesByStepDefinition => _packagesByStepDefinition;

        public ParametersDescriptionProviderFactory ParametersDescriptionProviderFactory { get; set; }

        protected bool IsDisposed { get; private set; }

        /// <summary>
        /// Reads <see cref="IPackage"/>s from a file containing serialized instances.
        /// </summary>
        /// <param name="fileName">The file path</param>
        public List<IPackage> ReadPackagesFromFile(string fileName)
        {
            var packages = _packageReader.TryRead(fileName);

            // An empty result counts as a failed read, which lets the Add methods call First on
            // what this returns.
            if (!packages.Any())
            {
                throw new ApplicationException(string.Format(Translator.Translate(StringResourcesKeys.Generic_ErrorReading), fileName));
            }

            return packages;
        }

        public IPackage AddPackages(List<IPackage> packages)
        {
            // Intersect yields the already held packages whose FileName matches a new one, once
            // per name; the query is lazy and runs again on each Any, Count and First below.
            var samePackageFileName = _packagesByStepDefinition.Intersect(packages, new LINQExtensions.KeyComparer<IPackage, string>(pkg => pkg.FileName)).Select(pkg => pkg.FileName);
            if (samePackageFileName.Any())
            {
                var errorMsg = string.Format(Translator.Translate(StringResourcesKeys.PackageManager_DuplicatedPackagesIds));

                if (samePackageFileName.Count() == 1)
                {
                    errorMsg = string.Format(Translator.Translate(StringResourcesKeys.PackageManager_DuplicatedPackagesIds), samePackageFileName.First());
                }
                else
                {
                    // Several clashing names are joined as a', 'b before being put into the
                    // translated message.
                    errorMsg = string.Format(Translator.Translate(StringResourcesKeys.PackageManager_DuplicatedPackagesIds), string.Join("', '", samePackageFileName.ToArray()));
                }
                throw new InvalidOperationException(errorMsg);
            }


            // The version check runs only after the file name check passes; either check throws
            // before any list is touched, so a rejected batch leaves both lists unchanged.
            var samePackageVersion = _packagesByStepDefinition.Intersect(packages, new LINQExtensions.KeyComparer<IPackage, string>(p => p.Version)).Select(pkg => pkg.Version);

            if (samePackageVersion.Any())
            {
                var errorText = StringResourcesKeys.PackageManager_PackageAlreadyExists;

                if (samePackageVersion.Count() == 1)
                {
                    errorText = string.Format(Translator.Translate(StringResourcesKeys.PackageManager_PackageAlreadyExists_List), samePackageVersion.First());
                }
                else
                {
                    errorText = string.Format(Translator.Translate(StringResourcesKeys.PackageManager_PackageAlreadyExists_Additional), string.Join("', '", samePackageVersion.ToArray()));
                }
                throw new InvalidOperationException(errorText);
            }

            // The whole batch goes into the full list, but only its first package goes into the
            // per-file list. An empty batch passes both checks, adds nothing, and then First
            // throws.
            _packagesByStepDefinition.AddRange(packages);

            var firstAddedPackage = packages.First();

            _packages.Add(firstAddedPackage);

            RaiseProperty(nameof(Packages));

            return firstAddedPackage;
        }

        public IPackage AddPackage(IPackage package)
        {
            var fileName = package.FileName;

            // string.Equals here is ordinal and case-sensitive, unlike the lowercased comparison
            // in IsSaved.
            if (_packagesByStepDefinition.Any(x => string.Equals(x.FileName, fileName)))
            {
                throw new InvalidOperationException(string.Format(Translator.Translate(StringResourcesKeys.PackageManager_DuplicatedPackagesIds), fileName));
            }

            if (_packagesByStepDefinition.Any(q => string.Equals(q.Version, package.Version)))
            {
                // The message is formatted with the existing package that holds the same version,
                // not with the version string.
                throw new InvalidOperationException(string.Format(Translator.Translate(StringResourcesKeys.PackageManager_PackageAlreadyExists_List), _packagesByStepDefinition.First(q => string.Equals(q.Version, package.Version))));
            }

            // The same instance goes into both lists, as a file that yields one package.
            _packagesByStepDefinition.Add(package);
            _packages.Add(package);
            RaiseProperty(nameof(Packages));

            return package;
        }

        public IPackage AddPackage(string fileName)
        {
            // The name is checked before the file is read, so a duplicate never costs a read; the
            // given path is compared with stored FileName values.
            if (_packagesByStepDefinition.Any(x => string.Equals(x.FileName, fileName)))
            {
                throw new InvalidOperationException(string.Format(Translator.Translate(StringResourcesKeys.PackageManager_DuplicatedPackagesIds), fileName));
            }

            // Throws ApplicationException when the file yields no packages, so First below always
            // has an element.
            var packages = ReadPackagesFromFile(fileName);

            var samePackageVersion = _packagesByStepDefinition.Intersect(packages, new LINQExtensions.KeyComparer<IPackage, string>(pkg => pkg.Version)).Select(pkg => pkg.Version);
            if (samePackageVersion.Any())
            {
                var errorText = StringResourcesKeys.PackageManager_PackageAlreadyExists;

                if (samePackageVersion.Count() == 1)
                {
                    errorText = string.Format(Translator.Translate(StringResourcesKeys.PackageManager_PackageAlreadyExists_List), samePackageVersion.First());
                }
                else
                {
                    errorText = string.Format(Translator.Translate(StringResourcesKeys.PackageManager_PackageAlreadyExists_Additional), string.Join("', '", samePackageVersion.ToArray()));
                }
                throw new InvalidOperationException(errorText);
            }

            _packagesByStepDefinition.AddRange(packages);

            var package = packages.First();
            _packages.Add(package);

            RaiseProperty(nameof(Packages));
            return package;
        }

        public IPackage GetPackageByVersion(string version)
        {
            // Both the version and the current mode must match; GetCurrentMode is asked for each
            // element tested, and null comes back when none matches.
            return _packagesByStepDefinition.FirstOrDefault(p => p.Version == version && p.Mode == _driveStartupModeProvider.GetCurrentMode());
        }

        /// <summary>
        /// Returns the packages of the current mode.
        /// </summary>
        public IList<IPackage> GetPackagesForCurrentMode()
        {
            var currentMode = _driveStartupModeProvider.GetCurrentMode();
            return _packagesByStepDefinition.Where(x => x.Mode == currentMode).ToList();
        }

        public void ReadInstalledPackages()
        {
            // Both lists are cleared first, so packages that fail to read are simply missing from
            // the rebuilt lists.
            _packagesByStepDefinition.Clear();
            _packages.Clear();

            foreach (var pkg in _installedPackagesManager.GetPackages())
            {
                try
                {
                    // Each package is read inside its own try, so one bad package is logged and
                    // skipped while the rest still load.
                    var driveStartupPackage = _packageReader.Read(pkg);                        
                    _packagesByStepDefinition.Add(driveStartupPackage);
                }
                catch (Exception ex)
                {
                    _loggerManager.LogError(ex);
                    // The message logger is optional; when it is unset the error only reaches the
                    // logger manager.
                    MessageLogger?.AddError(string.Format(Translator.Translate(StringResourcesKeys.PackageManager_ErrorWhileReadingPackageMessage), pkg.Path, ex.Message));
                }
            }

            // Grouping by FileName keeps the first package read from each file, in read order,
            // matching what the Add methods put into the per-file list.
            _packages.AddRange(_packagesByStepDefinition.GroupBy(pkg => pkg.FileName).Select(g => g.FirstOrDefault()).Where(pkg => pkg != null));

            // A single notification follows the whole rebuild rather than one per package.
            RaiseProperty(nameof(Packages));
        }

        /// <summary>
        /// Removes all packages.
        /// </summary>
        public void RemoveAllPackages()
        {
            _packagesByStepDefinition.Clear();
            _packages.Clear();

            RaiseProperty(nameof(Packages));
        }

        /// <summary>
        /// Removes all packages that have the file name of the given package.
        /// </summary>
        public void RemoveSimilarPackages(IPackage package)
        {
            // The matches are copied with ToList because removing from the list while enumerating
            // it directly would throw.
            var packages = _packagesByStepDefinition.Where(x => x.FileName == package.FileName).ToList();

            foreach (var pkg in packages)
            {
                _packagesByStepDefinition.Remove(pkg);
                // Packages that were never in the per-file list make Remove do nothing, so
                // removing every match from both lists is fine.
                _packages.Remove(pkg);
            }

            RaiseProperty(nameof(Packages));
        }

        public void SavePackages()
        {
            // The full list is saved, not the per-file list, so every package read from a file is
            // written back.
            _installedPackagesManager.SavePackages(_packagesByStepDefinition);
        }

        private void RaiseProperty(string prop)
        {
            // Every caller passes nameof(Packages); changes to PackagesByStepDefinition and
            // IsSaved are announced only through this one property name.
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(prop));
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated call returns here, so disposing twice does nothing.
            if (IsDisposed)
            {
                return;
            }

            // With disposing false nothing is released and IsDisposed stays false.
            if (disposing)
            {
                // Both lists are cleared and set to null, so after disposal Packages returns null
                // and the methods that use the lists throw NullReferenceException.
                if (_packages != null)
                {
                    _packages.Clear();
                    _packages = null;
                }

                if (_packagesByStepDefinition != null)
                {
                    _packagesByStepDefinition.Clear();
                    _packagesByStepDefinition = null;
                }

                if (_installedPackagesManager != null)
                {
                    _installedPackagesManager = null;
                }

                if (_driveStartupModeProvider != null)
                {
                    _driveStartupModeProvider = null;
                }

                if (_packageReader != null)
                {
                    _packageReader = null;
                }

                if(_loggerManager != null)
                {
                    _loggerManager = null;
                }

                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            // Runs the managed cleanup through the virtual overload so that derived classes can
            // add their own.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
