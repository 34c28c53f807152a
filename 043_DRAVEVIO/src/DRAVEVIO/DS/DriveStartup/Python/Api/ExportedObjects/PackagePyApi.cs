/*
 * Exposes a DriveStartupPackage to Python by wrapping it and passing every IPackage member
 * straight through to the wrapped instance. Reads and writes go to that package, so the wrapper
 * holds no state of its own beyond the reference. Dispose clears the reference, and afterwards
 * Clone is the only member that checks for it.
 */
using System;
using System.Xml;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    /// <summary>
    /// Python wrapper of an wizard group(XML definition of a packaged +one or more applications+).
    /// </summary>
    public class PackagePyApi : IPackagePyApi, IPackage, IDisposable
    {

        /// <summary>
        /// The given package is stored as is, with no null check, and every later call goes to it.
        /// </summary>
        public PackagePyApi(DriveStartupPackage pckg)
        {
            _package = pckg;
        }

        #region IPackage Members
        /// <summary>
        /// This and SoftwarePackages are virtual, so a subclass can change what they read or write
        /// in place of the wrapped package.
        /// </summary>
        public virtual ApplicationConfiguration ApplicationConfiguration { get => _package.ApplicationConfiguration; set => _package.ApplicationConfiguration = value; }

        public bool? CanBeMaster
        {
            get => _package.CanBeMaster; set => _package.CanBeMaster = value;
        }
        public XmlNode Content { get => _package.Content; }
        public string DriveType { get => _package.DriveType; set => _package.DriveType = value; }
        public bool Enabled { get => _package.Enabled; set => _package.Enabled = value; }
        public IExpressionEvaluator ExpressionEvaluator { get => _package.ExpressionEvaluator; }
        public string FileName { get => _package.FileName; }
        public bool IsCommonFieldReport { get => _package.IsCommonFieldReport; }
        public DriveStartupMode Mode { get => _package.Mode; }
        public bool Multipackage { get => _package.Multipackage; set => _package.Multipackage = value; }
        public int Multiplicity { get => _package.Multiplicity; set => _package.Multiplicity = value; }
        public string Path { get => _package.Path; }
        public virtual SoftwarePackage[] SoftwarePackages { get => _package.SoftwarePackages; set => _package.SoftwarePackages = value; }
        public ConfigurationFile StepsDefinition { get => _package.StepsDefinition; }
        public string Version { get => _package.Version; }

        /// <summary>
        /// Returns the wrapped package's own clone cast to IPackage, not a new PackagePyApi
        /// wrapper, or null after Dispose has cleared the reference.
        /// </summary>
        public IPackage Clone()
        {
            if (_package != null)
            {
                return (IPackage)_package.Clone();
            }
            return null;
        }


        public string GetCommand(string key)
        {
            return _package.GetCommand(key);
        }

        public bool HasCommands()
        {
            return _package.HasCommands();
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Clearing the reference makes later property or command calls throw
        /// NullReferenceException, because they use the field without a check.
        /// </summary>
        public void Dispose()
        {
            this._package = null;
            GC.SuppressFinalize(this);
        }

        #endregion
        DriveStartupPackage _package;
    }
}
