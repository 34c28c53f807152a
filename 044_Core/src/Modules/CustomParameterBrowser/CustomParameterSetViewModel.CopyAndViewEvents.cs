/*
 * Connects a custom parameter set view to this view model and handles the actions that view
 * raises: copying offline values to the drive, copying parameters to the clipboard, deleting
 * entries, and reacting to drive connection changes. The handlers and helpers work on the shared
 * parameter list, the _parameterSetView instance and the _driveParameterSource field.
 * RegisterViewEvents subscribes the handlers and makes this object the view's DataContext, and
 * UnregisterViewEvents undoes both. GetDriveParameterSource hooks OnConnectionChanged to each
 * source it fetches, so missing-parameter placeholders made by CreateMissingParameterViewModel can
 * later be swapped for live view models.
 */
namespace Core.Modules.CustomParameterBrowser
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;

  using Core.Bluetooth;
  using Core.Events;
  using Core.Lib;
  using Core.Lib.BaseClass;
  using Core.Lib.Events;
  using Core.Lib.Extensions;
  using Core.Lib.Interface;
  using Core.Lib.Threading;
  using Core.Modules.ParameterBrowser.Views;

  using Core.Modules.OpcServer.Wrapper.OpcAddresses;

  using Unity;

  public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
  {
    /// <summary>
    /// Refreshes the browser first, then writes each item's offline value into its live view model.
    /// When the view is not active, it shows a localized message and writes nothing.
    /// </summary>
    private void OnCopyOfflineValuesToDrive(object sender, EventArgs args)
    {
      this.RefreshParameterBrowser();

      if (!this._parameterSetView.IsActive)
      {
        MessageBox.Show(this._localizationProvider.GetTranslation("copyofflinevaluesnotpossible"));
        return;
      }

      foreach (var parameter in this.Parameters)
      {
        if (parameter.OfflineParameterViewModel == null)
        {
          continue;
        }

        if (parameter.OfflineParameterViewModel.Parameter == null)
        {
          continue;
        }

        // Only items that have an offline parameter and an offline value are written. An entry
        // with a null anywhere in that chain is skipped without notice.
        if (parameter.OfflineParameterViewModel.Value == null)
        {
          continue;
        }

        // Assigning Value on the live view model is how the offline value reaches the drive side.
        parameter.ParameterViewModel.Value = parameter.OfflineParameterViewModel.Value;
      }
    }

    /// <summary>
    /// Replaces the clipboard content with one data object in two formats. Readers that know the
    /// list type get the parameter list under the type's full name. Text-only readers get the
    /// output of ConvertToText.
    /// </summary>
    private void OnCopyParameter(object sender, ParameterEventArgs args)
    {
      DataObject dataObject = new DataObject();
      dataObject.SetData(typeof(List<ParameterBaseDTO>).FullName, args.Parameters);
      dataObject.SetData(args.Parameters.ConvertToText());
      Clipboard.SetDataObject(dataObject);
    }

    /// <summary>
    /// Builds one list row for a parameter. IndexText joins group and index with a dot, so group 3
    /// and index 12 give "3.12". IsUpdating copies the current itemsUpdating flag only when the row
    /// is created.
    /// </summary>
    private BrowserParameterItem CreateBrowserParameterItem(int channel, int node, ParameterViewModel parameterViewModel, ParameterViewModel offlineParameterViewModel,
      string itemName, bool isCustomOfflineParameter = false)
    {
      BrowserParameterItem browserParameterItem = new BrowserParameterItem
      {
        IsVisible = true,
        ParameterViewModel = parameterViewModel,
        IndexText = parameterViewModel.Group + "." + parameterViewModel.Index,
        Channel = channel,
        DriveNode = node,
        IsUpdating = this.itemsUpdating,
        IsCustomOfflineParameter = isCustomOfflineParameter,
        OfflineParameterViewModel = offlineParameterViewModel
      };
      return browserParameterItem;
    }

    /// <summary>
    /// Builds a locked, non-signal placeholder view model for a parameter the source could not
    /// supply. It keeps the given value, type and value names so the row can still be shown.
    /// </summary>
    private ParameterViewModel CreateMissingParameterViewModel(int group, int index, string name, object value, DriveParameterType type, int displayDecimals, 
      List<ValueListItem> valueNames, IDriveParameterSource parentParameterSource)
    {
      CustomParameterViewModel parameterViewModel = new CustomParameterViewModel();
      // The localized not-found text is only a fallback. Any non-empty name passed in replaces it.
      String missingparameterText = "-- ??? " + this._localizationProvider.GetTranslation(this, "parameternotfound") + " ???--";
      if (!string.IsNullOrEmpty(name))
      {
        missingparameterText = name;
      }

      parameterViewModel.Parameter = new MissingParameter
      {
        Name = missingparameterText,
        Value = value,
        Type = type,
        DisplayDecimals = displayDecimals,
        ValueNames = valueNames,
        Group = group,
        Index = index,
        IsLocked = true,
        IsSignal = false
      };

      parameterViewModel.ParentParameterSource = parentParameterSource;
      return parameterViewModel;
    }
    
    /// <summary>
    /// Handles connection events from the drive sources hooked in GetDriveParameterSource. A null
    /// argument returns at once, and no redraw is queued.
    /// </summary>
    private void OnConnectionChanged(object sender, ConnectionChangedEventArgs args)
    {
      if (args == null)
      {
        return;
      }

      if (args.EventType == ConnectionEventType.ConnectionShutdown)
      {
        // Only rows with a view model that belong to the event's channel and node are touched.
        IEnumerable<BrowserParameterItem> browserParameterItems = this._parameters.Where(item => item.ParameterViewModel != null && item.Channel == args.Channel && item.DriveNode == args.Node);
        string parameterName = null;
        foreach (var parameterListItem in browserParameterItems)
        {
          // A placeholder for a missing parameter is swapped for a real view model only when the
          // node comes back online. While the node is offline the placeholder stays and only
          // IsConnected changes.
          if (parameterListItem.ParameterViewModel.Parameter is MissingParameter && args.IsConnected)
          {
            // The channel and node are turned into a drive address so the OPC server can look up
            // the real parameter by group and index.
            parameterName = OpcAddressParser.ToDriveAddress(args.Channel, args.Node);
            ParameterViewModel parameterViewModel = this._opcServer?.GetParameterViewModel(parameterName, parameterListItem.ParameterViewModel.Group, parameterListItem.ParameterViewModel.Index);
            if (parameterViewModel == null)
            {
              // If no view model can be built, the item keeps its placeholder and also keeps its
              // old IsConnected flag, because this continue skips the assignment below.
              continue;
            }

            parameterListItem.ParameterViewModel = parameterViewModel;
          }

          parameterListItem.IsConnected = args.IsConnected;
        }
      }
      else if (args.EventType == ConnectionEventType.ConnectedStatusChanged)
      {
        // On a connected-status change, the window manager resolved from the container activates
        // this window by its id and module name. If no manager is resolved, the activation is
        // skipped.
        this._container.Resolve<IWindowManager>()?.Activate(this.WindowId, this._parameterSetView.ModuleName);
      }

      // This runs for every event. The redraw is queued through BeginInvoke, so it happens after
      // this handler has finished.
      this._dispatcherProxy.BeginInvoke(new Action(() => this._parameterSetView.RefreshView(true)));
    }

    /// <summary>
    /// Removes the given parameters, then redraws the view and refreshes the browser. Any exception
    /// from these steps is logged rather than passed on.
    /// </summary>
    private void OnDeleteParameters(object sender, ParameterEventArgs args)
    {
      try
      {
        this.RemoveParameters(args.Parameters);
        this._parameterSetView.RefreshView(true);
        this.RefreshParameterBrowser();
      }
      catch (Exception e)
      {
        this._logger.Error("File cannot be imported: " + e);
      }
    }

    /// <summary>
    /// Reverses RegisterViewEvents. Clearing DataContext first stops bindings from reaching this
    /// object while the handlers are taken off.
    /// </summary>
    private object UnregisterViewEvents()
    {
      this._parameterSetView.DataContext = null;

      this._parameterSetView.ChangeDriveTarget -=
        this.OnChangeDrive;
      this._parameterSetView.ContinuesItemUpdating -= this.OnItemsUpdating;

      this._parameterSetView.CopyOfflineValuesToDrive -= this.OnCopyOfflineValuesToDrive;
      this._parameterSetView.CopyParameter -= this.OnCopyParameter;
      this._parameterSetView.ChangeParameterList -= this.OnUpdatedParameterDataSource;

      this._parameterSetView.CopingWindow -= this.OnParameterUpdated;
      this._parameterSetView.ParameterEntered -= this.OnParameterValueChanged;
      this._parameterSetView.SaveParameterSource -= this.OnSave;

      this._parameterSetView.SendToMonitor -= this.OnWindowMonitorEvent;
      this._parameterSetView.DeleteParameters -= this.OnDeleteParameters;
      this._parameterSetView.FilterStatusChangedEventHandler -= this.CustomParameterBrowserViewFilterStatusChanged;

      return null;
    }

    /// <summary>
    /// Returns the first row matching channel, node, group and index, or null when none matches.
    /// </summary>
    private BrowserParameterItem FindBrowserParameterItem(int channel, int node, int group, int index)
    {
      // Group header rows are left out so that only real parameter entries match.
      return this.Parameters.FirstOrDefault(i => i.Channel.Equals(channel) && i.DriveNode.Equals(node) && i.ParameterViewModel.Group.Equals(group) && i.ParameterViewModel.Index == index && !i.IsGroup);
    }

    /// <summary>
    /// Fetches the parameter source for a node, from the Bluetooth server when useConnection is set
    /// and otherwise from the OPC server. The result overwrites _driveParameterSource, even when it
    /// is null.
    /// </summary>
    private IDriveParameterSource GetDriveParameterSource(int node, int index, bool useConnection = false)
    {
      if (useConnection)
      {
        this._driveParameterSource = this._bluetoothConnection.ServerInstance?.GetParameterSource(node, index);
      }
      else
      {
        this._driveParameterSource = this._opcServer?.GetParameterSource(node, index);
      }

      // Removing the handler before adding it keeps a single subscription when the same source
      // object is returned again.
      if (this._driveParameterSource != null)
      {
        this._driveParameterSource.ConnectionChanged -= this.OnConnectionChanged;
        this._driveParameterSource.ConnectionChanged += this.OnConnectionChanged;
      }

      return this._driveParameterSource;
    }

    /// <summary>
    /// Collects the non-signal rows whose value differs from the default by more than 0.000003.
    /// </summary>
    private IEnumerable<BrowserParameterItem> GetChangedParameters()
    {
      List<BrowserParameterItem> browserp = new List<BrowserParameterItem>();
      foreach (var parameter in this.Parameters)
      {
        if (parameter.ParameterViewModel.Parameter.IsSignal)
        {
          continue;
        }

        // Both values are compared as doubles with a small tolerance. A value of 1.5 against a
        // default of 1.5000001 differs by 1e-7 and is not counted. A value of 2 against a default
        // of 1 differs by 1 and is added. A null value converts to 0.
        if ((Math.Abs(Convert.ToDouble(parameter.ParameterViewModel.Parameter.Value) - Convert.ToDouble(parameter.ParameterViewModel.Parameter.DefaultValue)) > 0.000003))
        {
          browserp.Add(parameter);
        }
      }

      return browserp;
    }

    /// <summary>
    /// Wires every view event to its handler and turns on the custom-window features. Does nothing
    /// when no view is set.
    /// </summary>
    private void RegisterViewEvents()
    {
      if (this._parameterSetView == null)
      {
        return;
      }

      this._parameterSetView.ChangeDriveTarget += this.OnChangeDrive;
      this._parameterSetView.CopyOfflineValuesToDrive += this.OnCopyOfflineValuesToDrive;
      this._parameterSetView.ChangeParameterList += this.OnUpdatedParameterDataSource;
      this._parameterSetView.CopyParameter += this.OnCopyParameter;
      this._parameterSetView.ContinuesItemUpdating += this.OnItemsUpdating;
      this._parameterSetView.CopingWindow += this.OnParameterUpdated;

      this._parameterSetView.ParameterEntered += this.OnParameterValueChanged;
      this._parameterSetView.SaveParameterSource += this.OnSave;
      this._parameterSetView.SendToMonitor += this.OnWindowMonitorEvent;

      this._parameterSetView.DeleteParameters += this.OnDeleteParameters;
      this._parameterSetView.FilterStatusChangedEventHandler += this.CustomParameterBrowserViewFilterStatusChanged;

      //Flags
      this._parameterSetView.IsCustomParameterWindow = true;
      this._parameterSetView.CanAddParameter = true;
      this._parameterSetView.IsSaveParameterEnabled = true;
      this._parameterSetView.IsCopyEnabled = true;

      // Bindings in the view resolve against this view model from here on.
      this._parameterSetView.DataContext = this;

      this._parameterSetView.CanDeleteParameter = true;
    }
  }
}
