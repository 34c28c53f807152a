/*
 * Code-behind for a dialog that shows drive parameters in a grid, handling the dialog's events and
 * teardown. Parameters enter the grid's bound list in two ways: the user picks them in a selector
 * dialog, or the filter editor's Apply triggers a reload that rebuilds the list from the current
 * step and the item dictionary according to the filter flags. Channel status batches trigger
 * reads, and configuration changes refresh the matching row's project item. Dispose detaches every
 * handler the dialog attached and disposes the value listener and the refresh scheduler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Reactive;
using System.Reactive.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Common;
using DRAVEVIO.DriveStartup.Controls.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Resources;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Scheduling;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using DRAVEVIO.DataStructures;

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
    {
        protected override void Dispose(bool disposing)
        {
            // The drop-down editor is the one most recently installed by GetParameters, so only
            // its Apply handler is detached here.
            var dropDownEditor = toolStripDropDownButtonAccess?.DropDown as ToolStripDropDownEditor<ActualParametersFilter>;

            if (dropDownEditor != null)
                dropDownEditor.Apply -= OnActualParametersFilter;

            if (_configuration != null)
                _configuration.ConfigurationChanged -= OnConfigChanged;

            if (_navigationService != null)
                _navigationService.StepChanged -= NavigationService_SelectedItemChanged;

            if (_driveConnector != null)
                _driveConnector.Disconnecting -= OnDriveDisconnecting;

            if (_listener != null)
            {
                // The handler is removed before the listener is disposed, so no value callback can
                // reach a form that is being torn down.
                _listener.Changed -= UpdateValueCallback;
                _listener.Dispose();
            }

            if (dataGridViewParameters != null)
                dataGridViewParameters.CellFormatting -= ParametersGrid_CellFormatting;

            if (_refreshDataScheduler != null)
            {
                _refreshDataScheduler.Dispose();
                // Setting the field to null makes a repeated Dispose call skip the scheduler
                // instead of disposing it twice.
                _refreshDataScheduler = null;
            }

            // The owned components are disposed only on the explicit disposing path, while the
            // unsubscriptions above run on both paths.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        protected virtual void OnSelectedParameterChanged(ReadWriteEventArgs e)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var handler = SelectedParameterChanged;
            if (handler != null)
                handler(this, e);
        }

        private void OnActualParameterClick(object o, EventArgs eventargs)
        {
            var dialog = _parametersSelector as ScalableForm;

            // Nothing happens unless the selector is a ScalableForm and the user confirms it with
            // OK.
            if (dialog == null || dialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Both add commands stay disabled while the list is built, and the finally block
                // turns them back on even if an exception is thrown.
                addParametersToolStripMenuItem.Enabled = false;
                addParametersToolStripButton.Enabled = false;

                var alreadyAddedParameters = new List<IParameter>();
                var existingItems = _parameterItems.ToArray();
                var newItems = new List<BaseParameterItem>();

                var actualParameters = _parametersSelector.SelectedParameters;

                foreach (var par in actualParameters)
                {
                    // Any selected parameter whose Address matches an item already in the grid is
                    // only collected for the notice below and is not added again.
                    var foundExisting = existingItems.Any(p => p.Address.Equals(par.Address));
                    if (foundExisting)
                    {
                        alreadyAddedParameters.Add(par);
                        continue;
                    }

                    var dp = _parametersProvider.GetParameter(par.Address);

                    // Addresses the provider cannot resolve are dropped without being reported to
                    // the user.
                    if (dp == null) continue;

                    var item = new ParameterItem(dp, m_loggerManager);
                    item.UpdateParameter(dp);

                    newItems.Add(item);
                }

                dataGridViewParameters.SuspendLayout();

                // All new items are added in one batch and the bindings are reset once, so the
                // grid refreshes a single time rather than once per parameter.
                _parameterItems.AddRange(newItems);
                _parameterItems.ResetBindings();

                dataGridViewParameters.ResumeLayout();

                if (alreadyAddedParameters.Count > 0)
                {
                    // The names of the parameters that were already present are joined into one
                    // string and shown to the user in an information box.
                    var names = StringExtensions.Concat(alreadyAddedParameters.Select(p => p.Name), "");

                    MessageBox.Show(string.Format(Properties.Resources.ResourceManager.GetString(""), names),
                        Properties.Resources.ResourceManager.GetString(""),
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            finally
            {
                addParametersToolStripMenuItem.Enabled = true;
                addParametersToolStripButton.Enabled = true;

                Cursor.Current = Cursors.Default;
            }
        }

        private void OnDisplayFormatClick(object sender, EventArgs e)
        {
            // This assumes exactly one selected row; the display format command is enabled only
            // when the selected row count is 1.
            var item = (ParameterItem)dataGridViewParameters.SelectedRows[0].DataBoundItem;

            _displayFormatChooserDialog.SelectedFormat = item.DisplayFormat;

            if (_displayFormatChooserDialog.ShowDialog() != DialogResult.OK)
                return;

            // If the chosen format equals the current one, the row is left alone and is not
            // redrawn.
            if (item.DisplayFormat == _displayFormatChooserDialog.SelectedFormat)
                return;

            item.DisplayFormat = _displayFormatChooserDialog.SelectedFormat;

            // Only the edited row is invalidated, so the grid repaints just that row with the new
            // format.
            dataGridViewParameters.InvalidateRow(dataGridViewParameters.SelectedRows[0].Index);
        }

        private void OnChannelStatusChanged(IList<EventPattern<ChannelStatusChangedEventArgs>> chs)
        {
            // A batch is ignored only when every change is on a control unit board or every change
            // is on an unknown board; a mixed batch is passed on in full.
            if ((chs == null) || (chs.All(p => p.EventArgs.Channel.BoardPlatform == BoardPlatformType.BCU)) || (chs.All(p => p.EventArgs.Channel.BoardPlatform == BoardPlatformType.Unknown)))
                return;

            // The channels from every event in the batch are read in a single call.
            Read(chs.Select(p => p.EventArgs.Channel).ToList());
        }

        private void OnConfigChanged(ConfigurationChangedEventArgs args)
        {
            // Rows are matched to the changed item by project item name, and only the first match
            // is updated; rows without a project item are skipped.
            var internalParameter = _parameterItems.FirstOrDefault(p => p.ProjectItem != null && p.ProjectItem.Name == args.Item.Name);

            if (internalParameter != null)
            {
                internalParameter.ProjectItem = args.Item;

                dataGridViewParameters.Invalidate();
            }
        }

        private void OnDeleteSelectedParameters(object sender, CancelEventArgs e)
        {
            // Selection-dependent menu entries are enabled here: display format needs exactly one
            // selected row, and remove needs at least one selected item.
            setDisplayFormatToolStripMenuItem.Enabled = dataGridViewParameters.SelectedRows.Count == 1;
            removeToolStripMenuItem.Enabled = GetSelectedItems().Any();
        }

        private ActualParametersFilter GetParameters()
        {
            // Each call installs a new editor as the drop-down and subscribes to its Apply event,
            // and the call returns that editor's filter object.
            var editor = new ToolStripDropDownEditor<ActualParametersFilter>();

            toolStripDropDownButtonAccess.DropDown = editor;
            editor.Apply += OnActualParametersFilter;

            return editor.Editor;
        }

        // An applied filter reloads the list.
        private void OnActualParametersFilter(object sender, EventArgs e)
        {
            ReloadData();
        }

        private List<BaseParameterItem> GetParametersList(bool showOnlyValuesChanged, CancellationToken ct)
        {
            var value = new List<BaseParameterItem>();

            try
            {
                // Filter is a bit set, so Online and Modified can both apply. With both bits set,
                // the current step's parameters come first, followed by the dictionary items whose
                // addresses are not already in the list.
                if ((_filter.Filter & (int)ActualParametersFilter.Filtering.Online) != 0)
                {
                    var stepParameters = DRAVEVIO.DriveStartup.Services.DriveStartupStepHelper.GetStepParameters(_currentStep, _parametersProvider);
                    value.AddRange(_parameterItemUpdater.GetStepParameters(stepParameters, _currentStep, _parameterItemDictionary));
                }

                if ((_filter.Filter & (int)ActualParametersFilter.Filtering.Modified) != 0)
                {
                    var alreadyAddedParameters = value.Select(p => p.Address);
                    // Matching is done by Address, so a parameter that is both a step parameter
                    // and a dictionary entry appears only once, as the step item.
                    var unrecognized = _parameterItemDictionary.Select(p => p.Value).Where(z => !alreadyAddedParameters.Contains(z.Address));

                    // Values are refreshed for the remaining items before they are appended, with
                    // showOnlyValuesChanged and the cancellation token passed through.
                    _parameterItemUpdater.UpdateUnknownDriveValues(unrecognized, showOnlyValuesChanged, ct);

                    value.AddRange(unrecognized);
                }

                // The configuration is updated from the combined list only after both filter
                // branches have finished.
                ApplyChangesToConfiguration(value);
            }
            catch (Exception ex)
            {
                // Any exception, including a cancellation raised by the updater, is logged and
                // swallowed, and the items gathered before the failure are still returned.
                m_loggerManager.LogError(ex, LogIds.AC_ACTUALPARAMDIALOG_GETPARAMETERSLIST);
            }
            return value;
        }
    }
}
