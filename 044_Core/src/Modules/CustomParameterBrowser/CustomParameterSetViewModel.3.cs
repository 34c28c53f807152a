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

  using Unity;

  public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
  {
    private void OnCopyOfflineValuesToDrive(object sender, EventArgs args)
    {
      this.JRrbinNmWM();

      // No value is copied while the drive is offline. The user gets a message instead, and this
      // check runs after the call above.
      if (!this.DcDb7QQJI8.IsOnline)
      {
        MessageBox.Show(this.tidbutnh1Q.GetTranslation("copyofflinevaluesnotpossible"));
        return;
      }

      foreach (var parameter in this.Parameters)
      {
        if (parameter.ParameterViewModelLink == null)
        {
          continue;
        }

        if (parameter.ParameterViewModelLink.Parameter == null)
        {
          continue;
        }

        // Only items that have a linked parameter and a linked value are written. An entry with a
        // null anywhere in that chain is skipped without notice.
        if (parameter.ParameterViewModelLink.Value == null)
        {
          continue;
        }

        parameter.ParameterViewModel.Value = parameter.ParameterViewModelLink.Value;
      }
    }

    private void OnCopyParameter(object sender, ParameterEventArgs args)
    {
      DataObject dataObject = new DataObject();
      // The list is stored twice: once under the list type's full name so it can be pasted back as
      // parameters, and once as plain text for other programs.
      dataObject.SetData(typeof(List<ParameterBaseDTO>).FullName, args.Parameters);
      dataObject.SetData(args.Parameters.ConvertToText());
      Clipboard.SetDataObject(dataObject);
    }

    private BrowserParameterItem CreateBrowserParameterItem(int group, int index, ParameterViewModel parameterViewModel, ParameterViewModel parameterViewModelLink,
      string itemName, bool isSignal = false)
    {
      BrowserParameterItem browserParameterItem = new BrowserParameterItem
      {
        IsVisible = true,
        ParameterIsVisible = false,
        ParameterViewModel = parameterViewModel,
        ItemName = itemName,
        Group = group,
        Index = index,
        SortRevers = this.DHmbfSb0ST,
        IsSignal = isSignal,
        ParameterViewModelLink = parameterViewModelLink
      };
      return browserParameterItem;
    }

    private ParameterViewModel CreateMissingParameterViewModel(int group, int index, string name, object value, DriveParameterType type, int displayDecimals, 
      List<ValueListItem> valueNames, IDriveParameterSource parentParameterSource)
    {
      CustomParameterViewModel parameterViewModel = new CustomParameterViewModel();
      // When no name is given, this translated text becomes the placeholder name. An empty string
      // counts as no name.
      String missingparameterText = "-- ??? " + this.tidbutnh1Q.GetTranslation(this, "parameternotfound") + " ???--";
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
    
    private void OnConnectionChanged(object sender, ConnectionChangedEventArgs args)
    {
      if (args == null)
      {
        return;
      }

      if (args.EventType == ConnectionEventType.ParametersChanged)
      {
        bool? isClassParameter = this.TGmbGt7BCc?.CheckClassParameter(args.NodeID, args.ClassParameterID);
        // With no source, or a null result, the parameter counts as not a class parameter, since
        // GetValueOrDefault turns a null into false.
        this.PEsb3HFoWN(args.NodeID, args.ClassParameterID, isClassParameter.GetValueOrDefault());
        return;
      }

      if (args.EventType == ConnectionEventType.ConnectionShutdown)
      {
        IEnumerable<BrowserParameterItem> browserParameterItems = this.cG5bsSI2lC.Where(item => item.ParameterViewModel != null && item.Node == args.NodeID);
        this.DcDb7QQJI8.Refresh();
        string parameterName = null;
        // Only items whose ParameterViewModel is set are walked, so the cast further down never
        // sees a null view model. The query is lazy and is read here, after the view has
        // refreshed.
        foreach (var parameterListItem in browserParameterItems)
        {
          // A placeholder for a missing parameter is swapped for a real view model only when the
          // node comes back online. While the node is offline the placeholder stays and only
          // IsOnline changes.
          if (parameterListItem.ParameterViewModel.Parameter is MissingParameter && args.IsOnline)
          {
            parameterName = $"--???{args.NodeID}-{args.ClassParameterID}???--";
            ParameterViewModel parameterViewModel = (ParameterViewModel)this.TGmbGt7BCc?.CreateParameterViewModel(parameterName, parameterListItem.ParameterViewModel.Group, parameterListItem.ParameterViewModel.Index);
            if (parameterViewModel == null)
            {
              // If no view model can be built, the item keeps its placeholder and also keeps its
              // old IsOnline flag, because this continue skips the assignment below.
              continue;
            }

            parameterListItem.ParameterViewModel = parameterViewModel;
            parameterViewModel.Parameter.UpdateContextText();
          }

          parameterListItem.IsOnline = args.IsOnline;
        }
      }
      else if (args.EventType == ConnectionEventType.ConnectedStatusChanged)
      {
        this.DcDb7QQJI8.Refresh();
        this.kqib0pMIHL.Resolve<IWindowManager>()?.ActivateWindow(this.WindowId);
      }

      // This runs for every event except ClassParameterChanged, which returns early. The redraw is
      // queued through InvokeAsync, so it happens after this handler has finished.
      this.s4CbbHOPSL.InvokeAsync(new Action(() => this.DcDb7QQJI8.RefreshView(true)));
    }

    private void OnDeleteParameters(object sender, ParameterEventArgs args)
    {
      try
      {
        this.XdPbJxvma7(args.Parameters);
        this.DcDb7QQJI8.RefreshView(true);
        // The view is refreshed a second time with the parameter list read back through the data
        // source, so it shows the list as it stands after deleting.
        this.DcDb7QQJI8.RefreshView((this.DcDb7QQJI8.ParameterBrowserDataSource as IParameterBrowserDataSource).Parameters);
        this.JRrbinNmWM();
      }
      catch (Exception e)
      {
        this.Oeib5kPZiE.Error("File cannot be imported: " + e.GetInnerMostException());
      }
    }

    private object UnregisterViewEvents()
    {
      this.DcDb7QQJI8.ParameterBrowserDataSource = null;

      this.DcDb7QQJI8.ChangeDriveTarget -=
        this.VkUbMZPYAN;
      this.DcDb7QQJI8.ContinuesItemUpdating -= this.Il7bYk81D6;

      this.DcDb7QQJI8.CopyOfflineValuesToDrive -= this.OnCopyOfflineValuesToDrive;
      this.DcDb7QQJI8.CopyParameter -= this.OnCopyParameter;
      this.DcDb7QQJI8.ChangeParameterList -= this.S6ibU6oHE9;

      this.DcDb7QQJI8.CopingWindow -= this.InfbtD3e65;
      this.DcDb7QQJI8.ParameterEntered -= this.r9gbwjvyPh;
      this.DcDb7QQJI8.SaveParameterSource -= this.bLmb4FxAx1;

      this.DcDb7QQJI8.SendToMonitor -= this.YD5bcNsg26;
      this.DcDb7QQJI8.DeleteParameters -= this.OnDeleteParameters;
      this.DcDb7QQJI8.FilterStatusChangedEventHandler -= this.CustomParameterBrowserViewFilterStatusChanged;

      return null;
    }

    private BrowserParameterItem FindBrowserParameterItem(int channel, int node, int group, int index)
    {
      // Group header rows, whose ItemName is "group", are left out so that only real parameter
      // entries match.
      return this.Parameters.FirstOrDefault(i => i.Channel.Equals(channel) && i.Node.Equals(node) && i.Group.Equals(group) && i.Index == index && i.ItemName != "group");
    }

    private IDriveParameterSource GetDriveParameterSource(int node, int index, bool useConnection = false)
    {
      if (useConnection)
      {
        this.yGVbCagg22 = (IDriveParameterSource)this.vUCbvfvKxc.GetServer()?.CreateParameter(node, index);
      }
      else
      {
        this.yGVbCagg22 = (IDriveParameterSource)this.TGmbGt7BCc?.CreateParameter(node, index);
      }

      if (this.yGVbCagg22 != null)
      {
        // The handler is removed before it is added. This keeps it attached only once, even when
        // this method hands out a source that has already been subscribed.
        this.yGVbCagg22.ConnectionChanged -= this.OnConnectionChanged;
        this.yGVbCagg22.ConnectionChanged += this.OnConnectionChanged;
      }

      return this.yGVbCagg22;
    }

    private IEnumerable<BrowserParameterItem> GetChangedParameters()
    {
      List<BrowserParameterItem> browserp = new List<BrowserParameterItem>();
      foreach (var parameter in this.Parameters)
      {
        // Signals are skipped because they are not compared with a default value. Non-signal
        // values are converted to double, so they must be numeric or convertible.
        if (parameter.ParameterViewModel.Parameter.IsSignal)
        {
          continue;
        }

        // Differences up to 0.000003 count as equal, which absorbs floating-point rounding. For
        // example, 1.000002 against a default of 1 is not reported as changed.
        if ((Math.Abs(Convert.ToDouble(parameter.ParameterViewModel.Parameter.Value) - Convert.ToDouble(parameter.ParameterViewModel.Parameter.DefaultValue)) > 0.000003))
        {
          browserp.Add(parameter);
        }
      }

      return browserp;
    }

    private void RegisterViewEvents()
    {
      // Without a view, nothing is wired up and none of the flags below are set.
      if (this.DcDb7QQJI8 == null)
      {
        return;
      }

      this.DcDb7QQJI8.ChangeDriveTarget += this.VkUbMZPYAN;
      this.DcDb7QQJI8.CopyOfflineValuesToDrive += this.OnCopyOfflineValuesToDrive;
      this.DcDb7QQJI8.ChangeParameterList += this.S6ibU6oHE9;
      this.DcDb7QQJI8.CopyParameter += this.OnCopyParameter;
      this.DcDb7QQJI8.ContinuesItemUpdating += this.Il7bYk81D6;
      this.DcDb7QQJI8.CopingWindow += this.InfbtD3e65;

      this.DcDb7QQJI8.ParameterEntered += this.r9gbwjvyPh;
      this.DcDb7QQJI8.SaveParameterSource += this.bLmb4FxAx1;
      this.DcDb7QQJI8.SendToMonitor += this.YD5bcNsg26;

      this.DcDb7QQJI8.DeleteParameters += this.OnDeleteParameters;
      this.DcDb7QQJI8.FilterStatusChangedEventHandler += this.CustomParameterBrowserViewFilterStatusChanged;

      //Flags
      this.DcDb7QQJI8.IsFavoriteChangeable = true;
      this.DcDb7QQJI8.DriveConfigurationVisibility = Visibility.Collapsed;
      this.DcDb7QQJI8.ModeSwitchVisibility = Visibility.Collapsed;
      this.DcDb7QQJI8.ClearFilterVisibility = Visibility.Visible;

      this.DcDb7QQJI8.IsLoadParameterVisible = true;
      this.DcDb7QQJI8.IsSaveParameterVisible = true;
      this.DcDb7QQJI8.IsCopyParameterVisible = true;
      this.DcDb7QQJI8.IsSendToMonitorVisible = true;

      // The view's data source is set to this model, and UnregisterViewEvents clears it back to
      // null first.
      this.DcDb7QQJI8.ParameterBrowserDataSource = this;

      this.DcDb7QQJI8.IsDeleteParameterVisible = true;
      this.DcDb7QQJI8.IsFilterEnabled = true;
      this.DcDb7QQJI8.IsSortingEnabled = true;
      this.DcDb7QQJI8.IsParameterEditable = true;

      this.DcDb7QQJI8.ParameterListVisibility = Visibility.Visible;
      this.DcDb7QQJI8.FolderViewVisibility = Visibility.Collapsed;
      this.DcDb7QQJI8.IsDragDropEnabled = true;
      this.DcDb7QQJI8.IsContextMenuEnabled = true;
    }
  }
}
