#nullable enable

using System;
using System.Linq;

using DRAVEVIO.Drives.DriveBase.DataContracts.Component;

using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    /// <summary>
    /// Provides the <see cref="DIBDriveStructure"/> to a Document created by a Wizard
    /// </summary>
    internal class DIBDriveDataSourceProvider : Core.CustomWizard.Interfaces.IWizardDataSourceProvider, IDIBDriveDataSourceProvider, IDisposable
    {
        /// <summary>
        /// Drive info
        /// </summary>
        private DIBDriveStructure _driveInfo;

        /// <summary>
        /// Indicate whether this instance has been disposed
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Object Logger
        /// </summary>
        private ICustomLogger? _logger;

        /// <summary>
        /// Object Reflection service
        /// </summary>
        private IObjectReflectionService? _objectReflectionService;

        /// <summary>
        /// User provider
        /// </summary>
        private IDIBUserProvider? _userProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DIBDriveDataSourceProvider"/> class.
        /// </summary>
        /// <param name="logger"><see cref="ICustomLogger"/></param>
        /// <param name="objectReflectionService"><see cref="IObjectReflectionService"/></param>
        /// <param name="userProvider"><see cref="IDIBUserProvider"/></param>
        public DIBDriveDataSourceProvider(ICustomLogger logger, IObjectReflectionService objectReflectionService, IDIBUserProvider userProvider)
        {
            // Starts with the Empty placeholder rather than null, so the IsNullOrEmpty checks
            // treat the provider as having no drive data until Initialize succeeds.
            this._driveInfo = (DIBDriveStructure)DIBDriveStructure.Empty;
            this._logger = logger;
            this._objectReflectionService = objectReflectionService;
            this._userProvider = userProvider;
        }

        /// <summary>
        /// Dispose managed resources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Return the value of a DataSource bind to a Field in the Wizard's fields
        /// </summary>
        /// <param name="dataSourceBinding">The name of the DataSource</param>
        /// <returns>DataSource value, null if no main contract available or if the DataSource is unknown</returns>
        public object? GetValue(string dataSourceBinding)
        {
            if (string.IsNullOrEmpty(dataSourceBinding))
            {
                return null;
            }
            else if (string.Equals("UserName", dataSourceBinding, StringComparison.OrdinalIgnoreCase))
            {
                return this._userProvider.GetUserName();
            }
            else if (string.Equals("UserEmail", dataSourceBinding, StringComparison.OrdinalIgnoreCase))
            {
                return this._userProvider.GetUserEmail();
            }
            else if (DIBDriveStructure.IsNullOrEmpty(this._driveInfo))
            {
                return null;
            }
            else if (string.Equals("Components", dataSourceBinding, StringComparison.OrdinalIgnoreCase))
            {
                return this._driveInfo.Components;
            }

            return this.GetDriveValue(dataSourceBinding);
        }

        /// <summary>
        /// Return the type of a DataSource bind to a Field in the Wizard's fields
        /// </summary>
        /// <param name="dataSourceBinding">The name of the DataSource</param>
        /// <returns>DataSource type, null if no main contract available or if the DataSource is unknown</returns>
        public Type? GetValueType(string dataSourceBinding)
        {
            if (string.IsNullOrEmpty(dataSourceBinding))
            {
                return null;
            }
            else if (string.Equals("Components", dataSourceBinding, StringComparison.OrdinalIgnoreCase))
            {
                return typeof(Component);
            }

            // Every other binding is typed by evaluating it, so a binding whose current value is
            // null reports no type even when it names a real property.
            object? value = this.GetValue(dataSourceBinding);
            return value?.GetType();
        }

        /// <summary>
        /// Initialize the provider
        /// </summary>
        /// <param name="driveData">Drive data <see cref="DIBDriveStructure"/></param>
        /// <returns>True if succeeded, otherwise false</returns>
        public bool Initialize(DIBDriveStructure driveData)
        {
            bool initialized;
            try
            {
                // Empty or null drive data counts as a failed initialization and also releases any
                // structure set by an earlier call, so a failed call never leaves older drive data
                // in place.
                if (!DIBDriveStructure.IsNullOrEmpty(driveData))
                {
                    // The previous structure is replaced without being disposed here, and the
                    // provider takes ownership of the new one: ClearDriveInfo and Dispose will
                    // dispose it.
                    this._driveInfo = driveData;
                    initialized = true;
                }
                else
                {
                    this.ClearDriveInfo();
                    initialized = false;
                }
            }
            catch (Exception ex)
            {
                this._logger.Error(ex.ToString());
                initialized = false;
            }

            return initialized;
        }

        /// <summary>
        /// Dispose managed resources
        /// </summary>
        /// <param name="disposing">True to dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing after the first. Once the services are nulled,
            // GetValue and Initialize must not be called again.
            if (!this._isDisposed)
            {
                if (disposing)
                {
                    this.ClearDriveInfo();
                    this._logger = null;
                    this._objectReflectionService = null;
                    this._userProvider = null;
                }

                this._isDisposed = true;
            }
        }

        /// <summary>
        /// Dispose and clean the Drive data structure
        /// </summary>
        private void ClearDriveInfo()
        {
            // The Empty placeholder is never disposed; only a real structure is disposed and then
            // swapped back to Empty so later calls see no drive data.
            if (!DIBDriveStructure.IsNullOrEmpty(this._driveInfo))
            {
                this._driveInfo.Dispose();
                this._driveInfo = (DIBDriveStructure)DIBDriveStructure.Empty;
            }
        }

        /// <summary>
        /// Return the value of the Datasource
        /// </summary>
        /// <param name="dataSourceBinding">The name of the DataSource</param>
        /// <returns>Return value of the given data source</returns>
        private object? GetDriveValue(string dataSourceBinding)
        {
            string[] parts;
            object? value;

            if (dataSourceBinding == null)
            {
                return null;
            }

            // Segments are trimmed and blank ones dropped, so " Drive . Name " and "Drive..Name"
            // both resolve like "Drive.Name". A bare root such as "Drive" yields one part and
            // returns null instead of the whole object.
            parts = dataSourceBinding.Split('.').Where(x => !string.IsNullOrEmpty(x.Trim())).Select(x => x.Trim()).ToArray();
            if (parts.Length < 2)
            {
                return null;
            }

            // The first segment picks the root object by case-insensitive match; any other root
            // name gives null. The remaining segments are applied in order as property names on
            // that root.
            if (string.Equals("FirmwareUpdate", parts.FirstOrDefault(), StringComparison.OrdinalIgnoreCase))
            {
                value = this._driveInfo.FirmwareUpdate;
            }
            else if (string.Equals("Drive", parts.FirstOrDefault(), StringComparison.OrdinalIgnoreCase))
            {
                value = this._driveInfo.Drive;
            }
            else
            {
                value = null;
            }

            if (value == null)
            {
                return null;
            }

            var skippedPartParts = parts.Skip(1);

            // Each segment reads a property of the previous result, so "Drive.A.B" reads A on the
            // drive and then B on that value. The walk stops at the first null, which cannot be
            // told apart from a missing property.
            foreach (var part in skippedPartParts)
            {
                value = this._objectReflectionService.GetPropertyValue(value, part);
                if (value == null)
                {
                    this._logger.Debug($"The value [{dataSourceBinding}] doesn't exist in the provided data source value.");
                    return null;
                }
            }

            return value;
        }
    }
}
