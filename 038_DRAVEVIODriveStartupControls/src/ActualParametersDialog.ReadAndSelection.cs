/*
 * Sets up the parameter grid, reacts to form, dongle, wizard-step and navigation events by
 * refreshing or reloading the shown values, and handles pinning, unpinning and removing of
 * selected rows. The grid is bound to _parameterItems, so a row's index is also used as an index
 * into that collection. Scheduled reads go through _refreshDataScheduler, whose pending work is
 * cleared when the current step or the navigation selection changes. The _isTogglingSelection flag
 * links ToggleSelect and the channel-list Read overload: it blocks re-entry while pins change and
 * skips offline value updates meanwhile. Pinned items are recorded in _parameterItemDictionary,
 * keyed by address.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DataStructures;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Views.ActualParameters;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Scheduling;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Configuration;
using Autofac;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;
using Action = System.Action;

namespace DRAVEVIO.DriveStartup.Controls
{
  public partial class ActualParametersDialog : ScalableForm, IWizardView, IActualParametersDialogView, IComponentTextInitialization
  {
    private void InitializeReadWriteView()
    {
      dataGridViewParameters.DefaultCellStyle.Font = DefaultFont;
      dataGridViewParameters.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      dataGridViewParameters.BorderStyle = BorderStyle.None;
      dataGridViewParameters.CellBorderStyle = DataGridViewCellBorderStyle.None;
      dataGridViewParameters.DataSource = _parameterItems;

      // Columns are looked up by the bound property names, so this relies on the DataSource
      // assignment above having generated one column per BaseParameterItem property.
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Status)].Width = 20;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Status)].Resizable = DataGridViewTriState.False;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Parameter)].Width = 160;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Parameter)].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.DisplayValue)].Width = 100;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.DisplayValue)].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
      // The pin column renders with a custom cell type instead of the default generated cell.
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Pin)].CellTemplate = new DataGridViewPinCell();
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Pin)].Width = 20;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Pin)].Resizable = DataGridViewTriState.False;

      // Only these three columns get a fixed position (Status, then Board, then Parameter); the
      // other generated columns follow them.
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Status)].DisplayIndex = 0;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Board)].DisplayIndex = 1;
      dataGridViewParameters.Columns[nameof(BaseParameterItem.Parameter)].DisplayIndex = 2;
    }

    private void InitializeDataView()
    {
      RefreshParameters();
      // Invoke runs RefreshData on the control's thread and blocks until it finishes, so the data
      // is loaded after the parameter list has been refreshed.
      Invoke(new Action(RefreshData));
    }

    private void ActualParametersDialog_Activated(object sender, EventArgs e)
    {
      RefreshParameters();
    }

    private void DongleServices_DongleIdSet(DongleIdSetEventArgument e)
    {
      ReloadData(false);
    }

    private void ActualParametersDialog_VisibleChanged(object sender, EventArgs e)
    {
      ReloadData(false);
    }

    private void WizardStateManager_CurrentStepChanged(IWizardStep newStep)
    {
      // BeginInvoke queues the step change on the UI thread without blocking whoever raised the
      // event.
      BeginInvoke(new Action(() => CurrentStepChanged(newStep)));
    }

    private void NavigationService_SelectedItemChanged(object sender, EventArgs e)
    {
      // Pending scheduled reads are dropped so results for the previous selection cannot arrive
      // after the switch.
      _refreshDataScheduler.Clear();
      RefreshParameters();

      if (_configuration != null)
      {
        // Detaching from the old configuration first stops its changes from reaching
        // OnConfigChanged after the switch.
        _configuration.ConfigurationChanged -= OnConfigChanged;
      }

      // When no step is current, the handler stays detached from every configuration and the
      // stored configuration reference is left unchanged.
      if (_navigationService.CurrentStep == null)
      {
        return;
      }

      _configuration = _navigationService.CurrentStep.Configuration;
      // Removing before adding keeps a single subscription even when the same configuration is
      // selected again.
      _configuration.ConfigurationChanged -= OnConfigChanged;
      _configuration.ConfigurationChanged += OnConfigChanged;
    }

    /// <summary>
    /// Stores the new step, drops queued reads and reloads. ReloadData is called with false, the
    /// same argument used by the dongle and visibility handlers.
    /// </summary>
    private void CurrentStepChanged(IWizardStep step)
    {
      _currentStep = step;

      _refreshDataScheduler.Clear();
      ReloadData(false);
    }

    private void Read(ReadWriteEventArgs e)
    {
      // The scheduler supplies the token to the lambda; the captured event argument provides the
      // parameter form and the value to refresh.
      _refreshDataScheduler.Invoke(token => _refreshOnlineParameter(e.Address.ParameterForm, e.Value, token), null);
    }

    private void Read(List<IChannelInfo> channels)
    {
      // Offline updates are skipped while ToggleSelect is changing pins, because that method sets
      // this flag for its whole run.
      if (_isTogglingSelection)
      {
        return;
      }

      _refreshDataScheduler.Invoke(token => UpdateOfflineItemsValues(token), null);
    }

    private void CloseButton_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void UpdateHeaderText(object sender, EventArgs e)
    {
      var text = string.Format("",
        Properties.Resources.ResourceManager.GetString(""));
      dataGridViewParameters.Text = text;
    }

    private void ReadWriteView_SelectionChanged(object sender, EventArgs e)
    {
      // The array snapshot is indexed by the selected row's index. Editing is enabled only when
      // exactly one row is selected, it has a drive value and it is not pinned.
      BaseParameterItem[] items = _parameterItems.ToArray();

      if (dataGridViewParameters.SelectedRows.Count != 1
          || items[dataGridViewParameters.SelectedRows[0].Index].DriveValue == null
          || items[dataGridViewParameters.SelectedRows[0].Index].IsPinned)
      {
        editToolStripMenuItem.Enabled = false;
      }
      else
      {
        editToolStripMenuItem.Enabled = true;
      }

      // Only a single selection raises the selected-parameter notification.
      if (dataGridViewParameters.SelectedRows.Count != 1)
      {
        return;
      }

      var item = (ParameterItem)dataGridViewParameters.SelectedRows[0].DataBoundItem;
      var address = item.Address;
      try
      {
        if (item.DriveValue != null)
        {
          OpcAddress oAddress;
          // The notification is raised only when the address text parses as an OpcAddress.
          // Otherwise the selection change is ignored.
          if (OpcAddress.TryParse(item.Address.ToString(), out oAddress))
          {
            OnSelectedParameterChanged(
              new ReadWriteEventArgs(item.DriveValue, address, oAddress, item.DriveValue.ToString()));
          }
        }
      }
      catch (Exception ex)
      {
        // The address and display value are logged with the exception, then the original exception
        // is rethrown unchanged.
        string[] messageParts = new string[5];
        messageParts[0] = "e.Address:  ";
        messageParts[1] = address == null ? null : address.ToString();
        messageParts[2] = "e.DriveValue:  ";
        messageParts[3] = item.DisplayValue;
        messageParts[4] = ex.ToString();

        m_loggerManager.LogError(ex, string.Concat(messageParts));
        throw;
      }
    }

    /// <summary>
    /// Links each item to the configuration entry whose Name equals its address text.
    /// SingleOrDefault gives null when no entry matches and throws when several do. Without a
    /// configuration, no items are touched.
    /// </summary>
    private void ApplyChangesToConfiguration(IEnumerable<BaseParameterItem> items)
    {
      if (_configuration == null)
      {
        return;
      }
      foreach (BaseParameterItem item in items)
      {
        var i = item;
        var projectParamter =
          _configuration.SingleOrDefault(h => h.Name == i.Address.ToString());

        item.ProjectItem = projectParamter;
      }
    }

    private IEnumerable<ParameterItem> GetSelectedItems()
    {
      // Rows whose bound item is not a ParameterItem are filtered out, not returned as null.
      return dataGridViewParameters.SelectedRows.OfType<DataGridViewRow>().Select(i => i.DataBoundItem as ParameterItem).Where(j => j != null);
    }

    private void deselect_Click(object sender, EventArgs e)
    {
      try
      {
        // The unpin controls are disabled during the operation, and the finally block enables them
        // again even if ToggleSelect throws.
        unpinToolStripMenuItem.Enabled = false;
        unpinToolStripButton.Enabled = false;

        ToggleSelect(false);
      }
      finally
      {
        unpinToolStripMenuItem.Enabled = true;
        unpinToolStripButton.Enabled = true;
      }
    }

    private void ToggleSelect(bool select)
    {
      // A second call while one is running returns at once.
      if (_isTogglingSelection)
      {
        return;
      }
      try
      {
        _isTogglingSelection = true;
        Cursor.Current = Cursors.WaitCursor;
        RefreshParameters();

        foreach (DataGridViewRow row in dataGridViewParameters.SelectedRows)
        {
          int index = row.Index;
          // A row index of -1 has no matching item in _parameterItems, so that row is skipped.
          if (index == -1) continue;
          BaseParameterItem item = _parameterItems[index];
          if (item == null) continue;
          // Items without a drive value are never pinned or unpinned, matching the rule in Pin.
          if (item.DriveValue == null) continue;
          item.IsPinned = select;
          SetRowStyle(dataGridViewParameters, item, index);
        }
        dataGridViewParameters.ClearSelection();
        // The full item list is passed on after the pins change, not only the rows that changed.
        ListenPinedParameters(_parameterItems.ToArray());
      }
      finally
      {
        // The flag is reset in finally, so an exception cannot leave channel reads and further
        // toggles blocked.
        _isTogglingSelection = false;
        Cursor.Current = Cursors.Default;
      }
    }

    private void select_Click(object sender, EventArgs e)
    {
      try
      {
        // The pin controls are disabled while pinning runs and enabled again in finally.
        pinToolStripMenuItem.Enabled = false;
        pinToolStripButton.Enabled = false;

        ToggleSelect(true);
      }
      finally
      {
        pinToolStripMenuItem.Enabled = true;
        pinToolStripButton.Enabled = true;
      }
    }

    private void RemoveSelectedItems()
    {
      // Each selected item is unpinned before it leaves the bound list, which also removes its
      // grid row.
      foreach (ParameterItem selectedItem in GetSelectedItems())
      {
        Unpin(selectedItem);
        _parameterItems.Remove(selectedItem);
      }
    }

    private void _removeToolStripMenuItem_Click(object sender, EventArgs e)
    {
      RemoveSelectedItems();
    }

    #region Public and protected methods

    /// <summary>
    /// Does nothing for items without a drive value. Because the dictionary is keyed by address,
    /// pinning again, or pinning another item with the same address, keeps the entry added first.
    /// </summary>
    public virtual void Pin(BaseParameterItem item)
    {
      if (item.DriveValue == null)
      {
        return;
      }

      item.IsPinned = true;
      if (_parameterItemDictionary.ContainsKey(item.Address) == false)
      {
        _parameterItemDictionary.Add(item.Address, item);
      }
    }

    #endregion Public and protected methods
  }
}
