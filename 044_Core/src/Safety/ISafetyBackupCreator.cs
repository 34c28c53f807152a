/*
 * Declares creating a backup of a drive into a named file and reporting success as a bool.
 */
using Core.Lib.Interface;

namespace Core.Safety
{
    public interface ISafetyBackupCreator
    {
        bool CreateBackup(IUiDrive drive, string fileName);
    }   
}
