/*
 * Declares a single migration call that takes an old path string and a new path string.
 */
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IPlotMigrator
    {
        void MigratePlotToNewFolder(string oldPath, string newPath);
    }
}
