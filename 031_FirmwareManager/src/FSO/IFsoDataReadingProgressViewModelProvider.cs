/*
 * Creates the progress view model for reading FSO data from a drive and a package into a shared
 * context.
 */
using FirmwareManager.Common;

namespace FirmwareManager.FSO
{
    public interface IFsoDataReadingProgressViewModelProvider
    {
        IDeterminateProgressViewModel Create(
            Core.Lib.Interface.IDrive drive, IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext);
    }
}
