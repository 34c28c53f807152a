/*
 * Applies one online value for a parameter to the dialog's matching item, returning early while
 * _disposing is set and throwing once the token is cancelled. The item is found by its address's
 * parameter form, and only an online item is updated through _parameterItemUpdater for the current
 * step.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Models;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        private void _refreshOnlineParameter(string parameterForm, FormattedValue value, CancellationToken cancellationToken)
        {
            if (_disposing)
            {
                return;
            }

            // Throws OperationCanceledException rather than returning, so the caller sees the
            // cancellation.
            if (cancellationToken.IsCancellationRequested)
            {
                cancellationToken.ThrowIfCancellationRequested();
            }

            // Takes the first match and is null when no item has this form, in which case the
            // value is dropped.
            var parameterItem =
                _parameterItems.FirstOrDefault(p => p.Address.ParameterForm == parameterForm);

            // _disposing is checked again after the lookup, and items that are not online keep
            // their value.
            if (parameterItem != null && !_disposing && parameterItem.IsOnline)
            {
                _parameterItemUpdater.UpdateValue(parameterItem, _currentStep, value);
            }
        }
    }
}
