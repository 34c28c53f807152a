/*
 * Holds the file name of the drive startup settings XML.
 */
namespace DRAVEVIO.DS.DriveStartup.Core.Api
{
    public class DriveStartupConstants
    {
        public const string SettingsFileName = "DriveStartupSettings.xml";
    }
}
