/*
 * The first three members take 0 to 2. DriveStartupProjectFile is set to 4, so
 * OldDriveStartupProjectFile is 5 and no member has the value 3.
 */
namespace Core.Services
{
    public enum AssociatedFiles
    {
        ParameterFile,
        CustomParameterFile,
        WorkspaceFile,
        DriveStartupProjectFile = 4,
        OldDriveStartupProjectFile
    }
}
