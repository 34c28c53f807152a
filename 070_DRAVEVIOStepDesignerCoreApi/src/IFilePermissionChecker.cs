/*
 * Declares two boolean checks on a file name, one for ACL and one for write permissions.
 */
namespace DRAVEVIO.StepDesigner.Core.Api
{
    public interface IFilePermissionChecker
    {
        bool HasAclPermisssions(string fileName);
        bool HasWritePermissions(string fileName);
    }
}
