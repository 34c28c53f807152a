/*
 * Registers a translated navigation entry through
 * mDriveNavigation.AddItemAndRegisterActionToAllDrives with OnDriveSelected as its action, and
 * keeps at most one assistant window per channel/node pair in mViewList. On selection, the drive
 * must exist and be connected. An existing view is re-activated; otherwise a view and view model
 * are resolved from the Unity container, the drive's ConnectionChanged event is subscribed, and
 * the window is handed to mWindowManager with DeactivateView as its callback. Connection events
 * either toggle a window's IsActive or close it, and OnLanguageChanged retitles every listed
 * window.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using DCTx80_Assistant.View;
using DCTx80_Assistant.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;

namespace DCTx80_Assistant
{
  /// <summary>
  /// Assistant Module
  /// </summary>
  [ModuleDependency("WindowManagerModule")]
  [ModuleDependency("MenubarModule")]
  [Module(ModuleName = "DCTx80_AssistantModule")]
  public class DCTx80_AssistantModule : ModuleBase
  {
    #region Methodes

    public void AttachToDrive(int channel, int drivenode)
    {
      // Drive is a shared field overwritten on every attach or detach, so it only holds the most
      // recently loaded source; a null result from Load leaves nothing subscribed.
      Drive = (IDriveParameterSource)mRepository.Load(channel, drivenode);
      if (Drive != null)
      {
        Drive.ConnectionChanged += OnConnectionChanged;
      }
    }

    public void DeAttachFromDrive(int channel, int drivenode)
    {
      // The source is loaded again by address so the handler added in AttachToDrive can be removed
      // from it.
      Drive = (IDriveParameterSource)mRepository.Load(channel, drivenode);
      if (Drive != null)
      {
        Drive.ConnectionChanged -= OnConnectionChanged;
      }
    }

    public override void Initialize()
    {
      base.Initialize();

      string title = FactoryInstanceContainer.Localization.GetTranslation(DataResources.ModuleAssistId);
      // The stored title is the old name that OnLanguageChanged later looks up in the navigation
      // before replacing it.
      this.mModuleName = title;

      mDriveNavigation.AddItemAndRegisterActionToAllDrives(title, OnDriveSelected);
    }

    /// <summary>
    /// Callback to deactivate a specific window
    /// </summary>
    /// <param name="windowGuid"></param>
    private void DeactivateView(Guid windowGuid)
    {
      DriveItem driveItem = mViewList.GetDriveItem(windowGuid);
      if (driveItem == null)
      {
        // Without a drive item the handler stays subscribed and the view stays in mViewList.
        Logger.Instance.Error(this.ModuleName + "DeactivateView: no drive item for the window found!");
        return;
      }

      // The channel and node come from the drive item, so they must be read before RemoveView
      // drops the entry.
      DeAttachFromDrive(driveItem.Channel, driveItem.DriveNode);

      mViewList.RemoveView(windowGuid);
    }

    private void OnConnectionChanged(object sender, Core.Lib.Events.ConnectionChangedEventArgs e)
    {
      IView window = mViewList.GetView(e.Channel, e.Node);
      if (window == null)
      {
        return;
      }

      if (e.EventType == Core.Lib.Events.ConnectionEventType.ConnectionStateChanged)
      {
        // A disconnect sets the window inactive and a reconnect sets it active again.
        window.IsActive = e.IsConnected;
        return;
      }

      // Every event type other than ConnectionStateChanged and NewDrive is ignored.
      if (e.EventType != Core.Lib.Events.ConnectionEventType.NewDrive)
      {
        return;
      }

      DCTx80_AssistantViewModel viewmodel = window.DataContext as DCTx80_AssistantViewModel;

      if (viewmodel == null)
      {
        return;
      }

      // A NewDrive event at an address with an open window closes that assistant.
      viewmodel.CloseAssitantWindow();
    }

    /// <summary>
    /// Method to create new window for a specific driveaddress
    /// </summary>
    private IView CreateView(int channel, int drivenode)
    {
      AssistantView view = mUnityContainer.Resolve<AssistantView>();
      view.ModuleName = ModuleName;
      view.IsActive = true;

      DCTx80_AssistantViewModel viewModel = mUnityContainer.Resolve<DCTx80_AssistantViewModel>();
      viewModel.View = view;
      viewModel.ModuleName = ModuleName;
      viewModel.Channel = channel;
      viewModel.DriveNode = drivenode;

      // A failed Initialize returns null before AddView, so OnDriveSelected neither subscribes nor
      // activates anything.
      if (!viewModel.Initialize())
      {
        return null;
      }

      // The id is derived from the module name plus the view model's DriveAddress.
      Guid windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + viewModel.DriveAddress);

      view.DataContext = viewModel;

      // After this, GetView and GetDriveItem find the window by its channel and node.
      mViewList.AddView(channel, drivenode, windowId, view);

      return view;
    }

    private void OnLanguageChanged(object sender, Core.Lib.Events.LanguageChangedEventArgs e)
    {
      string item = FactoryInstanceContainer.Localization.GetTranslation(DataResources.ModuleAssistId);

      // The previous name identifies the navigation entry to rename, so mModuleName is updated
      // only afterwards.
      mDriveNavigation.ChangeLanguage(mModuleName, item);

      mModuleName = item;

      foreach (var drvItm in mViewList.DriveItems)
      {
        // For example, channel 1 and node 3 give " (1/3)".
        string driveSuffix = " (" + drvItm.Channel + "/" + drvItm.DriveNode + ")";

        mWindowManager.SetTitle(item + driveSuffix, drvItm.WindowGuid, ModuleName);

        IView view = drvItm.Window as IView;

        if (view == null)
        {
          continue;
        }

        DCTx80_AssistantViewModel windowDataContext = view.DataContext as DCTx80_AssistantViewModel;

        // Windows whose DataContext is not the assistant view model are retitled but not otherwise
        // updated.
        windowDataContext?.UpdateLanguage();
      }

      mWindowManager.UpdateLayout();
    }

    private void OnDriveSelected(string s, int channel, int drivenode)
    {
      IDrive drive = mDriveService.GetDrive(channel, drivenode);

      if (drive == null)
      {
        Logger.Instance.Error(this.ModuleName + "WindowManager_RegisterNewDriveInformationConcerning" + string.Format("No Driveitem for channel {0} node {1} found!", channel, drivenode));
        DCTx80_AssistantViewModel.ShowMessageBox(string.Format(Core.Utils.InstanceContainer.Localization.GetTranslation("DriveNotFound"), channel, drivenode));
        return;
      }

      if (!drive.IsConnected)
      {
        DCTx80_AssistantViewModel.ShowMessageBox(FactoryInstanceContainer.Localization.GetTranslation("DriveNotConnected"));
        return;
      }

      IView view = mViewList.GetView(channel, drivenode);

      // Re-selecting an open drive only re-activates its window, so no second handler is attached.
      if (view != null)
      {
        ActivateView(view, channel, drivenode);
        return;
      }

      view = CreateView(channel, drivenode);
      if (view == null)
      {
        return;
      }

      // The handler is attached only once a view has been created and registered.
      AttachToDrive(channel, drivenode);
      ActivateView(view, channel, drivenode);
    }

    private void ActivateView(IView view, int channel, int drivenode)
    {
      if (view == null)
      {
        Logger.Instance.Error(this.ModuleName + "ActivateView: no view to activate!");
        return;
      }

      DriveItem driveItem = mViewList.GetDriveItem(channel, drivenode);

      if (driveItem == null)
      {
        Logger.Instance.Error(this.ModuleName + "ActivateView: no drive item found!");
        return;
      }

      string driveSuffix = " (" + channel + "/" + drivenode + ")";
      string title = FactoryInstanceContainer.Localization.GetTranslation(DataResources.ModuleAssistId) + driveSuffix;

      // The lambdas let the window manager read SerializedState and the view when it needs them,
      // and DeactivateView is passed as the callback that removes the view again.
      mWindowManager.Activate(driveItem.WindowGuid,
                              title,
                              ModuleName,
                              () =>
                              {
                                return SerializedState;
                              },
                              () =>
                              {
                                return view;
                              },
                              DeactivateView);
    }
    #endregion Methodes
  } // class DCTx80_AssistantModule
} // namespace DCTx80_Assistant
