/*
 * Enumerates three report kinds; Commissioning is the default value.
 */
namespace DRAVEVIO.DriveStartup.WizardEngine.Packaging
{
    public enum ReportType
    {
        Commissioning,
        Daily,
        Data
    }
}
