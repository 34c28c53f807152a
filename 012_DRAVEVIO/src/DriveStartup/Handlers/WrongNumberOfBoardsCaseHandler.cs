/*
 * Sets a translated error on the dialog the base handler prepared, shows it, and returns the
 * callback result of the first option whose Result equals what the dialog returned.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Handlers
{
    public class WrongNumberOfBoardsCaseHandler : Project2ConnectionStateBindingErrorHandlerBase
    {
        public WrongNumberOfBoardsCaseHandler(IIncompatibleSwVersionsDialog dialog, IDriveConnectivityService driveConnectivity)
            : base(dialog, driveConnectivity)
        {
        }

        public override bool Handle(params DriveStartupPackage[] proposedPackages)
        {
            // Must run first so channels, packages and options are on the dialog before it is
            // shown.
            base.Handle(proposedPackages);
            errorHandlingDialog.ShowError(Translator.Translate("9000"));
            var dialogResult = ShowDialog();
            var configuration =
                Options.FirstOrDefault(q => q.Result == dialogResult);
            return configuration.Callback();
        }
    }
}
