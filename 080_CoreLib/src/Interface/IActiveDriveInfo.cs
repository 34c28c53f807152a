/*
 * Exposes only the active drive's name, read-only.
 */
namespace Core.Lib.Interface
{
    public interface IActiveDriveInfo
    {
        string ActiveDriveName { get; }
    }
}
