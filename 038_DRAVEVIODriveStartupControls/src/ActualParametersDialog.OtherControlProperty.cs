/*
 * Exposes the dialog form itself as a plain Windows Forms Control, so code that holds the dialog
 * can place, show or lay it out like any other control.
 */
using System.Timers;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Properties;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : Forms.ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        /// <summary>
        /// Returns this same form instance rather than a child control; being virtual, a derived
        /// dialog can return another control instead.
        /// </summary>
        public virtual Control Control => this;
    }
}
