/*
 * Fills a shared dialog for connection-binding errors with the connectivity service's channels,
 * the proposed packages and, when Options is set, one option per entry. The subclasses here call
 * Handle first, then add a message, show the dialog and return the chosen option's callback
 * result.
 */
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Handlers
{
    public class Project2ConnectionStateBindingErrorHandlerBase : IProject2ConnectionStateBindingErrorHandler
    {
        protected readonly IDriveConnectivityService m_driveConnector;
        protected IIncompatibleSwVersionsDialog errorHandlingDialog;
        public Project2ConnectionStateBindingErrorHandlerBase(IIncompatibleSwVersionsDialog dialog, IDriveConnectivityService driveConnectivity)
        {
            errorHandlingDialog = dialog;
            m_driveConnector = driveConnectivity;
        }

        /// <summary>
        /// Each entry becomes a dialog option with its text and result; subclasses match the dialog
        /// result against Result to pick the callback.
        /// </summary>
        public ConnectionValidationErrorDialogOptions[] Options { get; set; }

        public virtual bool Handle(params DriveStartupPackage[] proposedPackages)
        {
            ShowConnectionError(proposedPackages);
            return false;
        }

        /// <summary>
        /// Returns DialogResult.None when no dialog was supplied.
        /// </summary>
        protected DialogResult ShowDialog()
        {
            if(errorHandlingDialog != null)
            {
                return errorHandlingDialog.ShowDialog();
            }
            return DialogResult.None;
        }

        private void ShowConnectionError(DriveStartupPackage[] packages)
        {
            errorHandlingDialog.Channels = m_driveConnector.Channels;
            errorHandlingDialog.Packages = packages;
            if(Options != null)
            {
                errorHandlingDialog.Options = Options.Select(q => new DialogOption(q.OptionText, q.Result)).ToArray();
            }
        }
    }
}
