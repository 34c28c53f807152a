using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Pending edits are kept in PackagesToBeAdded and PackagesToBeRemoved against the
    /// InstalledPackages baseline. The service only changes in Apply.
    /// </summary>
    public class PackageManagerViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Readonly instance of the project management service
        /// </summary>
        private readonly IProjectManagementService projectManagementService;

        /// <summary>
        /// Readonly instance of the package management service
        /// </summary>
        private readonly IPackageManagementService packageManager;

        /// <summary>
        /// Instance of the Package Comparer which checks if two packages are equal for package
        /// deletion and addition.
        /// </summary>
        private IEqualityComparer<IPackage> packageComparer;

        /// <summary>
        /// Instance of the Event handler to be called when a property is changed in the system.
        /// For example while property to be dirty is specified, this event will be raised
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Instance of the field which is set when the project is to be unloaded
        /// </summary>
        private bool ifShouldUnloadProject;

        /// <summary>
        /// Gets or sets a value indicating if ifShouldUnloadProject.
        /// </summary>
        public virtual bool IfShouldUnloadProject
        {
            get => ifShouldUnloadProject;
            set
            {
                if (ifShouldUnloadProject == value)
                {
                    return;
                }

                ifShouldUnloadProject = value;
                this.Raise(nameof(IfShouldUnloadProject));
            }
        }

        /// <summary>
        /// Instance of the list of installed packages on the system for the product
        /// </summary>
        private List<IPackage> installedPackages;

        /// <summary>
        /// Gets or sets InstalledPackages of product.
        /// </summary>
        public virtual List<IPackage> InstalledPackages
        {
            get => installedPackages;
            set
            {
                if (installedPackages == value)
                {
                    return;
                }

                installedPackages = value;
                this.Raise(nameof(InstalledPackages));
            }
        }

        /// <summary>
        /// Instance of the flag which indicates that the package manager has unsaved changes
        /// </summary>
        private bool isDirty;

        /// <summary>
        /// Gets or sets a value indicating whether IsDirty.
        /// </summary>
        public virtual bool IsDirty
        {
            get => isDirty;
            set
            {
                if (isDirty == value)
                {
                    return;
                }

                isDirty = value;
                this.Raise(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Instance of the packages binding list which are shown in the view
        /// </summary>
        private BindingList<IPackage> packages;

        /// <summary>
        /// Gets or sets Packages.
        /// </summary>
        public virtual BindingList<IPackage> Packages
        {
            get => packages;
            set
            {
                if (packages == value)
                {
                    return;
                }

                packages = value;
                this.Raise(nameof(Packages));
            }
        }

        /// <summary>
        /// Instance of the packages that are to be added
        /// </summary>
        private List<IPackage> packagesToBeAdded;

        /// <summary>
        /// Gets or sets PackagesToBeAdded.
        /// </summary>
        public virtual List<IPackage> PackagesToBeAdded
        {
            get => packagesToBeAdded;
            set
            {
                if (packagesToBeAdded == value)
                {
                    return;
                }

                packagesToBeAdded = value;
                this.Raise(nameof(PackagesToBeAdded));
            }
        }

        /// <summary>
        /// Instance of the packages that are to be removed
        /// </summary>
        private List<IPackage> packagesToBeRemoved;

        /// <summary>
        /// Gets or sets PackagesToBeRemoved.
        /// </summary>
        public virtual List<IPackage> PackagesToBeRemoved
        {
            get => packagesToBeRemoved;
            set
            {
                if (packagesToBeRemoved == value)
                {
                    return;
                }

                packagesToBeRemoved = value;
                this.Raise(nameof(PackagesToBeRemoved));
            }
        }

        /// <summary>
        /// Instance of the packages that are in the open project
        /// </summary>
        private List<IPackage> projectPackages;

        /// <summary>
        /// Gets or sets ProjectPackages.
        /// </summary>
        public virtual List<IPackage> ProjectPackages
        {
            get => projectPackages;
            set
            {
                if (projectPackages == value)
                {
                    return;
                }

                projectPackages = value;
                this.Raise(nameof(ProjectPackages));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageManagerViewModel"/> class.
        /// </summary>
        /// <param name="installedPackages">Installed Packages for the product</param>
        /// <param name="projectPackages">Packages in the open project </param>
        /// <param name="projectManagementService">Project Management Service for the Product provided at startup</param>
        /// <param name="packageManager">Package Manager Service for the Product provided at startup</param>
        public PackageManagerViewModel(List<IPackage> installedPackages, List<IPackage> projectPackages, IProjectManagementService projectManagementService, IPackageManagementService packageManager)
        {
            this.projectManagementService = projectManagementService;
            this.packageManager = packageManager;
            // This comparer is used for the batch duplicate check in AddPackages and the project
            // overlap check in CheckIfShouldUnloadProject.
            this.packageComparer = new PackageComparer();
            this.Packages = new BindingList<IPackage>();
            this.InstalledPackages = installedPackages;
            // Packages is filled with a copy, so later edits to the view leave InstalledPackages
            // as the baseline that Cancel restores.
            this.InstalledPackages.ForEach(a => this.Packages.Add(a));
            this.ProjectPackages = projectPackages;
            this.IfShouldUnloadProject = false;
            this.IsDirty = false;
            this.PackagesToBeAdded = new List<IPackage>();
            this.PackagesToBeRemoved = new List<IPackage>();
        }

        /// <summary>
        ///  Retreives the package from the packages packageLists based on the given index specified.
        /// </summary>
        /// <param name="index">Index of the package which is required from the package lists.</param>
        /// <returns>Returns the package that is in the index list specified.</returns>
        public virtual IPackage GetPackageByIndex(int index)
        {
            // There is no bounds check here. An index outside Packages throws from the
            // BindingList.
            return this.Packages[index];
        }

        /// <summary>
        /// Adds the specified package to the packages list
        /// </summary>
        /// <param name="pkg">Package to be added</param>
        public virtual void AddPackage(IPackage pkg)
        {
            if (pkg == null)
            {
                return;
            }

            if (this.Packages == null)
            {
                this.Packages = new BindingList<IPackage>();
            }

            // A duplicate is a package with the same Version and FileName as one already shown,
            // compared as strings. This is looser than reference identity, so a different instance
            // of the same package is still rejected.
            if (this.Packages.Any(q => string.Equals(q.Version, pkg.Version) && string.Equals(q.FileName, pkg.FileName)))
            {
                throw new InvalidOperationException(string.Format(Translator.Translate("STR_PACKAGE_INSTALLED_ALREADY_INFO_MESSAGE"), pkg.FileName));
            }

            // Re-adding a package that is pending removal cancels that removal instead of queuing
            // an add.
            if (this.PackagesToBeRemoved != null && this.PackagesToBeRemoved.Contains(pkg))
            {
                this.PackagesToBeRemoved.Remove(pkg);
            }

            this.Packages.Add(pkg);

            if (this.PackagesToBeAdded == null)
            {
                this.PackagesToBeAdded = new List<IPackage>();
            }

            // A package already in the installed baseline is not queued for addition, so a remove
            // followed by a re-add leaves no net change. If InstalledPackages is null, nothing is
            // queued at all.
            if (this.InstalledPackages != null && !this.InstalledPackages.Contains(pkg))
            {
                this.PackagesToBeAdded.Add(pkg);
            }

            this.IsDirty = true;
            // The Packages and IsDirty setters only raise on a change of value. These explicit
            // raises tell the view that the list contents changed even though the list reference
            // did not.
            this.Raise(nameof(this.Packages));
            this.Raise(nameof(this.IsDirty));
        }

        /// <summary>
        /// Adds the specified packages to the packages packageLists in the view model
        /// </summary>
        /// <param name="packages">Package list which is to be added to the package list.</param>
        public virtual void AddPackages(List<IPackage> packages)
        {
            if (packages == null || packages.Count <= 0)
            {
                return;
            }

            if (this.Packages == null)
            {
                this.Packages = new BindingList<IPackage>();
            }

            // Duplicates are found with PackageComparer, unlike AddPackage, which compares Version
            // and FileName. When any package overlaps, the whole batch is rejected and nothing is
            // added.
            IEnumerable<IPackage> commonPackages = this.Packages.Intersect(packages, this.packageComparer);
            if (commonPackages.Any())
            {
                string errorPackages;
                if (commonPackages.Count() == 1)
                {
                    errorPackages = string.Format(Translator.Translate("STR_PACKAGE_CANNOT_BE_ADDED_TO_PROJECT"), commonPackages.First());
                }
                else
                {
                    errorPackages = string.Format(Translator.Translate("STR_PACKAGES_CANNOT_BE_ADDED_TO_PROJECT"), string.Join("\n", commonPackages));
                }

                throw new InvalidOperationException(errorPackages);
            }

            this.Packages.AddRange(packages);

            if (this.PackagesToBeAdded == null)
            {
                this.PackagesToBeAdded = new List<IPackage>();
            }

            // Every package is queued for addition, even one that is pending removal or already in
            // the baseline, unlike AddPackage.
            this.PackagesToBeAdded.AddRange(packages);

            this.IsDirty = true;
            this.Raise(nameof(this.Packages));
            this.Raise(nameof(this.IsDirty));
        }

        /// <summary>
        /// Removes the package from list of all the packages in the package manager which
        /// is found at the specified index.
        /// </summary>
        /// <param name="index">Index of the package which should be removed from the lists</param>
        public virtual void RemovePackageByIndex(int index)
        {
            // An index out of range, or a null list, is ignored rather than thrown, unlike
            // GetPackageByIndex.
            if (index < 0 || this.Packages == null || this.Packages.Count <= index)
            {
                return;
            }

            IPackage pkg = this.Packages[index];

            if (this.PackagesToBeRemoved == null)
            {
                this.PackagesToBeRemoved = new List<IPackage>();
            }

            // A package that was only pending addition is dropped from that queue instead of
            // being queued for removal.
            if (this.PackagesToBeAdded == null || !this.PackagesToBeAdded.Remove(pkg))
            {
                this.PackagesToBeRemoved.Add(pkg);
            }
            this.Packages.RemoveAt(index);

            this.IsDirty = true;
            this.Raise(nameof(this.Packages));
            this.Raise(nameof(this.IsDirty));
        }

        /// <summary>
        /// Removes the package from the list of packages in the package manager which is either
        /// to be added, or to be removed.
        /// </summary>
        /// <param name="pkg">Package which is to be removed</param>
        public virtual void RemovePackage(IPackage pkg)
        {
            if (pkg == null || this.Packages == null || !this.Packages.Contains(pkg))
            {
                return;
            }

            // A package that was only pending addition is just dropped from that queue. A removal
            // is queued only for packages in the installed baseline, so add-then-remove leaves no
            // net change.
            if (this.PackagesToBeAdded != null)
            {
                if (this.PackagesToBeAdded.Contains(pkg))
                {
                    this.PackagesToBeAdded.Remove(pkg);
                }
            }

            if (this.PackagesToBeRemoved == null)
            {
                this.PackagesToBeRemoved = new List<IPackage>();
            }

            if (this.InstalledPackages != null)
            {
                if (this.InstalledPackages.Contains(pkg))
                {
                    this.PackagesToBeRemoved.Add(pkg);
                }
            }

            this.Packages.Remove(pkg);

            this.IsDirty = true;
            this.Raise(nameof(this.Packages));
            this.Raise(nameof(this.IsDirty));
        }

        /// <summary>
        /// Removes the similar packages from the list of packages in the view and updates the
        /// lists of packages to be removed.
        /// </summary>
        /// <param name="pkg">Package whose similar packages are to be removed</param>
        public virtual void RemoveSimilarPackages(IPackage pkg)
        {
            if (pkg == null)
            {
                return;
            }

            // Every shown package with the same FileName, whatever its Version, is removed
            // together.
            List<IPackage> similarPackages = this.Packages.Where(s => string.Equals(s.FileName, pkg.FileName)).ToList();

            // When nothing shown matches, the package itself is still queued for removal, so a
            // package that is not visible can be removed from the service.
            if (similarPackages.Count <= 0)
            {
                similarPackages.Add(pkg);
            }

            if (this.PackagesToBeRemoved == null)
            {
                this.PackagesToBeRemoved = new List<IPackage>();
            }

            foreach (IPackage item in similarPackages)
            {
                if (this.PackagesToBeAdded == null || !this.PackagesToBeAdded.Remove(item))
                {
                    this.PackagesToBeRemoved.Add(item);
                }

                if (this.Packages != null)
                {
                    this.Packages.Remove(item);
                }

                // IsDirty is only set inside the loop, but the loop always runs at least once
                // because the list is never empty here.
                this.IsDirty = true;
            }

            this.Raise(nameof(this.Packages));
            this.Raise(nameof(this.IsDirty));
        }

        /// <summary>
        /// Applies the changes made to the package manager view by modifying
        /// the packages corresponding respective lists.
        /// </summary>
        public virtual void Apply()
        {
            // Removals are sent before additions. Each removal goes through the service's
            // RemoveSimilarPackages, which can match more packages than the one listed, so doing
            // it first keeps a just-added package with the same file name from being removed in
            // the same pass.
            this.PackagesToBeRemoved.ForEach(a => this.packageManager.RemoveSimilarPackages(a));
            this.PackagesToBeAdded.ForEach(a => this.packageManager.AddPackage(a.FileName));
            // Nothing is saved until both lists have been passed to the service. If an add or
            // remove throws, the pending lists and IsDirty are left as they were, so the user can
            // retry or cancel.
            this.packageManager.SavePackages();
            // This runs before IsDirty is cleared and the lists are emptied, because the flag it
            // reads was computed from those pending changes. Called after the reset,
            // CheckIfShouldUnloadProject would always yield false.
            this.UnloadProjectIfNeeded();

            if (this.InstalledPackages != null)
            {
                this.InstalledPackages.Clear();
                this.InstalledPackages = null;
            }

            // The visible list becomes the new installed baseline, so a later Cancel restores to
            // what was just applied rather than to the state at construction.
            this.InstalledPackages = new List<IPackage>();
            this.Packages.ForEach(p => this.InstalledPackages.Add(p));

            this.IsDirty = false;
            this.PackagesToBeRemoved.Clear();
            this.PackagesToBeAdded.Clear();
            // IsDirty is false by now, so this always clears IfShouldUnloadProject.
            this.CheckIfShouldUnloadProject();
        }

        /// <summary>
        /// Cancels the pending changes by restoring the lists of packages
        /// to their previous state.
        /// </summary>
        public virtual void Cancel()
        {
            if (this.Packages != null)
            {
                this.Packages.Clear();
                this.Packages = null;
            }

            // A new BindingList instance is assigned so that the Packages setter raises a change
            // and the view rebinds to the restored contents.
            this.Packages = new BindingList<IPackage>();
            this.InstalledPackages.ForEach(i => this.Packages.Add(i));

            this.IsDirty = false;
            this.PackagesToBeRemoved.Clear();
            this.PackagesToBeAdded.Clear();
            // IsDirty is false here, so this always clears IfShouldUnloadProject.
            this.CheckIfShouldUnloadProject();
        }

        /// <summary>
        /// Unloads the project if the package changes require it.
        /// </summary>
        public virtual void UnloadProjectIfNeeded()
        {
            if (this.IfShouldUnloadProject)
            {
                this.projectManagementService.UnloadProject();
            }
        }

        /// <summary>
        /// Checks whether the package manager should unload the project after every
        /// package related changes are applied to the package manager.
        /// </summary>
        public virtual void CheckIfShouldUnloadProject()
        {
            // No unload is needed when there is no open project, no pending change, or the project
            // uses no packages.
            if (!this.projectManagementService.IsProjectPresent ||
                !this.IsDirty ||
                this.ProjectPackages == null ||
                this.ProjectPackages.Count <= 0)
            {
                this.IfShouldUnloadProject = false;
            }
            else if (this.ProjectPackages.Intersect(this.PackagesToBeRemoved, this.packageComparer).Count() > 0)
            {
                this.IfShouldUnloadProject = true;
            }
            else
            {
                this.IfShouldUnloadProject = false;
            }

            // The setter already raises this when the value changes. This second raise makes sure
            // listeners are notified even when the value stays the same.
            this.Raise(nameof(this.IfShouldUnloadProject));
        }

        /// <summary>
        /// Disposes this of all its resources
        /// </summary>
        public virtual void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Disposes the object as defined by the boolean value specified
        /// </summary>
        /// <param name="isDisposing">Determines whether the object should be disposed or not</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (!isDisposing)
            {
                return;
            }

            // The lists are cleared as well as released. ProjectPackages and InstalledPackages are
            // the caller's own list instances, so the caller sees them emptied too.
            if (this.Packages != null)
            {
                this.Packages.Clear();
                this.Packages = null;
            }

            if (this.ProjectPackages != null)
            {
                this.ProjectPackages.Clear();
                this.ProjectPackages = null;
            }

            if (this.InstalledPackages != null)
            {
                this.InstalledPackages.Clear();
                this.InstalledPackages = null;
            }
        }

        /// <summary>
        /// Raises the property changed event for the specified property.
        /// </summary>
        /// <param name="propertyName">Name of the changed property</param>
        private void Raise(string propertyName)
        {
            EventsExtensions.Raise(this.PropertyChanged, this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Destructor for the current object
        /// </summary>
        ~PackageManagerViewModel()
        {
            // The finalizer calls Dispose(false), which leaves the lists alone because the caller
            // may still hold them.
            this.Dispose(false);
        }
    }
}
