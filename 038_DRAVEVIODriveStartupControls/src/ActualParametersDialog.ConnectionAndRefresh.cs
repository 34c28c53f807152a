/*
 * Reacts to drive and application events for the actual-parameters dialog. Connection status
 * changes and reload requests reload the data, and a drive disconnect drops pending scheduled
 * refreshes and repaints the grid. A language change re-applies texts to the form and to every
 * sub-control that supports it. Offline values are pushed channel by channel through the parameter
 * item updater, and the grid repaint afterwards is routed onto the GUI thread.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        private void OnConnectionStatusChanged(ConnectionStatus obj)
        {
            ReloadData();
        }

        private void OnDriveDisconnecting(object sender, EventArgs e)
        {
            // Returns early once the form is disposed, so the scheduler and the grid are not
            // touched afterwards.
            if (IsDisposed)
            {
                return;
            }

            // Pending scheduled refreshes are discarded before the repaint; the null check covers
            // a form where no scheduler was assigned.
            if (_refreshDataScheduler != null) _refreshDataScheduler.Clear();

            RefreshParameters();
        }

        private void OnReloadRequested(EventPattern<EventArgs> eventPattern)
        {
            if (IsDisposed)
            {
                return;
            }

            // Unlike OnConnectionStatusChanged, which calls ReloadData with no argument, a reload
            // request passes true.
            ReloadData(true);
        }

        private void ApplicationLanguageChangedHandler(ApplicationLanguageChangedEventArgument argument)
        {
            InitializeComponentText();

            // The form's own texts are set above; this loop does the same for nested controls that
            // implement the same interface.
            foreach (IComponentTextInitialization component in this.GetAllSubControls<IComponentTextInitialization>())
            {
                component.InitializeComponentText();
            }
        }

        /// <summary>
        /// Does nothing when the _isTogglingSelection flag is set; otherwise every channel of _driveConnector gets
        /// its offline values updated before the grid is refreshed.
        /// </summary>
        private void UpdateOfflineItemsValues(CancellationToken cancellationToken)
        {
            if (_isTogglingSelection)
            {
                return;
            }

            foreach (var channel in _driveConnector.Channels)
            {
                // A fresh list is copied from _parameterItems for each channel, so each update call
                // gets its own snapshot of the items.
                _parameterItemUpdater.UpdateOfflineItemsValues(_parameterItems.ToList(), 
                    channel, 
                    cancellationToken);
            }

            // The repaint goes through InvokeOnGui so the grid control is touched on the GUI
            // thread.
            this.InvokeOnGui(RefreshParameters);
        }

        private void RefreshParameters()
        {
            dataGridViewParameters.Refresh();
        }

        private void ClearParameters()
        {
            // Layout is suspended while both collections are emptied. The item list and the lookup
            // dictionary are cleared together so they stay in step.
            dataGridViewParameters.SuspendLayout();

            _parameterItems.Clear();
            _parameterItemDictionary.Clear();
            dataGridViewParameters.ResumeLayout();
        }

        private void RunViewAction()
        {
            Bunv6swkpNEQS4CkmdC(this);
        }
    }
}
