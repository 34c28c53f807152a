/*
 * A WPF user control for the drive navigation panel. The constructor keeps the injected services,
 * builds the XAML, sets up localization when the provider resource exists, and listens for width
 * resets. Clicking a drive button fills a function popup for that drive and asks the navigation
 * manager to change drive. The popup opens only if the drive is connected and its user
 * authenticated. Function buttons send an activation request and then close the popup. Closing the
 * popup detaches it from the drive's ConnectionChanged event, and a disconnect closes it. Minimize
 * and restore switch the layout width and publish the new size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Events;
using Core.Utils;
using Core.Modules.DriveNavigation;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Threading;
using Core.Lib.Events;

namespace CorePro.Modules.DriveNavigation.View
{
  /// <summary>
  ///   Interaction logic for DriveNavigationViewPro.xaml
  /// </summary>
  public partial class DriveNavigationViewPro : UserControl, IDriveNavigationView
  {

    #region Fields.

    private readonly IDispatcherProxy _dispatcher;
    private readonly IEventAggregator _eventAggregator;
    private readonly ILocalizationProvider _localizationProvider;
    private readonly IMessageWindowService _messageWindowService;
    private readonly IDriveNavigationManager _navigationManager;
    private readonly IUserAuthenticationLogOnUIProcess _userAuthenticationLogOnUIProcess;

    #endregion

    #region Constructors.

    /// <summary>
    ///   Initializes a new instance of the DriveNavigationViewPro class.
    /// </summary>
    public DriveNavigationViewPro(IDriveNavigationManager navigationManager, IEventAggregator eventAggregator,
          IUserAuthenticationLogOnUIProcess userAuthenticationLogOnUIProcess, IMessageWindowService messageWindowService, IDispatcherProxy dispatcherProxy)
    {
      _navigationManager = navigationManager;
      _eventAggregator = eventAggregator;
      _messageWindowService = messageWindowService;
      _dispatcher = dispatcherProxy;

      InitializeComponent();

      // If the resource is not found, the provider stays null and its initialization is skipped.
      _localizationProvider = TryFindResource(Constants.LOCALIZATION_PROVIDER_STYLE) as ILocalizationProvider;
      if (_localizationProvider != null)
      {
        _localizationProvider.Initialize(_eventAggregator, this);
      }

      _userAuthenticationLogOnUIProcess = userAuthenticationLogOnUIProcess;

      // The handler drops any fixed width, so the layout sizes itself again.
      _eventAggregator.GetEvent<NavigationAreaResetFixedSizeChanged>().Subscribe(OnResetNaviWidthToDefault);
    }

    #endregion

    #region IDriveNavigationView implementation.

    /// <summary>
    /// Explicit implementation that forwards to the control's own DataContext, so setting it
    /// through the interface binds this view.
    /// </summary>
    object IDriveNavigationView.DataContext
    {
      get
      {
        return DataContext;
      }

      set
      {
        DataContext = value;
      }
    }

    public void OpenFileExpander()
    {
      FileExpander.IsExpanded = true;
    }

    #endregion

    #region Event handlers.

    /// <summary>
    /// Shortens names over 30 characters. Without braces it keeps the first 27 and adds
    /// Constants.DOTS. With braces, the span from the second-to-last '{' to the last '}' is kept
    /// after a shortened prefix. Example: '{' at 30 and '}' at 35 keeps 30-3-5-1 = 21 leading
    /// characters, then the dots, then the 6-character span.
    /// </summary>
    private static string ShortenButtonText(object item)
    {
      string buttonText = ((IDriveNavigationDriveItem)item).Name;
      const int MAX_BUTTON_TEXT_LENGTH = 30;
      if (string.IsNullOrEmpty(buttonText) || buttonText.Length <= MAX_BUTTON_TEXT_LENGTH)
      {
        return buttonText;
      }

      try
      {
        const int DOTS_LENGTH = 3;

        int openBracket = -1;
        int closeBracket = -1;
        int lastOpenBracket = buttonText.LastIndexOf('{');
        if (lastOpenBracket > 0)
        {
          // Searches backward from just before the last '{', so the kept span reaches back to
          // include the last two brace groups.
          int previousOpenBracket = buttonText.LastIndexOf('{', lastOpenBracket - 1);
          if (previousOpenBracket > 0)
          {
            openBracket = previousOpenBracket;
            closeBracket = buttonText.LastIndexOf('}');
          }
        }

        if (closeBracket > 0 && openBracket < closeBracket)
        {
          // A brace span longer than 26 makes the prefix length negative, so Substring throws and
          // the catch returns the full name.
          buttonText = buttonText.Substring(0, MAX_BUTTON_TEXT_LENGTH - DOTS_LENGTH - (closeBracket - openBracket) - 1) + Constants.DOTS + buttonText.Substring(openBracket, (closeBracket - openBracket + 1));
        }
        else
        {
          buttonText = buttonText.Substring(0, MAX_BUTTON_TEXT_LENGTH - DOTS_LENGTH) + Constants.DOTS;
        }
      }
      catch
      {
        buttonText = ((IDriveNavigationDriveItem)item).Name;
      }
      return buttonText;
    }

    private void DriveWarningInformationButton_Click(object sender, RoutedEventArgs e)
    {
      IDriveNavigationDrive drive = ((Button)sender).DataContext as IDriveNavigationDrive;
      if (drive != null)
      {
        // Asks the manager to browse the drive again on the drive's channel and node.
        _navigationManager.ReBrowseDrive(drive.Channel, drive.DriveNode);
      }
    }

    private void DriveNavigationButton_Click(object sender, RoutedEventArgs e)
    {
      // The popup is filled for the clicked drive before the drive change is requested.
      OpenDriveFunctionPopup(sender, e);

      IDriveNavigationDrive drive = ((Button)sender).DataContext as IDriveNavigationDrive;
      if (drive != null)
      {
        _navigationManager.RequestDriveChange(drive);
      }
    }

    private void NaviFunctionButton_Click(object sender, RoutedEventArgs e)
    {
      WorkaroundDispacherPopupClosed();
    }

    private void WorkaroundDispacherPopupClosed()
    {
      // Runs through the dispatcher so the same close path serves both button clicks and the
      // drive's ConnectionChanged handler. The handler is removed before DataContext is cleared,
      // because DataContext is how the drive is found.
      _dispatcher.Invoke(() =>
      {
        IDriveNavigationDrive drive = this.driveFunctionPopup.DataContext as IDriveNavigationDrive;
        if (drive != null)
        {
          drive.ConnectionChanged -= drive_ConnectionChanged;
        }
        this.driveFunctionPopup.DataContext = null;
        this.driveFunctionPopup.IsOpen = false;
      });
    }

    private void drive_ConnectionChanged(object sender, ConnectionChangedEventArgs e)
    {
      // Only a disconnect closes the popup; a null argument or a reconnect is ignored.
      if (e != null && e.IsConnected == false)
      {
        WorkaroundDispacherPopupClosed();
      }
    }

    private void OnFunctionButtonClick(object sender, RoutedEventArgs e)
    {
      Button button = sender as Button;
      IDriveNavigationDriveItem driveItem = null;
      DriveNavigationDrive drive = null;

      if (button != null)
      {
        driveItem = button.DataContext as IDriveNavigationDriveItem;
      }

      if (driveItem != null && driveItem.Parent != null)
      {
        // The login function is dropped when the active drive blocks long operations; this early
        // return leaves the popup open.
        if (driveItem.Name == _localizationProvider.GetTranslation(Constants.LOCALIZATION_LOGIN)
            && InstanceContainer.ActiveDriveService != null
            && InstanceContainer.ActiveDriveService.ActiveDrive != null
            && InstanceContainer.ActiveDriveService.ActiveDrive.LongOperationPrevented())
        {
          return;
        }

        drive = driveItem.Parent as DriveNavigationDrive;
        if (drive != null)
        {
          _navigationManager.FireActivationRequest(drive.Channel, drive.DriveNode, driveItem.Parent.ActionParameter1, driveItem.Name);
        }
      }

      // In every other case the popup is closed, even when the button or its item is missing.
      NaviFunctionButton_Click(sender, e);
    }

    private void OpenDriveFunctionPopup(object sender, RoutedEventArgs e)
    {
      Button button = sender as Button;
      if (button == null)
      {
        return;
      }

      IDriveNavigationDrive drive = button.DataContext as IDriveNavigationDrive;
      if (drive == null)
      {
        return;
      }

      this.popupHeader.Text = ShortenButtonText(drive);
      this.driveFunctionPopup.DataContext = drive;
      // Header and fault code are filled even when the drive is disconnected, but the popup is not
      // opened then.
      this.FaultIndicatorTextBlock.Text = drive.FaultCode;

      if (!drive.IsConnected)
      {
        return;
      }

      AuthenticationFeatureEnabledState? authenticationState = drive.UserAuthenticationFeatureEnabled;
      if (authenticationState.HasValue && authenticationState.Value.IsInitialized())
      {
        if (!drive.IsUserAuthenticated)
        {
          // Authentication may fail or be cancelled, so the state is checked again below before
          // opening.
          _userAuthenticationLogOnUIProcess.Authenticate(drive.Channel, drive.DriveNode);
        }

        if (drive.IsUserAuthenticated)
        {
          // Removing before adding keeps a single subscription when the popup is opened repeatedly
          // for the same drive.
          drive.ConnectionChanged -= drive_ConnectionChanged;
          drive.ConnectionChanged += drive_ConnectionChanged;

          this.driveFunctionPopup.PlacementTarget = button;
          // Places the popup at 40% of the panel's current width, to the right of the button.
          this.driveFunctionPopup.HorizontalOffset = mainLayout.ActualWidth * 0.4;
          this.driveFunctionPopup.VerticalOffset = -16;
          this.driveFunctionPopup.IsOpen = true;
        }
        return;
      }

      // Reached when the drive is connected but its authentication feature state is missing or not
      // initialized.
      _messageWindowService.ShowDialog(
                DialogType.Warning,
                new DialogConfiguration(
                        _localizationProvider.GetTranslation(Constants.LOCALIZATION_WARNING),
                        _localizationProvider.GetTranslation(Constants.LOCALIZATION_PLEASE_CONNECT_TO_DRIVE),
                        new Guid(Constants.MESSAGE_BOX_NOT_CONNECTED_PLEASE_CONNECT),
                        MessageBoxButton.OK,
                        null, null, ContentDisplayMethod.Text, null, null, null));
    }

    private void OnResetNaviWidthToDefault(double obj)
    {
      // Width NaN is WPF's auto size.
      this.mainLayout.Width = Double.NaN; //reset the fixed size of the whole navigation
    }

    /// <summary>
    /// ColumnWidth holds the width from before minimizing. toggleFlag is true while the panel is
    /// expanded and blocks a repeated minimize or restore.
    /// </summary>
    private double ColumnWidth;
    private bool toggleFlag = true;
    private void minimizeNavi_Click(object sender, RoutedEventArgs e)
    {
      if (toggleFlag)
      {
        ColumnWidth = this.mainLayout.ActualWidth;
        this.mainLayout.Width = 24;
        // The published size is 10 more than the collapsed width, the same offset restore adds.
        _eventAggregator.GetEvent<NavigationAreaSizeChanged>().Publish(34d);

        toggleFlag = !toggleFlag;
      }
    }

    private void restoreNavi_Click(object sender, RoutedEventArgs e)
    {
      if (toggleFlag == false)
      {
        this.mainLayout.Width = ColumnWidth;
        // Example: a panel 200 wide before minimizing is restored to 200 and publishes 210.
        _eventAggregator.GetEvent<NavigationAreaSizeChanged>().Publish(ColumnWidth + 10);

        toggleFlag = !toggleFlag;
      }
    }

    /// <summary>
    /// Opens the same popup as a drive button, but requests no drive change.
    /// </summary>
    void Filter_Click(object sender, RoutedEventArgs e)
    {
      OpenDriveFunctionPopup(sender, e);
    }

    #endregion
  }
}
