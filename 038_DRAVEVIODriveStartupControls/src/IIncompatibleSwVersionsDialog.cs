/*
 * Contract for a dialog that reports software version incompatibilities among channels and
 * packages and offers the user a set of options. Callers push channels, packages and options
 * through setter-only properties, set messages with OK and Cancel texts, show progress or notices,
 * then call ShowDialog and read Result.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Controls
{
    public interface IIncompatibleSwVersionsDialog
    {
        /// <summary>
        /// Write-only, so the dialog receives channels but exposes no way to read them back.
        /// </summary>
        IEnumerable<IChannelInfo> Channels
        {
            set;
        }

        DriveStartupPackage[] Packages
        {
            set;
        }

        void SetErrorMessageWithOkCancelOptions(string errorMessage, string ok, string cancel);
        void SetWarningMessageWithOkCancelOptions(string warningMessage, string ok, string cancel);

        IHelpService HelpService { get; set; }
        bool HelpEnabled { get; set; }
        string HelpLink { get; set; }

        void ShowProgress(string message);
        void ShowError(string message);
        void ShowWarning(string message);
        void ShowInformation(string message);
        new DialogResult ShowDialog();

        DialogOption Result { get; }
        DialogOption[] Options { set; }
    }
}
