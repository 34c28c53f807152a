/*
 * Prepares the dialog through the base handler, sets a translated warning rather than an error,
 * shows the dialog and returns the result of the callback tied to the button chosen.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Handlers
{
    public class WrongVersionOfBoardsCaseHandler : Project2ConnectionStateBindingErrorHandlerBase
    {
        public WrongVersionOfBoardsCaseHandler(IIncompatibleSwVersionsDialog dialog, IDriveConnectivityService driveConnectivity)
            : base(dialog, driveConnectivity)
        {
        }

        public override bool Handle(params DriveStartupPackage[] proposedPackages)
        {
            base.Handle(proposedPackages);
            errorHandlingDialog.ShowWarning(
                Translator.Translate("9810")
                );
            var dialogResult = ShowDialog();
            // Options must be set before Handle, since the dialog result is looked up in it after
            // the dialog closes.
            var configuration =
                this.Options.FirstOrDefault(q => q.Result == dialogResult);
            return configuration.Callback();
        }
    }
}
