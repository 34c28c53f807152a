/*
 * Declares a factory that creates a package uploader for a given package file name.
 */
namespace Core.Lib.UnicosLoader.Managers
{
    using NativeWrappers;

    public interface IUnicosLoadingPackageUploaderFactory
    {
        IUnicosLoadingPackageUploader Create(string packageFileName);
    }
}
