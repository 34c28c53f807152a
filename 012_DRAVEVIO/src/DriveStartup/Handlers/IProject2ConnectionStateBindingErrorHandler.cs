/*
 * Contract for a binding-error handler with settable dialog options and a bool-returning Handle
 * over proposed packages.
 */
using DRAVEVIO.DriveStartup.Packaging;

namespace DRAVEVIO.DriveStartup.Handlers
{
    public interface IProject2ConnectionStateBindingErrorHandler
    {
        ConnectionValidationErrorDialogOptions[] Options { get; set; }
        bool Handle(params DriveStartupPackage[] proposedPackages);
    }
}
