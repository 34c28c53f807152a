/*
 * A drive entry in the navigation tree, addressed by channel and drive node. It carries status
 * flags, child items, a source type and authentication state, and raises events on connection
 * changes and connection failures. Drive, FaultCode and the authentication feature state may be
 * null.
 */
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using System;
using System.Collections.ObjectModel;

namespace Core.Modules.DriveNavigation
{
  public interface IDriveNavigationDrive : IDriveNavigationDriveItem
  {
    event EventHandler<ConnectionChangedEventArgs>? ConnectionChanged;

    event EventHandler<DriveConnectionFailureEventArgs>? DriveConnectionFailure;

    int Channel { get; }

    IUiDrive? Drive { get; }

    int DriveNode { get; }

    string? FaultCode { get; }

    bool IsConnected { get; set; }

    bool IsFault { get; set; }

    bool IsRunning { get; set; }

    bool IsUserAuthenticated { get; }

    bool IsWarning { get; set; }

    ObservableCollection<IDriveNavigationDriveItem> Items { get; set; }

    DataSourceType SourceType { get; }

    string Type { get; set; }

    AuthenticationFeatureEnabledState? UserAuthenticationFeatureEnabled { get; }
  }
}
