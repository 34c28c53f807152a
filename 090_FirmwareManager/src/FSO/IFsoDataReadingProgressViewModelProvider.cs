/*
 * Creates a progress view model for reading FSO data from a drive, given the package reader and
 * the shared context.
 */
using Core.Lib.Interface;
using FirmwareManager.Common;

namespace FirmwareManager.FSO
{
    public interface IFsoDataReadingProgressViewModelProvider
    {
        IDeterminateProgressViewModel Create(IUiDrive drive, IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext);
    }
}
