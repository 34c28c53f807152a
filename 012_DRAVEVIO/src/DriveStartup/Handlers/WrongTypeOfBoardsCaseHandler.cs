/*
 * Sets a translated error message on the dialog the base handler prepared, shows it, and returns
 * whatever the callback of the matching option returns.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Handlers
{
    public class WrongTypeOfBoardsCaseHandler : Project2ConnectionStateBindingErrorHandlerBase
    {
        public WrongTypeOfBoardsCaseHandler(IIncompatibleSwVersionsDialog dialog, IDriveConnectivityService driveConnectivity)
            : base(dialog, driveConnectivity)
        {
        }

        public override bool Handle(params DriveStartupPackage[] proposedPackages)
        {
            base.Handle(proposedPackages);
            errorHandlingDialog.ShowError(Translator.Translate("9948"));
            var dialogResult = ShowDialog();
            // First match wins: with entries for OK and Cancel, closing with Cancel runs the
            // Cancel entry's callback, and its bool becomes the handler's result.
            var configuration =
                this.Options.FirstOrDefault(q => q.Result == dialogResult);
            return configuration.Callback();
        }
    }
}
