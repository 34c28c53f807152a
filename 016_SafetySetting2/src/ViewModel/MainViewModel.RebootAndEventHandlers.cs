/*
 * Holds part of the main view model: importing values from a file, rebooting the FSO module
 * through the OPC server, and reacting to drive, connection, authentication, sanity-checker and
 * culture events. Most handlers end by calling NotifyCommandsCanExecuteChanged so that bound
 * commands query their enabled state again. View type switching is driven by the model's own
 * PropertyChanged event, hooked in SubscribeToEvents, with a flag that blocks re-entry while tiles
 * refresh. Work that touches the UI is marshalled through the dispatcher proxy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Modules.OpcServer.Wrapper;
using SafetySetting2.Interfaces;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.View;

namespace SafetySetting2.ViewModel
{
    internal partial class MainViewModel : ISafetySettingsViewModel, IDisposable, INotifyPropertyChanged
    {
        #region Private Methods

        /// <summary>
        /// Any exception from the import is logged and shown in a message window, not rethrown. A
        /// null result means nothing is applied.
        /// </summary>
        private void ImportFromUffFile(string uffFileName)
        {
            try
            {
                var values = _serializer.ImportValuesFromUff(uffFileName);
                if (values == null)
                {
                    return;
                }
                // Item1 carries the header values and Item2 the parameters. Each is applied only
                // when non-null, so a result with only parameters leaves User, version and date as
                // they were.
                if (values.Item1 != null)
                {
                    User = values.Item1.User;
                    SafetyFileVersion = values.Item1.SafetyFileVersion;
                    SafetyFileDateTime = values.Item1.SafetyFileDateTime;
                }
                if (values.Item2 != null)
                {
                    // A new list is built from the imported parameters rather than assigning Item2
                    // itself.
                    Parameters = new List<SafetyParameter>(values.Item2);
                }
            }
            catch
            {
                _logger.Error($@"{_localizationProvider.GetTranslation(LocalizationKeys.PartView)} {_localizationProvider.GetTranslation(LocalizationKeys.Import)}");
                _messageWindowProvider.Show(_localizationProvider.GetTranslation(LocalizationKeys.Import));
            }
        }

        private void RefreshCanExecutes()
        {
            // Only the two fake server types count as not real, compared by exact type. With
            // either of them, the reboot, password, apply and read commands are all disabled.
            var isRealServer = !(_server.GetType() == typeof(FakeOpcServer) || _server.GetType() == typeof(FakeOpcServerFromFile));
            // Printing the report is switched off on every refresh, whatever the server type.
            UpdateIsPrintReportCommandEnabled(false);
            IsRebootFsoCommandEnabled = IsChangePasswordCommandEnabled = IsApplySettingsToDriveCommandEnabled = IsReadSettingsFromDriveCommandEnabled = isRealServer;
        }

        /// <summary>
        /// Returns string.Empty on success and otherwise a translated message naming the first step
        /// that failed. Callers can test the result for emptiness.
        /// </summary>
        private string RebootFso(string password)
        {
            var opcServer = _server as OpcServer;
            if (opcServer == null)
            {
                return _localizationProvider.GetTranslation(LocalizationKeys.CannotReboot);
            }
            // The per-drive temp folder is built as temp path, channel and node. For example,
            // Channel 1 and Node 3 give "<temp>1\3\". Failures while deleting it are ignored, so
            // the reboot still proceeds.
            var driveFolder = string.Concat(Path.GetTempPath(), Channel.ToString(), @"\", Node.ToString(), @"\");
            if (Directory.Exists(driveFolder))
            {
                try
                {
                    Directory.Delete(driveFolder, true);
                }
                catch
                {
                }
            }
            // The password goes to the FSO login item of this drive only.
            if (!opcServer.LoginToFSOModule(Channel, Node, password))
            {
                return _localizationProvider.GetTranslation(LocalizationKeys.CannotReboot);
            }
            // The three responses are checked in order: password accepted, request accepted,
            // command acknowledged. Each failure has its own message.
            if (!CheckResponseMessage(SapMsg.SAP_TUCSO_PASSWD_OK, SapMsg.SAP_TUCSO_PASSWD_OK))
            {
                return _localizationProvider.GetTranslation(LocalizationKeys.RebootFailedPassword);
            }
            if (!CheckResponseMessage(SapMsg.SAP_TUCSO_REQ_OK, SapMsg.SAP_TUCSO_REQ_OK))
            {
                return _localizationProvider.GetTranslation(LocalizationKeys.RebootFailedRequest);
            }
            if (!CheckResponseMessage(SapMsg.SAP_TUCSO_CMD_OK, SapMsg.SAP_TUCSO_CMD_OK))
            {
                return _localizationProvider.GetTranslation(LocalizationKeys.RebootFailedAckCommand);
            }
            return string.Empty;
        }

        private bool SafetyDialogInvoke(object owner)
        {
            // Runs the password window on the dispatcher thread and hands back its bool result, so
            // this can be called from a non-UI thread.
            return _dispatcherProxy.Invoke<bool>(() => ShowPasswordWindow(owner));
        }

        private void UiDrive_DriveNotificationEvent(object sender, DriveNotificationEventArgs e)
        {
            // Events from any drive other than the current UI drive are ignored, as is a missing
            // notification.
            if (e?.Notification == null || !ReferenceEquals(_currentUiDrive, sender))
            {
                return;
            }
            // Only the RADIUS authentication and user lock state codes cause command states to be
            // recomputed.
            if (e.Notification.Code != Core.Lib.BaseClass.DriveNotification.RadiusUserAuthenticationStateChangedCode && e.Notification.Code != Core.Lib.BaseClass.DriveNotification.UserLockStateChangedCode)
            {
                return;
            }
            RefreshCanExecutes();
            NotifyCommandsCanExecuteChanged();
        }

        private void UiDrive_ConnectionChangedEvent(object sender, ConnectionChangedEventArgs args)
        {
            try
            {
                // CommonConnect recomputes the enabled flags, and Disconnected copies IsConnected
                // into CanConfigure. Any other event type only reaches the notification in the
                // finally block.
                switch (args.EventType)
                {
                    case ConnectionEventType.CommonConnect:
                        RefreshCanExecutes();
                        break;

                    case ConnectionEventType.Disconnected:
                        CanConfigure = args.IsConnected;
                        break;
                }
            }
            finally
            {
                NotifyCommandsCanExecuteChanged();
            }
        }

        private void UiDrive_UserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs args)
        {
            // Null args count as not authenticated. This handler can clear CanConfigure but never
            // sets it to true.
            if (args == null || !args.IsUserAuthenticated)
            {
                CanConfigure = false;
            }
            NotifyCommandsCanExecuteChanged();
        }

        private void LocalizationProvider_LanguageChanged(object sender, LanguageChangedEventArgs e)
        {
        }

        private void SubscribeToEvents()
        {
            // The view type handler follows this view model's own ViewTypeSelector/IsGridView changes.
            PropertyChanged += ViewTypeChanged_OnPropertyChanged;
        }

        private void OnSanityErrorsUpdated(object sender, EventArgs e)
        {
            // The shown list mirrors the checker's current errors.
            _dispatcherProxy.Invoke(new Action(() =>
            {
                // The list is cleared and refilled on the dispatcher so that its changes happen on
                // the UI thread.
                _sanityErrors.Clear();
                _checker.SanityErrors.ForEach(_sanityErrors.Add);
            }));
        }

        private void UiDrive_StateChanged(object sender, EventArgs e)
        {
            NotifyCommandsCanExecuteChanged();
        }

        private void LocalizationProvider_CultureChanged(object sender, EventArgs e)
        {
            RefreshLocalizationOnDispatcher();
        }

        private void RefreshLocalizationOnDispatcher()
        {
            _dispatcherProxy.Invoke(NotifyCommandsCanExecuteChanged);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void UpdateViewTypeSelector(TileViewModel selectedTile, BaseCardView cardView, bool gridView)
        {
            // Grid view shows the card view, locks both switches and sets selector 2. Otherwise
            // selector 0 unlocks them, drops the card view and deselects every tile.
            if (gridView)
            {
                CardView = cardView;
                IsGridViewSwitchEnabled = false;
                IsTilesViewSwitchEnabled = false;
                ViewTypeSelector = 2;
            }
            else
            {
                ViewTypeSelector = 0;
                IsGridViewSwitchEnabled = true;
                IsTilesViewSwitchEnabled = true;
                CardView = null;
                tiles?.ToList().ForEach(t => t.IsSelected = false);
            }
            NotifyCommandsCanExecuteChanged();
        }

        private void ViewTypeChanged_OnPropertyChanged(object owner, PropertyChangedEventArgs e)
        {
            // _isRefreshingTiles guards against re-entry. SelectVisibleParameters and RefreshTitlesView
            // can raise the same property changes again, and the flag stops that from recursing.
            if (ParametersInReadOnlyMode || _isRefreshingTiles)
            {
                return;
            }
            // Only ViewTypeSelector and IsGridViewSwitchChecked changes trigger a refresh.
            if (e.PropertyName != nameof(ViewTypeSelector) && e.PropertyName != nameof(IsGridViewSwitchChecked))
            {
                return;
            }
            // Parameters are synced before the guard flag is raised, so this step is not covered
            // by it.
            SyncParameters();
            try
            {
                _isRefreshingTiles = true;
                SelectVisibleParameters();
                tiles?.ToList().ForEach(t => t.RefreshTitlesView());
            }
            finally
            {
                // The finally block clears the flag even if selection or a tile refresh throws, so
                // later view changes are not blocked.
                _isRefreshingTiles = false;
            }
        }

        #endregion
    }
}
