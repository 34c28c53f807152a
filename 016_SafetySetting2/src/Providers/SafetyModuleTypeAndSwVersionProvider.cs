/*
 * Works out a safety-module (FSO) type name and a firmware version string for a drive by trying
 * several sources in turn. Each stage returns an empty string when it cannot decide, and the next
 * stage runs only while the result is still blank or whitespace. For the type, the order is: a
 * fixed answer for offline virtual drives in development mode, then a drive parameter, then
 * firmware version data when logged in, and finally a generic default. For the version, the order
 * is: the development-mode offline check, then one byte of firmware version data when logged in.
 * No state is shared between calls beyond the injected services.
 */
using System;
using System.Globalization;
using System.Linq;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Safety;
using Core.UserControls.Dialogs;
using Core.Utils;
using FirmwareManager.FSO;

namespace SafetySetting2.Providers
{
    public class SafetyModuleTypeAndSwVersionProvider : ISafetyModuleTypeAndSwVersionProvider
    {
        /// <summary>
        /// Index and subindex of the drive parameter that GetFsoTypeFromDriveParameters reads the
        /// type from.
        /// </summary>
        private const int SafetyModuleParameterIndex = 200;
        private const int SafetyModuleParameterSubIndex = 11;

        private readonly IFsoFirmwareVersionProvider _fsoFirmwareVersionProvider;
        private readonly IFsoModuleTypeDeducer _fsoModuleTypeDeducer;
        private readonly IFsoSupportVerifier _fsoSupportVerifier;
        private readonly ILocalizationProvider _localizationProvider;
        private readonly ICustomLogger _logger;

        public SafetyModuleTypeAndSwVersionProvider(
            ICustomLogger logger,
            ILocalizationProvider localizationProvider,
            IFsoFirmwareVersionProvider fsoFirmwareVersionProvider,
            IFsoModuleTypeDeducer fsoModuleTypeDeducer,
            IFsoSupportVerifier fsoSupportVerifier
        )
        {
            _logger = logger;
            _localizationProvider = localizationProvider;
            _fsoFirmwareVersionProvider = fsoFirmwareVersionProvider;
            _fsoModuleTypeDeducer = fsoModuleTypeDeducer;
            _fsoSupportVerifier = fsoSupportVerifier;
        }
        
        /// <summary>
        /// Returns empty for a null drive, null DriveProperties or a drive the support verifier
        /// rejects. Otherwise the default stage ensures a non-empty result unless it also fails, so
        /// an unsupported drive never gets "FSO".
        /// </summary>
        public string GetFsoTypeForDrive(
            IUiDrive drive,
            IDriveParameterSource parameterSource,
            bool ifLoggedIn = false
        )
        {
            if (drive is null || drive.DriveProperties is null)
            {
                _logger.Error($"{nameof(drive)} is null");
                return string.Empty;
            }

            if (!_fsoSupportVerifier.IsFsoSupported(drive))
            {
                _logger.Warn($"{nameof(drive.DriveProperties)} is null");
                return string.Empty;
            }

            var fsoType = string.Empty;

            // Both conditions must hold, so real connections and non-development builds always
            // skip this stage.
            if (Helpers.IsDevelopmentMode
                && InstanceContainer.ConnectionOptions == ConnectionEnum.OfflineVirtualDrives
               )
            {
                fsoType = GetOfflinerFsoType(drive);
            }

            // With no parameter source the parameter stage is skipped entirely and the result
            // falls through to the firmware or default stage.
            if (string.IsNullOrWhiteSpace(fsoType)
                && parameterSource != null
               )
            {
                fsoType = GetFsoTypeFromDriveParameters(drive, parameterSource);
            }

            // fallback
            if (string.IsNullOrWhiteSpace(fsoType)
                && ifLoggedIn
               )
            {
                fsoType = GetFsoTypeFromFwVersion(drive);
            }

            // Runs whether or not ifLoggedIn is set, so a supported drive that is not logged in
            // still gets the generic "FSO" type here.
            if (string.IsNullOrWhiteSpace(fsoType))
            {
                fsoType = GetDefaultFsoType(drive);
            }

            return fsoType;
        }

        /// <summary>
        /// Needs no communication with the drive: any supported drive is reported as FSO22.
        /// </summary>
        private string GetOfflinerFsoType(IUiDrive drive)
        {
            if (drive is null || drive.DriveProperties is null)
            {
                _logger.Error($"{nameof(drive)} is null");
                return string.Empty;
            }

            if (!_fsoSupportVerifier.IsFsoSupported(drive))
            {
                _logger.Warn(string.Format("Fso is not supported for safety module version {0}", drive.DriveProperties.SafetyModuleVersion));
                return string.Empty;
            }

            return LogicalSafetyEnum.FSO22.ToString();
        }

        /// <summary>
        /// Unlike GetFsoVersionForDrive's type counterpart, this has no default stage, so when not
        /// in offline development mode and not logged in it returns an empty string.
        /// </summary>
        public string GetFsoVersionForDrive(
            IUiDrive drive,
            bool ifLoggedIn = false
        )
        {
            if (drive is null || drive.DriveProperties is null)
            {
                _logger.Error($"{nameof(drive)} is null");
                return string.Empty;
            }

            if (!_fsoSupportVerifier.IsFsoSupported(drive))
            {
                _logger.Warn($"{nameof(drive.DriveProperties)} is null");
                return string.Empty;
            }

            var fsoVersion = string.Empty;

            if (Helpers.IsDevelopmentMode
                && InstanceContainer.ConnectionOptions == ConnectionEnum.OfflineVirtualDrives
               )
            {
                fsoVersion = GetFsoByCommToolVersion(drive);
            }

            // fallback
            if (string.IsNullOrWhiteSpace(fsoVersion) && ifLoggedIn)
            {
                fsoVersion = GetFwVersion(drive);
            }

            return fsoVersion;
        }

        private string GetFsoByCommToolVersion(IUiDrive drive)
        {
            // Get all data from Safety Option Byte
            if (drive is null || drive.DriveProperties is null)
            {
                _logger.Error($"{nameof(drive)} is null");
                return string.Empty;
            }

            // Splits the version value into its raw bytes with BitConverter, whose byte order
            // follows the machine's endianness.
            var fullOptionByteArr = BitConverter.GetBytes(drive.DriveProperties.SafetyModuleVersion);

            // The fourth byte must be at least 2. For example, bytes ending in 1 give an empty
            // result, while bytes ending in 2 or 3 give FSO20. A value shorter than four bytes is
            // also rejected.
            if (fullOptionByteArr is null || fullOptionByteArr.Length < 4 || fullOptionByteArr[3] < 2)
            {
                _logger.Warn(string.Format("Fso type is not supported for comm tool version {0}", drive.DriveProperties.SafetyModuleVersion));
                return string.Empty;
            }

            return LogicalSafetyEnum.FSO20.ToString();
        }

        private string GetDefaultFsoType(IUiDrive drive)
        {
            if (drive is null || drive.DriveProperties is null)
            {
                _logger.Error($"{nameof(drive)} is null");
                return string.Empty;
            }

            if (!_fsoSupportVerifier.IsFsoSupported(drive))
            {
                _logger.Warn(string.Format("Fso is not supported for safety module version {0}", drive.DriveProperties.SafetyModuleVersion));
                return string.Empty;
            }

            return "FSO";
        }

        private string GetFsoTypeFromFwVersion(IUiDrive drive)
        {
            if (drive is null)
            {
                _logger.Error($"{nameof(drive)} is null");
                return string.Empty;
            }

            // Queries the drive for version info each time, so this call and GetFwVersion each
            // fetch separately.
            var fsoVersionCheckResult = _fsoFirmwareVersionProvider.FetchVersionInfoData(drive);

            if (fsoVersionCheckResult is null || !fsoVersionCheckResult.Success)
            {
                _logger.Warn(
                    $"{nameof(_fsoFirmwareVersionProvider)}.{nameof(_fsoFirmwareVersionProvider.FetchVersionInfoData)} returned NULL or not succeeded for " + drive.Name);

                return string.Empty;
            }

            // Maps the deduced module type onto a logical safety name. An unknown or unsupported
            // module is reported as NoModule rather than empty, which stops the default stage from
            // running.
            var fsoType = _fsoModuleTypeDeducer.Deduce(fsoVersionCheckResult.VersInfoData);
            switch (fsoType)
            {
                case FsoModuleType.UnknownOrNotSupported:
                    return LogicalSafetyEnum.NoModule.ToString();

                case FsoModuleType.Fso21:
                    return LogicalSafetyEnum.FSO22.ToString();

                // Any module type other than NotPresent or Fso21 yields an empty string, which lets
                // the default stage apply.
                default:
                    _logger.Warn("Fso type is not supported for module type " + fsoType.ToString());
                    return string.Empty;
            }
        }

        private string GetFsoTypeFromDriveParameters(
            IUiDrive drive,
            IDriveParameterSource driveParameterSource
        )
        {
            if (drive is null)
            {
                _logger.Error($"{nameof(drive)} is null");

                return string.Empty;
            }

            try
            {
                // A result that is not a ParameterViewModel throws InvalidCastException, which the
                // outer catch logs and turns into an empty string.
                var parameterVm =
                    (ParameterViewModel)driveParameterSource.GetParameterViewModel(
                        SafetyModuleParameterIndex, SafetyModuleParameterSubIndex);
                if (parameterVm is null)
                {
                    return string.Empty;
                }

                // A non-null Value is returned as the type directly, and the enumeration lookup
                // below is skipped.
                if (parameterVm.Value != null)
                {
                    return (string)parameterVm.Value;
                }

                // Starts at -1 so that a failed conversion fails the non-negative check below and
                // skips the enumeration lookup.
                var parameterIntVal = -1;
                try
                {
                    parameterIntVal = Convert.ToInt32(parameterVm.ValueAsObject, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    //ignore
                }

                // Treats the integer as a position in the enumeration list. For example,
                // ValueAsObject 2 with three entries returns the name of the third entry, while 3
                // or more returns empty.
                if (parameterVm.Type == DriveParameterType.DpEnum &&
                    parameterIntVal >= 0 &&
                    parameterVm.ValueList.Count > parameterIntVal
                   )
                {
                    return (string)parameterVm.ValueList[parameterIntVal].Name;
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the parameter is logged with the index and subindex,
                // and this stage yields an empty string so later stages can still run.
                _logger.Warn(string.Format(
                    nameof(GetFsoTypeFromDriveParameters) + ": Exception while getting parameter by index {0}.{1}: {2}",
                    SafetyModuleParameterIndex, SafetyModuleParameterSubIndex, ex));
            }

            return string.Empty;
        }

        private string GetFwVersion(IUiDrive drive)
        {
            if (drive is null)
            {
                _logger.Error($"{nameof(drive)} is null");
                return string.Empty;
            }

            // We should read the Safety Module version information from MRP data
            var fsoVersionCheckResult = _fsoFirmwareVersionProvider.FetchVersionInfoData(drive);
            // Null-conditional access lets a missing result or missing version data reach the
            // guard below instead of throwing.
            var mrpData = fsoVersionCheckResult?.VersInfoData?.MrpData;
            // At least 17 bytes are required because index 16 is read below. A failed fetch,
            // missing data or shorter data all give an empty version.
            if (fsoVersionCheckResult is null || !fsoVersionCheckResult.Success || mrpData is null || mrpData.Length < 17)
            {
                _logger.Warn(
                    $"{nameof(_fsoFirmwareVersionProvider)}.{nameof(_fsoFirmwareVersionProvider.FetchVersionInfoData)} returned NULL or not succeeded for " + drive.Name);

                return string.Empty;
            }

            // Turns the byte value into a one-character string. For example, a byte of 65 yields
            // "A".
            return char.ConvertFromUtf32(mrpData[16]);
        }
    }
}
