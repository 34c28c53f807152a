/*
 * Answers the device-facing members of IOpcDrive for an offline drive with fixed results:
 * authentication reports no processing and no timeout, reboot reports success, and writes fail.
 * Drive identity rests on GetDriveInstance returning the object itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml.Serialization;
using Core.Lib.Interface;
using Core.Utils;
using Ionic.Zip;
using GarrotroCommWrapper;
using Microsoft.Win32.SafeHandles;
using Core.Lib.BaseClass;
using Core.Lib.Utils;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    //this class handles the offline operations with the DriveData classes. It can open and save the files and create OfflineDriveViewmodels from it.
    public partial class OfflineDriveX80 : IOpcDrive
    {
        public void LogOff(int timeoutMs, CancellationToken? cancellationToken)
        {
            // Both branches give Uninitialized, so logging off resets the state to Uninitialized
            // whatever the two feature flags hold.
            UserAuthenticationState =   IsUserAuthenticationFeatureImplemented == true && IsUserAuthenticationFeatureEnabled == true
                                      ? AuthenticationState.Uninitialized
                                      : AuthenticationState.Uninitialized;
        }

        /// <summary>
        /// GetDriveInstance returns this, and the comparison is between interface references, so
        /// two separate offline drive objects with equal data do not count as the same drive; null
        /// gives false.
        /// </summary>
        public bool IsSameDrive(IBaseDrive drive)
        {
            if (drive == null)
            {
                return false;
            }

            return this.GetDriveInstance() == drive.GetDriveInstance();
        }

        public IBaseDrive GetDriveInstance()
        {
            return this;
        }

        /// <summary>
        /// The secret is not stored; the result only reflects IsUserAuthenticated, null when not
        /// authenticated and Ok when authenticated.
        /// </summary>
        public AuthenticationOperationErrorCode? SetSharedSecret(byte[] sharedSecret)
        {
            if (!IsUserAuthenticated)
            {
                return null;
            }

            return AuthenticationOperationErrorCode.Ok;
        }

        public AuthenticationDataProcessState GetAuthenticationDataProcessState()
        {
            return AuthenticationDataProcessState.NotProcessing;
        }

        /// <summary>
        /// 0 goes with NotProcessing above, as there is no authentication data process to wait for.
        /// </summary>
        public int GetAuthenticationDataProcessTimeout()
        {
            return 0;
        }

        /// <summary>
        /// Nothing is restarted; true is returned at once.
        /// </summary>
        public bool Reboot()
        {
            return true;
        }

        // An offline drive has no device behind it: no languages, data logger, web address or
        // Bluetooth name, and no item can be written to or read from a device.
        public int URLError { get; set; }

        public string BluetoothFullName => null;

        public List<string> GetLanguages() => new List<string>();

        public void SetLanguage(string langCode) { }

        public object ReadEnumValue(string opcAddress) => null;

        public bool? StartDatalogger(ref string error) => null;

        public bool? StopDatalogger() => null;

        /// <summary>
        /// For every item and value the out value is null and the result is Failed.
        /// </summary>
        public ParameterWriteResult WriteValue(IDataItem item, object value, out object actualValue)
        {
            actualValue = null;
            return ParameterWriteResult.Failed;
        }

        public bool IsUserAuthenticationSupported => false;

        public List<string> AlwaysAllowedOpcItemNamesToRead => new List<string>();

        public bool AddAlwaysAllowedOpcItemToRead(string opcItemName) => false;
    }
}
