/*
 * Builds a DriveProperties record for a drive and derives its manual identifier from the firmware
 * version string. Create takes kind and product family from ProductFamily for OpcDriveACSX80
 * drives and from the PRD_TYPE device info otherwise, then reads name, firmware and loading
 * package from device info. The kind then picks which of the two static converters, if any, turns
 * the firmware version into the manual identifier.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper
{
	public class DrivePropertiesCreatorACSX80 : IDrivePropertiesCreatorACSX80
	{
		private const string ManualKind = "SUPPORTED_KIND";

		private const string Ach180Kind = "ACH180_KIND";

		private readonly IDriveFeaturesVerifier _driveFeaturesVerifier;

		public DrivePropertiesCreatorACSX80(IDriveFeaturesVerifier driveFeaturesVerifier)
		{
			_driveFeaturesVerifier = driveFeaturesVerifier;
		}

		public DriveProperties Create(IDeviceDrive drive)
		{
			DriveProperties driveProperties = new DriveProperties(drive, _driveFeaturesVerifier);
			DevInfo deviceInfo;
			if (drive is OpcDriveACSX80)
			{
				driveProperties.Kind = drive.ProductFamily;
				driveProperties.ProductFamily = drive.ProductFamily;
			}
			else
			{
				deviceInfo = drive.GetDeviceInfo(DevInfoCode.PRD_TYPE);
				driveProperties.Kind = deviceInfo.ValueString;
				driveProperties.ProductFamily = deviceInfo.ValueString;
			}
			deviceInfo = drive.GetDeviceInfo(DevInfoCode.PRD_NAME);
			driveProperties.Name = deviceInfo.ValueString;
			deviceInfo = drive.GetDeviceInfo(DevInfoCode.SW_VERSION_FW);
			// Only trailing spaces are stripped; the converters below work on this trimmed value.
			driveProperties.SystemSoftwareVersion = deviceInfo.ValueString.TrimEnd(' ');
			deviceInfo = drive.GetDeviceInfo(DevInfoCode.PRD_LOADING_PACKAGE);
			driveProperties.LoadingPackageVersion = deviceInfo.ValueString;
			driveProperties.Address = drive.GetDriveAddress();
			// Every drive created here gets control profile 0.
			driveProperties.DriveControlProfile = 0u;
			// Kinds other than the two constants get an empty identifier.
			if (driveProperties.Kind != ManualKind && driveProperties.Kind != Ach180Kind)
			{
				driveProperties.ManualIdentifier = "";
			}
			else if (driveProperties.Kind == Ach180Kind)
			{
				driveProperties.ManualIdentifier = ConvertToManualKeyForACH180(driveProperties.SystemSoftwareVersion);
			}
			else
			{
				driveProperties.ManualIdentifier = ConvertToManualKey(driveProperties.SystemSoftwareVersion);
			}
			driveProperties.SourceType = DataSourceType.Drive;
			return driveProperties;
		}

		/// <summary>
		/// Takes the first four characters and appends the first two dot-separated parts after the
		/// first 'v'. For example, "ABCD v2.11.0" gives "ABCD" + "2" + "11" + "xx" = "ABCD211xx".
		/// With no 'v', nothing after it, or no dot, only the four-character prefix is returned.
		/// </summary>
		protected internal static string ConvertToManualKey(string systemSoftwareVersion)
		{
			if (string.IsNullOrWhiteSpace(systemSoftwareVersion))
			{
				return string.Empty;
			}
			// Shorter input would make Substring(0, 4) throw, so it yields an empty key instead.
			if (systemSoftwareVersion.Length < 4)
			{
				return string.Empty;
			}
			string manualKey = systemSoftwareVersion.Substring(0, 4);
			int versionMarkIndex = systemSoftwareVersion.IndexOf('v');
			if (versionMarkIndex < 0)
			{
				return manualKey;
			}
			string versionText = systemSoftwareVersion.Substring(versionMarkIndex + 1).Trim();
			if (string.IsNullOrWhiteSpace(versionText))
			{
				return manualKey;
			}
			string[] versionParts = versionText.Split('.');
			if (versionParts.Length < 2)
			{
				return manualKey;
			}
			return manualKey + versionParts[0] + versionParts[1] + "xx";
		}

		/// <summary>
		/// Same parsing as ConvertToManualKey but with a fixed prefix, and a minimum length of
		/// five. For example, "AB v1.2" gives "ACH180" + "1" + "2" + "xx" = "ACH18012xx".
		/// </summary>
		protected internal static string ConvertToManualKeyForACH180(string systemSoftwareVersion)
		{
			if (string.IsNullOrWhiteSpace(systemSoftwareVersion))
			{
				return string.Empty;
			}
			if (systemSoftwareVersion.Length < 5)
			{
				return string.Empty;
			}
			string manualKey = "ACH180";
			int versionMarkIndex = systemSoftwareVersion.IndexOf('v');
			if (versionMarkIndex < 0)
			{
				return manualKey;
			}
			string versionText = systemSoftwareVersion.Substring(versionMarkIndex + 1).Trim();
			if (string.IsNullOrWhiteSpace(versionText))
			{
				return manualKey;
			}
			string[] versionParts = versionText.Split('.');
			if (versionParts.Length < 2)
			{
				return manualKey;
			}
			return manualKey + versionParts[0] + versionParts[1] + "xx";
		}
	}
}
