/*
 * Distinguishes a parameters backup from a safety backup.
 */
namespace FirmwareManager.Common.Providers
{
    public enum BackupType
    {
        ParametersBackup,
        SafetyBackup
    }
}
