namespace FirmwareManager.FSO
{
    /// <summary>
    /// Resolves the update package path for a module type.
    /// </summary>
    public interface IFsoUpdatePackagePathProvider
    {
        string GetPackageFilePath(FsoModuleType fsoType);
    }
}
