/*
 * Drives the shell's help area, which has a log on/off button, a firmware manual button and a
 * support package button. UpdateLogonOffControls works out the log on/off button's state, tooltip,
 * enabled flag and visibility from the drive service and the log on/off privilege resolver. It
 * runs at construction and again on drive, connection, authentication, language, privilege,
 * disconnect, dialog-closed and cancel events. A click either asks the user to confirm log-off,
 * with the log-off itself done by that message window's Closed handler, or shows a modal logon
 * dialog. The support package button stays disabled while a lazily resolved creator runs. Dispose
 * detaches every handler attached by the constructor and by the lazy getters.
 */
using ActiproSoftware.Windows.Input;
using Core.Events;
using Core.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Radius.RadiusLogon.ViewModels;
using Core.Radius.RadiusLogon.Views;
using Core.UserAuthentication;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Unity.Resolution;
using System;
using System.Collections.Generic;
using System.Windows;
using Core.Utils;
using Core.Lib.Threading;
using Core.Lib.Events;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Lib.Utils;

namespace Core.UserControls.Shell.HelpArea.ViewModel
{
    public class HelpAreaViewModel : BaseViewModel, IHelpAreaViewModel, IDisposable
    {

        #region FIELDS
        /// <summary>
        /// Passed to both the any-drive logon helper and the log-off-all helper, so logon and
        /// log-off work on the same credential store.
        /// </summary>
        private readonly IAuthenticationCredentialStore credentialStore;
        private DelegateCommand<object> _firmwareManualButtonClickCommand;
        private readonly IDriveLanguages driveLanguages;
        private DelegateCommand<object> _logOnOffButtonClickCommand;

        private readonly IMessageWindowService genericMessageWindowService;
        /// <summary>
        /// Used only for the log-off confirmation, because its Closed handler performs the log-off.
        /// The generic service below only shows the no-drive error, so closing that dialog cannot
        /// trigger a log-off.
        /// </summary>
        private IMessageWindowService logOffMessageWindowService;
        private readonly ICustomLogger logger;
        /// <summary>
        /// Stays null until GetDriveService finds an IServer registration and resolves it. After
        /// that it is cached, and its DisconnectFinished event is attached once.
        /// </summary>
        private IDriveService driveService;
        private IEventAggregator eventAggregator;
        private ILocalizationProvider localization;

        private LogOnOffButtonState _logOnOffButtonCurrentState;
        private bool _logOnOffButtonEnabled;
        private string _logOnOffButtonToolTip;
        /// <summary>
        /// Set to Hidden in the constructor and only ever changed to Visible afterwards. Once
        /// shown, the button stays visible and is only enabled or disabled.
        /// </summary>
        private Visibility _logOnOffButtonVisible;
        private ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver;

        private readonly IPdfManual pdfManual;

        private bool _supportPackageButtonEnabled;
        private ISupportPackageCreationPrivilegeResolver supportPackageCreationPrivilegeResolver;
        private DelegateCommand<object> _supportPackageButtonClickCommand;
        private readonly IUnityContainer unityContainer;
        /// <summary>
        /// Resolved on first use by CurrentSupportPackageCreator and released in Dispose.
        /// </summary>
        private ISupportPackageCreator _supportPackageCreator;

        #endregion
        #region CTOR
        /// <summary>
        /// Most dependencies are null-checked, but unityContainer and localization must be
        /// non-null. The final UpdateLogonOffControls call reaches unityContainer.IsRegistered and
        /// localization.GetTranslation without checks.
        /// </summary>
        public HelpAreaViewModel(IUnityContainer unityContainer, 
            ILocalizationProvider localization, 
            ICustomLogger logger, 
            IMessageWindowService logOffMessageWindowService, 
            IMessageWindowService genericMessageWindowService, 
            IAuthenticationCredentialStore credentialStore,
            IEventAggregator eventAggregator, 
            IPdfManual pdfManual, 
            IDriveLanguages driveLanguages,
            ISupportPackageCreationPrivilegeResolver supportPackageCreationPrivilegeResolver, 
            ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver)
        {
            //Init fields
            LogOnOffButtonToolTip = "";
            //Subscribe to events
            this.unityContainer = unityContainer;
            this.eventAggregator = eventAggregator;
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<ActiveDriveChanged>().Subscribe(ActiveDriveChangedHandler);
                eventAggregator.GetEvent<UserAuthenticationStateChangedEvent>()
                    .Subscribe(UserAuthenticationStateChangedHandler);
                eventAggregator.GetEvent<ConnectionChangedEvent>()
                    .Subscribe(ConnectionChangedHandler);
            }

            SupportPackageButtonClickCommand = new DelegateCommand<object>(SupportPackageButtonClickHandler);
            // Subscribing here keeps SupportPackageButtonEnabled in step with later privilege
            // changes. The line below takes the initial value.
            if (supportPackageCreationPrivilegeResolver != null)
            {
                supportPackageCreationPrivilegeResolver.OnSupportPackageCreationPrivilegeChanged +=
                    SupportPackageCreationPrivilegeChangedHandler;
            }

            this.supportPackageCreationPrivilegeResolver = supportPackageCreationPrivilegeResolver;
            if (this.supportPackageCreationPrivilegeResolver != null)
            {
                // With no resolver, the button keeps the bool default false and stays disabled for
                // good.
                SupportPackageButtonEnabled = this.supportPackageCreationPrivilegeResolver.IsSupportPackageCreationAllowed;
            }
            this.credentialStore = credentialStore;
            this.logOffMessageWindowService = logOffMessageWindowService;
            if (logOffMessageWindowService != null)
            {
                // The log-off only happens in this Closed handler, after the user has answered the
                // confirmation dialog.
                logOffMessageWindowService.Closed += LogOff_MessageWindowService_Closed;
            }

            FirmwareManualButtonClickCommand = new DelegateCommand<object>(FirmwareManualButtonClickHandler);
            this.pdfManual = pdfManual;
            LogOnOffButtonClickCommand = new DelegateCommand<object>(LogOnOffButtonClickHandler);
            this.localization = localization;

            if (localization != null)
            {
                localization.LanguageChanging += Localization_LanguageChanging;
            }

            this.logger = logger;
            // Hidden until the first time SetLogOnOffControls finds log on/off enabled.
            LogOnOffButtonVisible = Visibility.Hidden;
            this.genericMessageWindowService = genericMessageWindowService;
            this.driveLanguages = driveLanguages;
            this.logOnOffPrivilegeResolver = logOnOffPrivilegeResolver;
            if (logOnOffPrivilegeResolver != null)
            {
                logOnOffPrivilegeResolver.OnLogOnOffPrivilegeChange += LogOnOffPrivilegeResolverOnOnLogOnOffPrivilegeChange;
            }

            // Sets the initial state. With no IServer registered, both drive checks give false, so
            // the button shows LogOn, is disabled and remains hidden.
            UpdateLogonOffControls();
        }
        #endregion

        #region METHODS

        public ActiproSoftware.Windows.Input.DelegateCommand<object> FirmwareManualButtonClickCommand
        {
            get => _firmwareManualButtonClickCommand;
            private set => _firmwareManualButtonClickCommand = value;
        }

        /// <summary>
        /// Derived from LogOnOffButtonCurrentState, which is why that setter also raises a change
        /// notification for this property.
        /// </summary>
        public string LogOnOffButtonAutomationId
        {
            get
            {
                return LogOnOffButtonCurrentState == LogOnOffButtonState.LogOff
                    ? "HelpAreaLogOnOffLogOffButton"
                    : "HelpAreaLogOnOffLogOnButton";
            }
        }

        public ActiproSoftware.Windows.Input.DelegateCommand<object> LogOnOffButtonClickCommand
        {
            get => _logOnOffButtonClickCommand;
            private set => _logOnOffButtonClickCommand = value;
        }

        public LogOnOffButtonState LogOnOffButtonCurrentState
        {
            get => _logOnOffButtonCurrentState;
            set
            {
                // Each setter returns early on an unchanged value, so repeated refreshes raise no
                // redundant PropertyChanged notifications.
                if (value == _logOnOffButtonCurrentState) return;
                _logOnOffButtonCurrentState = value;
                NotifyPropertyChanged("LogOnOffButtonCurrentState");
                NotifyPropertyChanged("LogOnOffButtonAutomationId");
            }
        }

        public bool LogOnOffButtonEnabled
        {
            get => _logOnOffButtonEnabled;
            private set
            {
                if (value == _logOnOffButtonEnabled) return;
                _logOnOffButtonEnabled = value;
                NotifyPropertyChanged("LogOnOffButtonEnabled");
            }
        }

        public string LogOnOffButtonToolTip
        {
            get => _logOnOffButtonToolTip;
            private set
            {
                if (value == _logOnOffButtonToolTip) return;
                _logOnOffButtonToolTip = value;
                NotifyPropertyChanged("LogOnOffButtonToolTip");
            }
        }

        public Visibility LogOnOffButtonVisible
        {
            get => _logOnOffButtonVisible;
            private set
            {
                if (value == _logOnOffButtonVisible) return;
                _logOnOffButtonVisible = value;
                NotifyPropertyChanged("LogOnOffButtonVisible");
            }
        }
        public ActiproSoftware.Windows.Input.DelegateCommand<object> SupportPackageButtonClickCommand
        {
            get => _supportPackageButtonClickCommand;
            private set => _supportPackageButtonClickCommand = value;
        }

        public bool SupportPackageButtonEnabled
        {
            get => _supportPackageButtonEnabled;
            private set
            {
                if (value == _supportPackageButtonEnabled) return;
                _supportPackageButtonEnabled = value;
                NotifyPropertyChanged("SupportPackageButtonEnabled");
            }
        }

        /// <summary>
        /// The comparison with true maps a missing drive service (no IServer yet) to false.
        /// </summary>
        private bool DriveAuthenticationAnyDriveConnectedImpl()
        {
            var driveService = GetDriveService();
            return driveService?.IsAnyAuthenticationEnabledDriveConnected == true;
        }

        /// <summary>
        /// Same null-to-false mapping: true only when a connected, authentication-enabled drive is
        /// authenticated.
        /// </summary>
        private bool DriveAuthenticationAnyDriveAuthenticatedImpl()
        {
            var driveService = GetDriveService();
            return driveService?.IsAnyConnectedAuthenticationEnabledDriveAuthenticated == true;
        }

        /// <summary>
        /// Removes each handler so the publishers no longer hold references to this instance, then
        /// nulls the fields. Handlers attached lazily to the drive service and the support package
        /// creator are removed only if those were ever resolved.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (logOnOffPrivilegeResolver != null)
                {
                    logOnOffPrivilegeResolver.OnLogOnOffPrivilegeChange -= LogOnOffPrivilegeResolverOnOnLogOnOffPrivilegeChange;
                    logOnOffPrivilegeResolver = null;
                }
                if (eventAggregator != null)
                {
                    eventAggregator.GetEvent<ActiveDriveChanged>().Unsubscribe(ActiveDriveChangedHandler);

                    eventAggregator.GetEvent<UserAuthenticationStateChangedEvent>()
                        .Unsubscribe(UserAuthenticationStateChangedHandler);

                    eventAggregator.GetEvent<ConnectionChangedEvent>()
                        .Unsubscribe(ConnectionChangedHandler);
                }

                if (_supportPackageCreator != null)
                {
                    _supportPackageCreator.WorkCompleted -= _supportPackageCreator_WorkCompleted;
                    _supportPackageCreator = null;
                }

                if (supportPackageCreationPrivilegeResolver != null)
                {
                    supportPackageCreationPrivilegeResolver.OnSupportPackageCreationPrivilegeChanged -=
                        SupportPackageCreationPrivilegeChangedHandler;
                    supportPackageCreationPrivilegeResolver = null;
                }

                if (localization != null)
                {
                    localization.LanguageChanging -= Localization_LanguageChanging;
                    localization = null;
                }

                eventAggregator = null;

                if (logOffMessageWindowService != null)
                {
                    logOffMessageWindowService.Closed -= LogOff_MessageWindowService_Closed;
                    logOffMessageWindowService = null;
                }

                if (driveService != null)
                {
                    driveService.DisconnectFinished -= DriveServiceDisconnectFinishedHandler;
                    driveService = null;
                }
            }
        }

        /// <summary>
        /// A finished disconnect can change both the authenticated and the connected result, so the
        /// controls are recomputed.
        /// </summary>
        protected void DriveServiceDisconnectFinishedHandler(object sender, EventArgs args)
        {
            logger.Debug("HelpAreaViewModel.DriveServiceDisconnectFinishedHandler() ...");
            UpdateLogonOffControls();
        }

        /// <summary>
        /// Not cached, unlike GetDriveService: resolved anew on each call, and null while no
        /// IServer is registered.
        /// </summary>
        protected IActiveDriveService GetActiveDriveService()
        {
            if (unityContainer.IsRegistered<IServer>())
            {
                return unityContainer.Resolve<IActiveDriveService>();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The DisconnectFinished handler is attached only on the resolving call, so repeated calls
        /// do not stack handlers. While IServer is unregistered this returns null and will retry on
        /// the next call.
        /// </summary>
        protected IDriveService GetDriveService()
        {
            if (driveService != null)
            {
                return driveService;
            }

            if (unityContainer.IsRegistered<IServer>())
            {
                driveService = unityContainer.Resolve<IDriveService>();
                driveService.DisconnectFinished += DriveServiceDisconnectFinishedHandler;
            }

            return driveService;
        }

        private void ActiveDriveChangedHandler(IActiveDrive activeDrive)
        {
            UpdateLogonOffControls();
        }

        private void ConnectionChangedHandler(ConnectionChangedEventArgs obj)
        {
            UpdateLogonOffControls();
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Returns silently when there is no server, no active drive or drive properties, or when
        /// ManualIdentifier is not a string, because "as string" yields null for other types. Any
        /// exception is logged with its message and stack trace rather than rethrown.
        /// </summary>
        private void FirmwareManualButtonClickHandler(object parameter)
        {
            try
            {
                var activeDriveService = GetActiveDriveService();
                if (activeDriveService == null)
                {
                    return;
                }

                var driveProperties = activeDriveService.ActiveDrive?.DriveProperties;
                var documentNumber = driveProperties?.ManualIdentifier as string;
                if (documentNumber == null)
                {
                    return;
                }

                // try to open the manual in the default language
                pdfManual.Open(documentNumber, driveLanguages.DefaultLanguage, string.Empty);
            }
            catch (Exception e)
            {
                logger.Error("HelpAreaViewModel.FirmwareManualButtonClickHandler(): " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the support package creator, resolving it on first use.
        /// </summary>
        private ISupportPackageCreator CurrentSupportPackageCreator
        {
            // WorkCompleted is attached exactly once, when the creator is resolved, and is
            // detached in Dispose.
            get
            {
                if (_supportPackageCreator == null)
                {
                    _supportPackageCreator = unityContainer.Resolve<ISupportPackageCreator>();
                    _supportPackageCreator.WorkCompleted += _supportPackageCreator_WorkCompleted;
                }

                return _supportPackageCreator;
            }
        }

        private void Localization_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            UpdateLogonOffControls();
        }
        /// <summary>
        /// Gets called when the user hit the LogOn button of the GUI.
        /// Opens either the logon dialog which requests the user for name and password,
        /// or the confirmation for the logoff of all drives.
        /// </summary>
        /// <param name="parameter"></param>
        private void LogOnOffButtonClickHandler(object parameter)
        {
            // The button is disabled at once to block repeated clicks. It is enabled again only by
            // a later UpdateLogonOffControls call, for example from the dialog's Closed handler,
            // the cancel event or an authentication state change.
            LogOnOffButtonEnabled = false;

            // If any drive is authenticated, the click means log-off and a confirmation is shown;
            // otherwise it falls through to the logon dialog.
            if (DriveAuthenticationAnyDriveAuthenticatedImpl())
            {
                List<TaskResult> taskResults = new List<TaskResult>();
                // Builds three task lines whose translation keys have the suffixes 1 to 3, for
                // example "TryingToConnectToTheDrive1" up to "TryingToConnectToTheDrive3".
                for (int index = 1; index <= 3; index++)
                {
                    taskResults.Add(new TaskResult(this.localization.GetTranslation("TryingToConnectToTheDrive" + index.ToString()), TaskResultState.None));
                }

                // ask the user to confirm the logoff
                var messageBoxConfiguration = new DialogConfiguration(this.localization.GetTranslation("TryingToConnectToTheDrive"), this.localization.GetTranslation("NoMessagesAvailable"), new Guid("807172EC-0427-4660-AC86-041BC045AA4B"), MessageBoxButton.YesNo, null, null, ContentDisplayMethod.TaskResults);

                // Returns right after showing the dialog; the answer is handled in
                // LogOff_MessageWindowService_Closed.
                logOffMessageWindowService.Show(DialogType.Question, messageBoxConfiguration, taskResults);
                return;
            }

            // The DependencyOverride makes the resolved logon view model use an any-drive logon
            // built on the current drive service and credential store, instead of whatever the
            // container would inject.
            var viewModel = unityContainer.Resolve<IRadiusLogOnViewModel>(new DependencyOverride<IUserAuthenticationLogOn>(new UserAuthenticationLogOnAnyDrive(GetDriveService(), credentialStore)));
            var radiusLogOnView = new RadiusLogOnView(localization, viewModel,
                unityContainer.Resolve<IDispatcherProxy>());
            // Owned by the main window so the modal dialog stays in front of it.
            radiusLogOnView.Owner = Helpers.MainWindow;
            viewModel.View = radiusLogOnView;
            // The cancel handler is attached only while the modal ShowDialog runs. It is removed
            // after the dialog returns, so repeated clicks never stack handlers.
            viewModel.OnCancelPress += ViewModel_OnCancelPress;
            radiusLogOnView.ShowDialog();
            viewModel.OnCancelPress -= ViewModel_OnCancelPress;
        }

        private void LogOff_MessageWindowService_Closed(object sender, EventArgs e)
        {
            // On Yes, the privilege is checked again because it may have changed while the dialog
            // was open. When it is no longer allowed, the method returns before both the log-off
            // and the refresh.
            if (logOffMessageWindowService.Result == MessageBoxResult.Yes)
            {
                if (logOnOffPrivilegeResolver != null && !logOnOffPrivilegeResolver.IsAllowed)
                {
                    return;
                }

                LogOffAllDrives();
            }

            // Covers No and any other result, restoring the button that the click disabled. After
            // a Yes, LogOffAllDrives has already refreshed once.
            UpdateLogonOffControls();
        }

        private void LogOnOffPrivilegeResolverOnOnLogOnOffPrivilegeChange(object sender,
            LogOnOffPrivilegeChangeEventArgs logOnOffPrivilegeChangeEventArgs)
        {
            UpdateLogonOffControls();
        }

        private void SupportPackageButtonClickHandler(object parameter)
        {
            // If there is no server or no active drive, an error dialog is shown and nothing is
            // created.
            var activeDriveService = GetActiveDriveService();
            if (activeDriveService?.ActiveDrive == null)
            {
                var driveNotConnectedMessageBoxConfiguration = new DialogConfiguration(localization.GetTranslation("NoDriveConnectedToServer"), localization.GetTranslation("NoSupportPackageToCreate"), new Guid("45A71B43-233E-4677-9ECC-FD3A0EB873AE"), MessageBoxButton.OK);

                genericMessageWindowService.ShowDialog(DialogType.Error, driveNotConnectedMessageBoxConfiguration);
                return;
            }

            try
            {
                // If the active drive reports that a long operation is prevented, the method stops
                // before disabling the button.
                if (activeDriveService.ActiveDrive.LongOperationPrevented())
                {
                    return;
                }

                // Disabled before Create starts. If Create returns false, it is re-enabled right
                // away; otherwise the WorkCompleted handler re-enables it.
                SupportPackageButtonEnabled = false;
                var supportPackageCreator = CurrentSupportPackageCreator;
                if (!supportPackageCreator.Create())
                {
                    SupportPackageButtonEnabled = true;
                }
            }
            catch (Exception e)
            {
                // Only the message is logged here, unlike the firmware manual handler, which also
                // logs the stack trace.
                logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Triggered when the support package creator finishes its work.
        /// </summary>
        private void _supportPackageCreator_WorkCompleted(object sender, EventArgs e)
        {
            SupportPackageButtonEnabled = true;
        }

        /// <summary>
        /// Handler for OnCancelPress event of instance of RadiusLogOnViewModel.
        /// This event is triggered when user clicks cancel button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewModel_OnCancelPress(object sender, EventArgs e)
        {
            UpdateLogonOffControls();
        }

        /// <summary>
        /// Logs off through a helper bound to the current drive service and credential store, then
        /// recomputes the controls so the button switches back to LogOn.
        /// </summary>
        private void LogOffAllDrives()
        {
            UserAuthenticationLogOffAllDrives logoff = new UserAuthenticationLogOffAllDrives(GetDriveService(), credentialStore);
            logoff.LogOff();
            UpdateLogonOffControls();
        }

        private void SupportPackageCreationPrivilegeChangedHandler(object sender,
            SupportPackageCreationPrivilegeChangedEventArgs e)
        {
            // Takes the enabled state directly from the event arguments rather than querying the
            // resolver again.
            SupportPackageButtonEnabled = e.IsAllowed;
        }

        /// <summary>
        /// Example: a connected, authenticated drive and an allowing resolver give the LogOff
        /// state, enabled and visible. A connected drive with no resolver gives false, because a
        /// null IsAllowed is not equal to true, so the button is disabled.
        /// </summary>
        private void UpdateLogonOffControls()
        {
            var anyDriveAuthenticated = DriveAuthenticationAnyDriveAuthenticatedImpl();
            var logOnOffEnabled = DriveAuthenticationAnyDriveConnectedImpl() && logOnOffPrivilegeResolver?.IsAllowed == true;
            SetLogOnOffControls(anyDriveAuthenticated, logOnOffEnabled);
        }

        /// <summary>
        /// The state and tooltip always follow anyDriveAuthenticated. The enabled flag is applied
        /// only when logOnOffEnabled has a value, which the sole caller always provides.
        /// </summary>
        private void SetLogOnOffControls(bool anyDriveAuthenticated, bool? logOnOffEnabled)
        {
            if (anyDriveAuthenticated)
            {
                LogOnOffButtonCurrentState = LogOnOffButtonState.LogOff;
                // The tooltip is translated again on every refresh. That is why a language change
                // also triggers UpdateLogonOffControls.
                LogOnOffButtonToolTip = localization.GetTranslation("LogOff");
            }
            else
            {
                LogOnOffButtonCurrentState = LogOnOffButtonState.LogOn;
                LogOnOffButtonToolTip = localization.GetTranslation("LogOn");
            }

            if (logOnOffEnabled.HasValue)
            {
                LogOnOffButtonEnabled = logOnOffEnabled.Value;
                // Visibility is changed only when the button becomes enabled, so disabling it
                // never hides it again.
                if (LogOnOffButtonEnabled)
                {
                    LogOnOffButtonVisible = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// A change in authentication state can flip the button between LogOn and LogOff, so the
        /// controls are recomputed.
        /// </summary>
        private void UserAuthenticationStateChangedHandler(UserAuthenticationStateChangedEventArgs obj)
        {
            UpdateLogonOffControls();
        }
        #endregion
    }
}
