/*
 * Returns the package file path for a given FSO module type.
 */
namespace FirmwareManager.FSO
{
    public interface IFsoUpdatePackagePathProvider
    {
        string GetPackageFilePath(FsoModuleType fsoType);
    }
}
