/*
 * Writes the chosen drive language to the base class's channel through its drive connector, after
 * converting the language to an LCID. Any failure is logged as a warning and returned as false
 * rather than thrown, so callers must check the result.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLangauge;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    public class UnicosDriveLanguagesSource : OpcDriveLanguagesSource
    {
        public UnicosDriveLanguagesSource(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager)
            : base(driveConnector, channel, loggerManager)
        {
        }

        public override bool SetCurrentDriveLanguage(IDriveLanguageSourceItem driveLanguage)
        {
            try
            {
                // A null argument or a failed mapping throws here, and the catch below turns that
                // into false.
                var lcid = DriveLanguageMapper.ToLcid(driveLanguage.DriveLanguageEnum);
                m_driveConnector.SetDriveLanguageForChannel(m_channel, driveLanguage, lcid);
            }
            catch (Exception f)
            {
                // Only the exception message is logged, not the stack trace.
                m_loggerManager.LogWarning(Resources.Resources.GetString(Resources.Resources.FAILED_TO_WRITE_DRIVE_LOCALE), f.Message);
                return false;
            }
            return true;            
        }
    }
}
