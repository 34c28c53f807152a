/*
 * Either opens the package manager dialog or adds a package directly, depending on whether the
 * parameter is a non-empty string path. The package fields it reads are shared with the rest of
 * this partial class and are released in Dispose.
 */
using DRAVEVIO.DriveStartup.Controls;
using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    public partial class PackageManagerCommand : Command
    {
        private PackageManagerDialog CreatePackageManagerDialog()
        {
			return new PackageManagerDialog(m_packageManagementService, this.m_packageStore, this.m_packageHandler, this.m_packageOptions, this.m_loggerManager) { PackageFileExtension = "dsp" };
        }

        public override void Execute(object parameter)
        {
            try
            {
                // A null, non-string or empty parameter opens the dialog; a path such as "pkg.dsp"
                // skips the dialog and goes straight to AddPackage.
                if (!(parameter is string packageLocation) || string.IsNullOrEmpty(packageLocation))
                {
                    this.CreatePackageManagerDialog().ShowDialog();
                }
                else
                {
                    this.m_packageManagementService.AddPackage(packageLocation);
                }
            }
            catch(Exception e)
            {
                m_loggerManager.LogError(e);
                
                // The error is logged and then rethrown with its original stack, so callers still
                // see the failure.
                throw;
            }
        }

        /// <summary>
        /// The base class is disposed first. Fields are cleared only when disposing is true, and
        /// the package store is disposed as well as cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposing)
                return;

            this.m_packageHandler = null;
            this.m_packageManagementService = null;
            this.m_packageOptions = null;

            if (this.m_packageStore != null)
            {
                this.m_packageStore.Dispose();
                this.m_packageStore = null;
            }
        }
    }
}
