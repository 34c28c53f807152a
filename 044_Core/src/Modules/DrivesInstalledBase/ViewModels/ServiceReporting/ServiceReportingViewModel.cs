/*
 * Drives a service-reporting screen. The user picks a drive, its serial number is read, and a
 * wizard template filtered by the UI language is chosen. From there a report is either filled in a
 * wizard window and sent at once, or saved as an offline report together with the drive's DIB
 * structure, to be edited, sent or removed later. IsViewEnabled works as a busy flag: actions that
 * open a window or await remote data clear it, and the matching Closed handler or finally block
 * sets it back. _dataContextChangedAction carries the wizard's intent from OpenEdit to the
 * wizard's Closed handler. After each change to the stored reports, GetOfflineReports reloads the
 * list and UpdateCommands re-evaluates every command.
 */
using DRAVEVIO.Drives.DriveBase;

using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.Fb14Reporting.Model;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.Views;

using Microsoft.Practices.Prism.Commands;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.ViewModels.ServiceReporting
{
    /// <summary>
    /// Holds the screen's state for binding and reacts to three windows: the custom wizard, the
    /// drive selection window and message boxes. All providers are injected through the constructor
    /// and released in Dispose.
    /// </summary>
    internal class ServiceReportingViewModel : IDriveViewModel, IViewModel, IDisposable, INotifyPropertyChanged
    {
        private readonly IDibPrintRequester m_dibPrintRequester;
        private readonly IDibRestConnector m_dibRestConnector;
        private readonly Fb14Reporting.Interfaces.IFirmwareUpdateSender m_firmwareUpdateDibSender;
        private readonly Lib.UsageAnalytics.IUsageAnalyticsCollector m_usageAnalyticsCollector;

        /// <summary>
        /// Unfiltered template list handed to Initialize. updateTemplateConfigurations filters it
        /// again into Configurations on every language change. It is set to null in Dispose.
        /// </summary>
        private List<WizardConfiguration> _availableConfigurations = new List<WizardConfiguration>();
        private ObservableCollection<WizardConfiguration> _configurations = new ObservableCollection<WizardConfiguration>();
        /// <summary>
        /// Set by OpenEdit just before the wizard is shown and read in
        /// CustomWizardWindowProvider_Closed. It goes back to None when the wizard closes, when
        /// opening fails, and on dispose.
        /// </summary>
        private DataContextChangedAction _dataContextChangedAction;
        private ICustomWizardWindowProvider m_customWizardWindowProvider;
        /// <summary>
        /// Fetches the DIB drive structure for a serial number. PrepareOffline and ReportOnline
        /// both await it.
        /// </summary>
        private IDibDriveStructureProvider m_dibCache;
        private IDIBDriveDataSourceProvider m_dataSourceProvider;
        private IServiceEventDibSender m_dibSender;
        private IUiDrive m_Drive;
        /// <summary>
        /// An empty value means no usable drive. CanPrepareOffline and CanReportOnline both require
        /// it to be non-empty.
        /// </summary>
        private string m_driveSerialNumber = string.Empty;
        private IDriveService m_driveService;
        private bool m_disposed;
        /// <summary>
        /// Busy flag behind IsViewEnabled, true at start. Every command's CanExecute and the view's
        /// CanClose read it.
        /// </summary>
        private bool m_enablereporting = true;
        private LocalizationProvider m_localizationProvider;
        private IMessageWindowProvider m_messageWindowProvider;
        private ObservableCollection<OfflineReportViewModel> m_offlinereports = new ObservableCollection<OfflineReportViewModel>();
        private IOfflineReportsProvider m_offlineReportsProvider;
        private ISelectDriveWindowProvider m_selectDriveWindowProvider;
        private WizardConfiguration m_selectedConfiguration;
        private OfflineReportViewModel m_selectedOfflineReport;
        private ServiceReportingView m_View;
        private IWizardConfigurationProvider m_wizardConfigurationProvider;
        private IWizardDriveDataSourceProvider m_wizardDriveDataSourceProvider;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ServiceReportingViewModel(ServiceReportingView view, LocalizationProvider localizationProvider, IDriveService driveService, ICustomWizardWindowProvider customWizardWindowProvider, IWizardDriveDataSourceProvider wizardDriveDataSourceProvider, IDIBDriveDataSourceProvider dibDriveDataSourceProvider, ISelectDriveWindowProvider selectDriveWindowProvider, IOfflineReportsProvider offlineReportsProvider, IDibDriveStructureProvider dibCache, IMessageWindowProvider messageWindowProvider, IServiceEventDibSender dibSender, IWizardConfigurationProvider wizardConfigurationProvider, IDibRestConnector dibRestConnector, Fb14Reporting.Interfaces.IFirmwareUpdateSender firmwareUpdateDibSender, Lib.UsageAnalytics.IUsageAnalyticsCollector usageAnalyticsCollector, IDibPrintRequester dibPrintRequester)
        {
            m_View = view;
            if (view != null)
            {
                // Binding the view to this view model lets its commands and properties resolve.
                // The Dispose delegate detaches the DataContext before tearing down this object,
                // so the view stops binding to a disposed instance.
                view.DataContext = this;
                view.IsActive = true;
                view.Dispose = delegate {
                    view.DataContext = null;
                    Dispose();
                    return null;
                };
                // The view may only close while no wizard, selection window or offline preparation
                // is in progress.
                view.CanClose = () => IsViewEnabled;
            }
            m_localizationProvider = localizationProvider;
            // A language change refilters the templates, because Filter uses the current language.
            if (m_localizationProvider != null) localizationProvider.LanguageChanging += LocalizationProvider_LanguageChanging;
            m_driveService = driveService;

            m_customWizardWindowProvider = customWizardWindowProvider;
            // Both data sources are registered before any event is hooked.
            // customWizardWindowProvider is used here without a null check, unlike view and
            // localizationProvider, so it must be supplied.
            m_customWizardWindowProvider.Register(wizardDriveDataSourceProvider);
            m_customWizardWindowProvider.Register(dibDriveDataSourceProvider);
            customWizardWindowProvider.Closed += CustomWizardWindowProvider_Closed;
            customWizardWindowProvider.HelpPressed += CustomWizardWindowProvider_HelpPressed;

            m_wizardDriveDataSourceProvider = wizardDriveDataSourceProvider;
            m_dataSourceProvider = dibDriveDataSourceProvider;

            m_selectDriveWindowProvider = selectDriveWindowProvider;
            // The selection window reports its result only through this event, and the handler is
            // where the chosen drive is mapped.
            selectDriveWindowProvider.Closed += SelectDriveWindowProvider_Closed;

            m_offlineReportsProvider = offlineReportsProvider;

            m_dibCache = dibCache;
            m_messageWindowProvider = messageWindowProvider;
            m_dibSender = dibSender;
            m_wizardConfigurationProvider = wizardConfigurationProvider;
            m_dibRestConnector = dibRestConnector;
            m_firmwareUpdateDibSender = firmwareUpdateDibSender;
            m_usageAnalyticsCollector = usageAnalyticsCollector;
            m_dibPrintRequester = dibPrintRequester;

            // Each command pairs an action with a CanExecute predicate. UpdateCommands raises
            // CanExecuteChanged on all six after state changes.
            ReportOnlineCommand = new DelegateCommand<object>(ReportOnline, CanReportOnline);
            PrepareOfflineCommand = new DelegateCommand<object>(PrepareOffline, CanPrepareOffline);
            StartCommand = new DelegateCommand<object>(Start, CanStartOffline);
            SendCommand = new DelegateCommand<object>(Send, CanSend);
            RemoveCommand = new DelegateCommand<object>(Remove, CanRemove);
            SelectDriveCommand = new DelegateCommand<object>(SelectDrive, CanSelectDrive);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<WizardConfiguration> Configurations
        {
            get { return _configurations; }
            // Replacing the collection refreshes the commands because CanPrepareOffline and
            // CanReportOnline read Configurations.Count.
            set
            {
                _configurations = value;
                Invoke(nameof(Configurations));
                UpdateCommands();
            }
        }

        public string DriveSerialNumber
        {
            get { return m_driveSerialNumber; }
            // Refreshing the commands here enables or disables reporting as soon as a serial
            // number appears or vanishes. DetachDrive writes the field directly, so no
            // notification is raised there.
            set
            {
                m_driveSerialNumber = value;
                Invoke(nameof(DriveSerialNumber));
                UpdateCommands();
            }
        }

        /// <summary>
        /// Read only in mapDrive, where it is forwarded to SetDrive. Nothing in this class assigns
        /// it.
        /// </summary>
        public bool IsBluetoothDrive { get; set; }

        public bool IsViewEnabled
        {
            get { return m_enablereporting; }
            // The setter notifies but does not refresh the commands, so code that changes it calls
            // UpdateCommands itself.
            set
            {
                m_enablereporting = value;
                Invoke(nameof(IsViewEnabled));
            }
        }

        public ObservableCollection<OfflineReportViewModel> OfflineReports
        {
            get { return m_offlinereports; }
            set
            {
                m_offlinereports = value;
                Invoke(nameof(OfflineReports));
            }
        }

        public DelegateCommand<object> PrepareOfflineCommand { get; private set; }

        public DelegateCommand<object> RemoveCommand { get; private set; }

        public DelegateCommand<object> ReportOnlineCommand { get; private set; }

        public DelegateCommand<object> SelectDriveCommand { get; private set; }

        public WizardConfiguration SelectedConfiguration
        {
            get { return m_selectedConfiguration; }
            set
            {
                m_selectedConfiguration = value;
                Invoke(nameof(SelectedConfiguration));
            }
        }

        public OfflineReportViewModel SelectedOfflineReport
        {
            get { return m_selectedOfflineReport; }
            set
            {
                // Null is ignored. Once a report has been selected, the selection cannot be
                // cleared through this setter. For example, reloading into an empty list assigns
                // null, and the previous report object stays selected. Only Dispose resets the
                // field.
                if (value == null) return;
                m_selectedOfflineReport = value;
                Invoke(nameof(SelectedOfflineReport));
                UpdateCommands();
            }
        }

        public DelegateCommand<object> SendCommand { get; private set; }

        /// <summary>
        /// No state is persisted for this view; the string is always empty.
        /// </summary>
        public string SerializedState => string.Empty;

        public DelegateCommand<object> StartCommand { get; private set; }

        public IView View
        {
            // Returns null after Dispose has run.
            get { return m_View; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AttachToBluetoothDrive(int channel, int node)
        {
            // Detaching first clears the previous serial number. If the service has no Bluetooth
            // drive, mapDrive gets null and the view stays detached.
            DetachDrive();
            m_Drive = (IUiDrive) m_driveService.AttachedBluetoothDrive;
            mapDrive(m_Drive);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AttachToDrive(int channel, int node)
        {
            DetachDrive();
            // The drive is looked up by channel and node. A failed lookup leaves m_Drive null and
            // the serial number empty, because mapDrive ignores null.
            m_Drive = (IUiDrive) m_driveService.GetDrive(channel, node);
            mapDrive(m_Drive);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DetachDrive()
        {
            // Writes the backing field directly, so bindings and commands are not told about the
            // cleared serial number until something calls UpdateCommands.
            m_driveSerialNumber = string.Empty;
            m_Drive = null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Initialize(List<WizardConfiguration> templates)
        {
            // Keeps the caller's list instance. Dispose later clears and drops it.
            _availableConfigurations = templates;
            updateTemplateConfigurations();

            m_usageAnalyticsCollector.PublishFormData("Service Reporting", null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing once m_disposed is set.
            if (m_disposed) return;

            if (disposing)
            {
                // Teardown order: state is reset first, then the providers this object holds are
                // disposed and set to null.
                DetachDrive();

                if (m_dibSender != null)
                {
                    m_dibSender.Dispose();
                    m_dibSender = null;
                }

                if (m_wizardConfigurationProvider != null)
                {
                    m_wizardConfigurationProvider.Dispose();
                    m_wizardConfigurationProvider = null;
                }

                // Reset before the PropertyChanged subscribers are dropped, so listeners still see
                // the view re-enabled.
                IsViewEnabled = true;
                _dataContextChangedAction = DataContextChangedAction.None;
                // Dropping all handlers turns every later Invoke call into a no-op.
                PropertyChanged = null;

                if (m_offlineReportsProvider != null)
                {
                    m_offlineReportsProvider.Dispose();
                    m_offlineReportsProvider = null;
                }

                if (m_customWizardWindowProvider != null)
                {
                    // Context data is cleared and both handlers are unhooked before disposal, so a
                    // late Closed or HelpPressed event cannot reach this object.
                    m_customWizardWindowProvider.ContextData = null;
                    m_customWizardWindowProvider.HelpPressed -= CustomWizardWindowProvider_HelpPressed;
                    m_customWizardWindowProvider.Closed -= CustomWizardWindowProvider_Closed;
                    m_customWizardWindowProvider.Dispose();
                    m_customWizardWindowProvider = null;
                }

                if (m_dataSourceProvider != null)
                {
                    m_dataSourceProvider.Dispose();
                    m_dataSourceProvider = null;
                }

                if (m_wizardDriveDataSourceProvider != null)
                {
                    m_wizardDriveDataSourceProvider.Dispose();
                    m_wizardDriveDataSourceProvider = null;
                }

                if (_availableConfigurations != null)
                {
                    _availableConfigurations.Clear();
                    _availableConfigurations = null;
                }

                if (_configurations != null)
                {
                    // The collection instance is kept, emptied, because the Configurations getter
                    // still returns it.
                    _configurations.Clear();
                }

                m_dibCache = null;
                m_selectedConfiguration = null;
                m_selectedOfflineReport = null;

                if (m_offlinereports != null)
                {
                    // ToList provides List.ForEach and a snapshot to iterate, so the collection
                    // can be cleared afterwards.
                    m_offlinereports.ToList().ForEach(x => x.Dispose());
                    m_offlinereports.Clear();
                }

                m_View = null;

                if (m_selectDriveWindowProvider != null)
                {
                    m_selectDriveWindowProvider.Closed -= SelectDriveWindowProvider_Closed;
                    m_selectDriveWindowProvider.Dispose();
                    m_selectDriveWindowProvider = null;
                }

                if (m_localizationProvider != null)
                {
                    // Unhooked so the shared localization provider no longer calls back into this
                    // object.
                    m_localizationProvider.LanguageChanging -= LocalizationProvider_LanguageChanging;
                }
                m_localizationProvider = null;

                m_driveService = null;

                if (m_messageWindowProvider != null)
                {
                    m_messageWindowProvider.Dispose();
                    m_messageWindowProvider = null;
                }
            }

            // Set even when disposing is false, so the managed cleanup above is attempted at most
            // once.
            m_disposed = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanPrepareOffline(object arg)
        {
            // Offline preparation needs a serial number, at least one template and an idle view.
            if (string.IsNullOrEmpty(DriveSerialNumber)) return false;
            if (Configurations.Count == 0) return false;
            return IsViewEnabled;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanReportOnline(object arg)
        {
            // Online reporting additionally requires a chosen template, because ReportOnline
            // clones SelectedConfiguration.
            if (string.IsNullOrEmpty(DriveSerialNumber)) return false;
            if (Configurations.Count == 0) return false;
            if (SelectedConfiguration == null) return false;
            return IsViewEnabled;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanSelectDrive(object a)
        {
            return IsViewEnabled;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanRemove(object arg)
        {
            // Reports marked as firmware updates cannot be removed by hand. They leave the list
            // only through sendFirmwareUpdate after a successful send.
            if (SelectedOfflineReport?.Report?.DibData.IsFirmwareUpdate == true) return false;
            return (SelectedOfflineReport == null) ? false : IsViewEnabled;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanSend(object arg)
        {
            // Sending needs a selected report that still holds its OfflineReport, plus an idle
            // view.
            return (SelectedOfflineReport?.Report == null) ? false : IsViewEnabled;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CanStartOffline(object arg)
        {
            // Same condition as CanSend. Editing a stored report needs its configuration and data.
            return (SelectedOfflineReport?.Report == null) ? false :IsViewEnabled;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetDataContextChangedActionTitle(DataContextChangedAction dataContextChangedAction)
        {
            // Picks the caption for the wizard's finish button from the pending intent. EditPrint
            // gives the print caption, Save gives the save caption, and None or any other value
            // falls to the send caption.
            switch (dataContextChangedAction)
            {
                case DataContextChangedAction.EditPrint:
                    return m_localizationProvider.GetTranslation("ServiceRooms_Title_PrintSR");

                case DataContextChangedAction.Save:
                    return m_localizationProvider.GetTranslation("ServiceRooms_Title_SaveSR");

                default:
                    return m_localizationProvider.GetTranslation("ServiceRooms_Title_SendSR");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void GetOfflineReports()
        {
            // The method is async void, so callers never await it. The list is rebuilt only after
            // the provider has finished loading.
            List<OfflineReport> infos = await this.m_offlineReportsProvider.LoadAsync();
            OfflineReports.Clear();

            foreach (OfflineReport x in infos)
            {
                OfflineReportViewModel offlineReport = OfflineReportViewModel.Create(x);
                // Create may reject a stored report and return null; such entries are skipped.
                if (offlineReport != null) OfflineReports.Add(offlineReport);
            }

            // With no prior selection the first report is chosen. Otherwise the selection is
            // matched by CreationDate, which saveOfflineReport leaves unchanged. If no entry
            // matches, null is assigned and ignored, so the old object remains selected.
            if (SelectedOfflineReport == null)
            {
                SelectedOfflineReport = OfflineReports.FirstOrDefault();
            }
            else
            {
                SelectedOfflineReport = OfflineReports.FirstOrDefault(x => x.CreationDate == SelectedOfflineReport.CreationDate);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CustomWizardWindowProvider_Closed(object sender, EventArgs e)
        {
            try
            {
                // A cancelled wizard skips both actions, but the finally block below still resets
                // the state.
                if (!m_customWizardWindowProvider.DialogResult) return;

                DataContextChangedAction dataContextChangedAction = _dataContextChangedAction;
                // EditPrint comes from ReportOnline. The finished configuration and the structure
                // stored as ContextData are sent with isOnline true, so a failure offers to keep
                // the report offline.
                if (dataContextChangedAction == DataContextChangedAction.EditPrint)
                {
                    DibSenderInputArgs args = DibSenderInputArgs.Factory.Create(
                        m_customWizardWindowProvider.GetUpdatedConfiguration(),
                        m_customWizardWindowProvider.ContextData as DIBDriveStructure);
                    sendOnline(args, true);
                }
                else if (dataContextChangedAction == DataContextChangedAction.Save)
                {
                    // Save comes from Start and writes the edited configuration back into the
                    // selected offline report.
                    saveOfflineReport();
                }
            }
            finally
            {
                // Runs on every close, including cancel and exceptions. The view is re-enabled and
                // the intent is cleared so the next OpenEdit starts clean.
                m_customWizardWindowProvider.ContextData = null;
                IsViewEnabled = true;
                _dataContextChangedAction = DataContextChangedAction.None;
                UpdateCommands();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CustomWizardWindowProvider_HelpPressed(object sender, EventArgs e)
        {
            // The wizard's help button, captioned with the "Label_Btn_Back" translation in
            // OpenEdit, sends a print request. The request uses the configuration as edited so
            // far, the context structure and the wizard's value provider.
            m_dibPrintRequester.SendPrintRequest(
                m_customWizardWindowProvider.GetUpdatedConfiguration(),
                m_customWizardWindowProvider.ContextData as DIBDriveStructure,
                m_customWizardWindowProvider.ValueProvider);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void mapDrive(IUiDrive drive)
        {
            // A null drive changes nothing, not even the serial number.
            if (drive == null) return;

            // The wizard data source is pointed at the drive before the serial number is read, so
            // later wizard sessions use this drive.
            m_wizardDriveDataSourceProvider.SetDrive(drive.Channel, drive.DriveNode, IsBluetoothDrive);
            DevInfo devinfo = drive.GetDeviceInfo(DevInfoCode.SERIAL);
            // A missing serial number becomes an empty string, which disables online reporting and
            // offline preparation.
            DriveSerialNumber = devinfo?.ValueString ?? string.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LocalizationProvider_LanguageChanging(object sender, LanguageChangedEventArgs e)
        {
            // Rebuilding the templates also clears the selection and reloads the offline reports.
            updateTemplateConfigurations();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Start(object obj)
        {
            // Opens the wizard on the selected report's stored configuration and data with the
            // Save intent. The obj argument is used as the owner window when it is a Window.
            OpenEdit(obj as Window,
                SelectedOfflineReport?.Report?.Configuration,
                SelectedOfflineReport?.Report?.DibData,
                DataContextChangedAction.Save, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void PrepareOffline(object param)
        {
            // Guards against re-entry while the await below is pending.
            if (!IsViewEnabled) return;
            try
            {
                // The view is disabled for the whole remote fetch, and the finally block
                // re-enables it on every exit path.
                IsViewEnabled = false;
                UpdateCommands();
                // Stays Empty when the browser check or authentication fails. That leads into the
                // "error DIB" branch, which offers to continue without remote data.
                DIBDriveStructure info = DIBDriveStructure.Empty;

                if (m_dibRestConnector.IsBrowserAcceptable())
                {
                    if (m_dibRestConnector.InitializeAuthenticationCode())
                    {
                        info = await m_dibCache
                            .GetDriveStructureAsync(DriveSerialNumber);
                    }
                }

                // Canceled is checked before the null-or-empty test and aborts without creating a
                // report.
                if (info == DIBDriveStructure.Canceled)
                {
                    var message1 = this.m_localizationProvider.GetTranslation("Core.Module.DrivesInstalledBase.Text.FIRST_MESSAGE_DIB_NOT_AVAILABLE");
                    var message2 = this.m_localizationProvider.GetTranslation("Core.Module.DrivesInstalledBase.Text.SECOND_MESSAGE_DIB_NOT_AVAILABLE");
                    this.m_messageWindowProvider.Show(message2, message1, MessageBoxButton.OK);

                    return;
                }

                // On empty data the user is asked whether to continue. Answering Yes attaches a
                // bare Drive carrying only the serial number, so the report can still be saved.
                if (DIBDriveStructure.IsNullOrEmpty(info))
                {
                    var message1 = this.m_localizationProvider.GetTranslation("Core.Module.DrivesInstalledBase.Text.FIRST_MESSAGE_ERROR_DIB");
                    // Formatting with string.Empty fills the placeholder in the translated text.
                    var message2 = string.Format(this.m_localizationProvider.GetTranslation("Core.Module.DrivesInstalledBase.Text.SECOND_MESSAGE_ERROR_DIB_NO_SERIAL"), string.Empty);
                    if (this.m_messageWindowProvider.ShowDialog(message2, message1, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;

                    var drive = new DRAVEVIO.Drives.DriveBase.Drive();
                    drive.SerialNumber = DriveSerialNumber;
                    info.Drive = drive;
                }

                OfflineReport report = new OfflineReport();
                report.DibData = info;
                // The selected template is stored through Clone, and the creation and modification
                // dates are set to the same moment.
                report.Configuration = SelectedConfiguration.Clone() as WizardConfiguration;
                report.CreationDate = DateTime.Now;
                report.ModifiedDate = DateTime.Now;
                m_offlineReportsProvider.Save(report);
                // GetOfflineReports is not awaited, so the finally block can run before the list
                // has been reloaded.
                GetOfflineReports();
            }
            finally
            {
                IsViewEnabled = true;
                UpdateCommands();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void ReportOnline(object param)
        {
            // Returns silently if the browser check or authentication fails. No busy flag is set
            // here; OpenEdit checks IsViewEnabled itself.
            if (!m_dibRestConnector.IsBrowserAcceptable()) return;
            if (!m_dibRestConnector.InitializeAuthenticationCode()) return;

            DIBDriveStructure info = await m_dibCache
                .GetDriveStructureAsync(DriveSerialNumber);

            // Null or empty data ends the action without a message.
            if (DIBDriveStructure.IsNullOrEmpty(info)) return;

            if (info == DIBDriveStructure.Canceled)
            {
                var message1 = this.m_localizationProvider.GetTranslation("Core.Module.DrivesInstalledBase.Text.FIRST_MESSAGE_DIB_NOT_AVAILABLE");
                // Unlike PrepareOffline, the serial number is formatted into this message.
                var message2 = string.Format(this.m_localizationProvider.GetTranslation("Core.Module.DrivesInstalledBase.Text.SECOND_MESSAGE_DIB_NOT_AVAILABLE"), DriveSerialNumber);
                this.m_messageWindowProvider.Show(message2, message1, MessageBoxButton.OK);
                return;
            }

            // The param argument is the owner window. A cloned template and the fetched structure
            // are opened with the EditPrint intent, so finishing the wizard sends the report.
            OpenEdit(param as Window, SelectedConfiguration.Clone() as WizardConfiguration, info, DataContextChangedAction.EditPrint, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void sendFirmwareUpdate(FirmwareUpdateReport firmwareUpdateReport)
        {
            // A report flagged as a firmware update without a FirmwareUpdate payload does nothing.
            if (firmwareUpdateReport == null) return;

            bool success = await m_firmwareUpdateDibSender.Send(firmwareUpdateReport);
            if (success)
            {
                // Removes whichever report is selected when the send completes. A failed send
                // keeps the report in the list.
                m_offlineReportsProvider.Remove(SelectedOfflineReport.Report);
            }

            GetOfflineReports();
            UpdateCommands();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private async void sendOnline(DibSenderInputArgs args, bool isOnline)
        {
            // isOnline tells the two callers apart. True comes from the wizard's EditPrint finish;
            // false means a stored offline report is being sent.
            bool success = await m_dibSender.Send(m_customWizardWindowProvider.ValueProvider, args);
            // A stored report is removed only after a successful send. On failure it stays for a
            // later attempt.
            if (success && isOnline == false)
            {
                m_offlineReportsProvider.Remove(SelectedOfflineReport.Report);
            }

            // A failed online send offers to save the same configuration and structure as a new
            // offline report. A successful online send stores nothing.
            if (!success && isOnline)
            {
                if (showMessageBox("Core.Module.DrivesInstalledBase.Text.FIRST_MESSAGE_SAVE_OFFLINE",
                    "Core.Module.DrivesInstalledBase.Text.SECOND_MESSAGE_SAVE_OFFLINE",
                    MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    OfflineReport report = new OfflineReport();
                    report.DibData = args.Structure;
                    report.Configuration = args.Configuration;
                    report.CreationDate = DateTime.Now;
                    report.ModifiedDate = DateTime.Now;
                    m_offlineReportsProvider.Save(report);
                }
            }

            // The list is reloaded in every case, so removals and additions appear.
            GetOfflineReports();
            UpdateCommands();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void saveOfflineReport()
        {
            // Edits the selected report in place. The wizard's configuration replaces the stored
            // one and only ModifiedDate changes, so CreationDate still matches when
            // GetOfflineReports reselects it.
            OfflineReport report = SelectedOfflineReport.Report;
            report.Configuration = m_customWizardWindowProvider.GetUpdatedConfiguration();
            report.ModifiedDate = DateTime.Now;
            m_offlineReportsProvider.Save(report);
            GetOfflineReports();
            UpdateCommands();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private MessageBoxResult showMessageBox(string firstMessage, string secondMessage,
            MessageBoxButton buttons)
        {
            // A missing key yields None, which every caller treats the same as No.
            if (string.IsNullOrEmpty(firstMessage)) return MessageBoxResult.None;
            if (string.IsNullOrEmpty(secondMessage)) return MessageBoxResult.None;

            string message1, message2;
            // Formatting with string.Empty fills any placeholder in the translated text.
            message1 = string.Format(m_localizationProvider.GetTranslation(firstMessage), string.Empty);
            message2 = string.Format(m_localizationProvider.GetTranslation(secondMessage), string.Empty);
            // Like the other message calls, the second text goes first and the first text second.
            return m_messageWindowProvider.ShowDialog(message2, message1, buttons);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenEdit(Window window, WizardConfiguration configuration, DIBDriveStructure structure,
            DataContextChangedAction dataContextChangedAction, bool limitedEditMode)
        {
            // Refuses while another action holds the view or the wizard is already visible, so
            // only one wizard session exists at a time.
            if (IsViewEnabled == false) return;
            if (m_customWizardWindowProvider.IsShownOnceVisible) return;

            try
            {
                // If the data source cannot take the structure, nothing is shown and no state
                // changes. The finally block still refreshes the commands.
                if (m_dataSourceProvider.Initialize(structure) == false) return;
                // The intent is recorded before the wizard is shown so the Closed handler can read
                // it. The view stays disabled until that handler runs.
                _dataContextChangedAction = dataContextChangedAction;
                IsViewEnabled = false;

                m_customWizardWindowProvider.ContextData = structure;

                // limitedEditMode controls the help button. Start and ReportOnline both pass true,
                // which shows and enables it.
                m_customWizardWindowProvider.HelpButtonVisible = limitedEditMode;
                m_customWizardWindowProvider.HelpButtonEnabled = limitedEditMode;

                m_customWizardWindowProvider.HelpButtonText = m_localizationProvider.GetTranslation("Label_Btn_Back");

                m_customWizardWindowProvider.FinishButtonText = GetDataContextChangedActionTitle(dataContextChangedAction);
                m_customWizardWindowProvider.ShowOnce(configuration, window);
            }
            catch
            {
                // Any failure while preparing or showing the wizard is swallowed. The state is
                // reset so the view stays usable.
                m_customWizardWindowProvider.ContextData = null;
                _dataContextChangedAction = DataContextChangedAction.None;
                IsViewEnabled = true;
                return;
            }
            finally
            {
                UpdateCommands();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Remove(object obj)
        {
            // Without a stored report there is nothing to remove, and no confirmation is shown.
            OfflineReport report = SelectedOfflineReport?.Report;
            if (report == null) return;

            // Removal happens only after the user confirms in a Yes/No dialog.
            if (MessageBoxResult.Yes == showMessageBox(
                "Core.Module.DrivesInstalledBase.Text.FIRST_MESSAGE_REMOVE_ALL",
                "Core.Module.DrivesInstalledBase.Text.SECOND_MESSAGE_REMOVE_ALL",
                MessageBoxButton.YesNo))
            {
                m_offlineReportsProvider.Remove(SelectedOfflineReport.Report);
                GetOfflineReports();
                UpdateCommands();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SelectDrive(object obj)
        {
            // Ignored while another action is running.
            if (!IsViewEnabled) return;
            try
            {
                // The view stays disabled until SelectDriveWindowProvider_Closed runs. No
                // UpdateCommands call is made here, so commands are re-evaluated only after the
                // window closes.
                IsViewEnabled = false;
                // Only wired drives and Bluetooth sources are offered.
                m_selectDriveWindowProvider.Filter = new DataSourceType[] { DataSourceType.Drive, DataSourceType.Bluetooth };
                m_selectDriveWindowProvider.ShowOnce(obj as Window);
            }
            catch
            {
                // Re-enabled here only when showing the window throws. Otherwise the Closed
                // handler does it.
                IsViewEnabled = true;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SelectDriveWindowProvider_Closed(object sender, EventArgs e)
        {
            try
            {
                // A cancelled selection gives null, which mapDrive ignores. The finally block
                // re-enables the view even if the cast or mapping throws.
                mapDrive((IUiDrive) m_selectDriveWindowProvider.Selected);
            }
            finally
            {
                IsViewEnabled = true;
                UpdateCommands();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Send(object obj)
        {
            // Firmware-update reports use their own sender and skip the wizard arguments entirely.
            if (SelectedOfflineReport?.Report?.DibData.IsFirmwareUpdate == true)
            {
                sendFirmwareUpdate(SelectedOfflineReport?.Report?.DibData?.FirmwareUpdate);
                return;
            }

            // The stored report's file path is passed along with its configuration and data.
            DibSenderInputArgs args = DibSenderInputArgs.Factory.Create(
                SelectedOfflineReport?.Report?.Configuration,
                SelectedOfflineReport?.Report?.DibData,
                SelectedOfflineReport?.Report?.FilePath);
            sendOnline(args, false);
            // Runs before the asynchronous send finishes; sendOnline refreshes the commands again
            // when it completes.
            UpdateCommands();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Invoke(string propertyName)
        {
            // Copying the handler to a local keeps a subscriber that leaves between the null check
            // and the call from causing a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler == null) return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateCommands()
        {
            // The null checks allow this to run before the constructor has created the commands.
            if (PrepareOfflineCommand != null) PrepareOfflineCommand.RaiseCanExecuteChanged();
            if (ReportOnlineCommand != null) ReportOnlineCommand.RaiseCanExecuteChanged();
            if (SelectDriveCommand != null) SelectDriveCommand.RaiseCanExecuteChanged();
            if (StartCommand != null) StartCommand.RaiseCanExecuteChanged();
            if (SendCommand != null) SendCommand.RaiseCanExecuteChanged();
            if (RemoveCommand != null) RemoveCommand.RaiseCanExecuteChanged();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void updateTemplateConfigurations()
        {
            // The selection and list are cleared first so no stale template stays selected under
            // the new language.
            SelectedConfiguration = null;
            Configurations.Clear();

            // Filters the full template list for the current language. A null result leaves the
            // list empty, which disables online reporting and offline preparation.
            List<WizardConfiguration> configurations = m_wizardConfigurationProvider.Filter(_availableConfigurations, m_localizationProvider.Language);
            if (configurations != null)
            {
                foreach (WizardConfiguration item in configurations)
                {
                    // The Empty sentinel is compared by reference and never shown.
                    if (ReferenceEquals(item, WizardConfiguration.Empty)) continue;
                    Configurations.Add(item);
                }
                // The first remaining template is selected, or null if none remain.
                SelectedConfiguration = Configurations.FirstOrDefault();
            }

            // Also reloads the offline reports and refreshes every command.
            GetOfflineReports();
            UpdateCommands();
        }

        /// <summary>
        /// Tells CustomWizardWindowProvider_Closed what a finished wizard session should do. It
        /// also chooses the finish button caption.
        /// </summary>
        private enum DataContextChangedAction
        {
            /// <summary>
            /// No wizard session is pending.
            /// </summary>
            None = 0,

            /// <summary>
            /// An online report opened by ReportOnline; finishing sends it.
            /// </summary>
            EditPrint = 1,

            /// <summary>
            /// A stored offline report opened by Start; finishing saves its edited configuration.
            /// </summary>
            Save = 2,
        }
    }
}
