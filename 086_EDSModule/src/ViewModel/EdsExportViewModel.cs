/*
 * Exports a connected drive's parameters to a file in the format of one of six export types, and
 * serves as the data context of a window opened from a Tools menu item. The constructor registers
 * the menu command, and invoking that command creates the view, refreshes the drive list and
 * activates the window; closing the window disposes this object. Choosing a drive rebuilds the
 * parameter groups and fills the shared Header from the drive's properties. Choosing an export
 * type reads an option version from the drive's configuration parameters into that Header.
 * ExportToEDS asks for a target path, converts the groups and writes them with the exporter that
 * the factory returns, adding a product code read from the same configuration parameters. Changes
 * to the drive list and authentication changes both lead to RefreshDrives, which runs on the
 * dispatcher.
 */
namespace EDSModule.ViewModel
{
    using Core.Lib.BaseClass;
    using Core.Lib.Events;
    using Core.Lib.Files.Dialog;
    using Core.Lib.Interface;
    using Core.Lib.Threading;
    using Core.Lib.UserControls.MessageWindowServices;
    using Core.Lib.Utils;
    using Core.Lib.UsageAnalytics;
    using Core.Utils.Interfaces;
    using EDSExporter;
    using EDSModule.View;
    using Microsoft.Practices.Prism.Commands;
    using Unity;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Represents a view model for managing the eds export action.
    /// </summary>
    public class EdsExportViewModel : PropertyNotifyingViewModel, IDisposable
    {
        /// <summary>
        /// The action with process provider.
        /// </summary>
        private readonly IActionWithProgressProvider actionWithProcessProvider;

        /// <summary>
        /// The data source manager.
        /// </summary>
        private readonly IParameterDataSourceManager dataSourceManager;

        /// <summary>
        /// The Dispatcher proxy.
        /// </summary>
        private readonly IDispatcherProxy dispatcherProxy;

        /// <summary>
        /// The exporter factory instance.
        /// </summary>
        private readonly IExporterFactory exporterFactory;

        /// <summary>
        /// The list of available export types.
        /// </summary>
        private readonly List<ExportTypeChoice> exportTypeChoiceList = new List<ExportTypeChoice>();

        /// <summary>
        /// The Localization provider.
        /// </summary>
        private readonly ILocalizationProvider localizationProvider;

        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ICustomLogger logger;

        /// <summary>
        /// The Menu bar.
        /// </summary>
        private readonly IMenuBar menubar;

        /// <summary>
        /// The message window service.
        /// </summary>
        private readonly IMessageWindowService messageWindowService;

        /// <summary>
        /// The save file dialog proxy instance.
        /// </summary>
        private readonly ISaveFileDialogProxy saveFileDialogProxy;

        /// <summary>
        /// The unity container instance.
        /// </summary>
        private readonly IUnityContainer unityContainer;

        /// <summary>
        /// The Usage Analytics Collector.
        /// </summary>
        private readonly IUsageAnalyticsCollector usageAnalyticsCollector;

        /// <summary>
        /// The Window manger.
        /// </summary>
        private readonly IWindowManager windowManager;

        /// <summary>
        /// The disposedValue.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// The driveService.
        /// </summary>
        private IDriveService driveService;

        /// <summary>
        /// The exportChoicesEnabled.
        /// </summary>
        private bool exportChoicesEnabled;

        /// <summary>
        /// The Drives.
        /// </summary>
        private ObservableCollection<IDriveParameterSource> drives = new ObservableCollection<IDriveParameterSource>();

        /// <summary>
        /// The menuBarLaunchCommand.
        /// </summary>
        private DelegateCommand<object> menuBarLaunchCommand;

        /// <summary>
        /// The selectedDrive.
        /// </summary>
        private IDriveParameterSource selectedDrive;

        /// <summary>
        /// The selectedExportType.
        /// </summary>
        private ExportTypeChoice selectedExportType;

        /// <summary>
        /// Initializes a new instance of the <see cref="EdsExportViewModel"/> class.
        /// </summary>
        /// <param name="menuBar">The menu bar.</param>
        /// <param name="windowManager">The window manager.</param>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="dataSourceManager">The data source manager.</param>
        /// <param name="driveService">The drive service.</param>
        /// <param name="dispatcherProxy">The dispatcher proxy.</param>
        /// <param name="exporterFactory">The eds exporter factory instance.</param>
        /// <param name="localizationProvider">The localization provider.</param>
        /// <param name="saveFileDialogProxy">The save file dialog proxy instance.</param>
        /// <param name="messageWindowService">The message window service.</param>
        /// <param name="actionWithProcessProvider">The action with process provider.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="usageAnalyticsCollector">The usage analytics service.</param>
        public EdsExportViewModel(
            IMenuBar menuBar,
            IWindowManager windowManager,
            IUnityContainer unityContainer,
            IParameterDataSourceManager dataSourceManager,
            IDriveService driveService,
            IDispatcherProxy dispatcherProxy,
            IExporterFactory exporterFactory,
            ILocalizationProvider localizationProvider,
            ISaveFileDialogProxy saveFileDialogProxy,
            IMessageWindowService messageWindowService,
            IActionWithProgressProvider actionWithProcessProvider,
            ICustomLogger logger,
            IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            // The drive service is the only dependency checked for null. When it is absent, the
            // authentication subscription below is skipped, and Dispose checks the same field
            // before it unsubscribes.
            this.logger = logger;
            this.menubar = menuBar;
            this.localizationProvider = localizationProvider;
            this.dispatcherProxy = dispatcherProxy;
            this.messageWindowService = messageWindowService;
            this.actionWithProcessProvider = actionWithProcessProvider;
            this.exporterFactory = exporterFactory;
            this.saveFileDialogProxy = saveFileDialogProxy;
            this.driveService = driveService;
            this.usageAnalyticsCollector = usageAnalyticsCollector;
            if (this.driveService != null)
            {
                this.driveService.UserAuthenticationStateChanged += this.DriveServiceUserAuthenticationStateChangedHandler;
            }

            this.windowManager = windowManager;
            this.unityContainer = unityContainer;

            // The six choices are added in a fixed order, and ExportTypeChoices exposes them to
            // the view in that order. Each choice receives a localization key for its display
            // text.
            this.exportTypeChoiceList.Add(new ExportTypeChoice(ExporterType.CANOpen, "EDSModule/CANopenSelection", this.localizationProvider));
            this.exportTypeChoiceList.Add(new ExportTypeChoice(ExporterType.DeviceNet, "EDSModule/DeviceNetSelection", this.localizationProvider));
            this.exportTypeChoiceList.Add(new ExportTypeChoice(ExporterType.EtherCAT, "EDSModule/EtherCATSelection", this.localizationProvider));
            this.exportTypeChoiceList.Add(new ExportTypeChoice(ExporterType.PowerLink, "EDSModule/PowerLinkSelection", this.localizationProvider));
            this.exportTypeChoiceList.Add(new ExportTypeChoice(ExporterType.EthernetIP, "EDSModule/EthernetIPSelection", this.localizationProvider));
            this.exportTypeChoiceList.Add(new ExportTypeChoice(ExporterType.ControlNet, "EDSModule/ControlNetSelection", this.localizationProvider));

            this.dataSourceManager = dataSourceManager;
            // Both collections are created once here. SetParameterDataSource and InitGroups later
            // clear and refill them in place instead of replacing them.
            this.RemovedParameters = new ObservableCollection<EdsParameterHolder>();
            this.GroupList = new ObservableCollection<ParameterGroup>();
            // SetupMenuBar runs during construction, before any caller can assign ModuleName, so
            // the menu bar receives whatever ModuleName holds at this moment.
            this.SetupMenuBar();
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        public Header Header { get; } = new Header();

        /// <summary>
        /// Gets the drive parameter source.
        /// </summary>
        public IDriveParameterSource DriveParameterSource { get; private set; }

        /// <summary>
        /// Gets the drives.
        /// </summary>
        public ObservableCollection<IDriveParameterSource> Drives
        {
            get => this.drives;
            // The setter compares references, so it raises a change whenever the data source
            // manager returns a different collection instance, whatever that collection contains.
            private set
            {
                if (value != this.drives)
                {
                    this.drives = value;
                    this.FirePropertyChanged("Drives");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [export choices enabled].
        /// </summary>
        public bool ExportChoicesEnabled
        {
            // RefreshDrives sets this to true when at least one drive is active and to false when
            // none is.
            get => this.exportChoicesEnabled;
            set
            {
                if (value != this.exportChoicesEnabled)
                {
                    this.exportChoicesEnabled = value;
                    this.FirePropertyChanged("ExportChoicesEnabled");
                }
            }
        }

        /// <summary>
        /// Gets the export type choices.
        /// </summary>
        public List<ExportTypeChoice> ExportTypeChoices => this.exportTypeChoiceList;

        /// <summary>
        /// Gets the group list.
        /// </summary>
        public ObservableCollection<ParameterGroup> GroupList { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is export ongoing].
        /// </summary>
        public bool IsExportOngoing { get; set; }

        /// <summary>
        /// Serves as the module name for the menu entry and for the view, as the key for the window
        /// id lookup and as the analytics form name. ShowWindow reads it each time the window
        /// opens.
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Gets the list of removed parameters.
        /// </summary>
        public ObservableCollection<EdsParameterHolder> RemovedParameters { get; set; }

        /// <summary>
        /// Gets or sets the selected drive.
        /// </summary>
        public IDriveParameterSource SelectedDrive
        {
            get => this.selectedDrive;
            set
            {
                // The comparison is by reference, so selecting the same drive again does nothing.
                // A different drive, or null, reloads the groups and the header through
                // SetParameterDataSource before the notification fires, so listeners see the
                // rebuilt state.
                if (value != this.selectedDrive)
                {
                    this.selectedDrive = value;
                    this.SetParameterDataSource(this.selectedDrive);
                    this.FirePropertyChanged("SelectedDrive");
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of the selected export.
        /// </summary>
        public ExportTypeChoice SelectedExportType
        {
            get => this.selectedExportType;
            set
            {
                // Null is accepted, and RefreshDrives assigns it when no drive is active; in that
                // case RefreshSelectedExporterData returns without touching the header.
                if (value == this.selectedExportType)
                {
                    return;
                }

                this.selectedExportType = value;
                this.FirePropertyChanged("SelectedExportType");
                // The property notification comes first, and the Header notification raised by
                // RefreshSelectedExporterData follows it.
                this.RefreshSelectedExporterData();
            }
        }

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        public IView View { get; set; }

        public bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// Implementation of public Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            // Passing true releases the drive service subscription. This class declares no
            // finalizer, so it never calls Dispose with false.
            this.Dispose(true);
        }

        /// <summary>
        /// Handles UserAuthenticationState change events.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="args">The event args.</param>
        public void DriveServiceUserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs args)
        {
            // Any authentication change rebuilds the drive list, regardless of the sender or the
            // event arguments.
            this.RefreshDrives();
        }

        /// <summary>
        /// Exports to eds.
        /// </summary>
        /// <returns>The boolean as outout.</returns>
        public bool ExportToEDS()
        {
            IExporter exporter = this.exporterFactory.GetExporter(this.selectedExportType.ExportType);
            // A null exporter from the factory makes the method return false before any dialog
            // appears; this is the method's only false return.
            if (exporter == null)
            {
                return false;
            }

            // The header snapshot is built before the dialog so that CreateFileName can propose a
            // default name. The description is computed here from the current Drive and
            // OptionVersionMajor, not copied from Header.Description.
            EdsHeaderData edsHeader = new EdsHeaderData()
            {
                Description = exporter.GetDescription(this.Header.Drive, this.Header.OptionVersionMajor),
                Option = exporter.GetOptionName(),
                DeviceName = exporter.GetDeviceName(),
                CreatedBy = this.Header.CreatedBy,
                FileVersionMajor = this.Header.FileVersionMajor,
                FileVersionMinor = this.Header.FileVersionMinor,
                Drive = this.Header.Drive,
                Application = this.Header.Application,
                FirmwareVersion = this.Header.FirmwareVersion,
                OptionVersionMajor = this.Header.OptionVersionMajor,
                OptionVersionMinor = this.Header.OptionVersionMinor,
                ExtraDescription = this.Header.ExtraDescription,
            };

            string extension = exporter.GetFileExtension();
            string filename = edsHeader.CreateFileName(extension);

            this.saveFileDialogProxy.FileName = filename;
            this.saveFileDialogProxy.Filter = this.GetFilenameFilter(extension);

            // Only an OK result starts the export. A cancelled dialog skips the export but still
            // reaches the analytics call and the true return.
            if (System.Windows.Forms.DialogResult.OK == this.saveFileDialogProxy.ShowDialog())
            {
                // The action runs under the progress provider. IsExportOngoing is true while it
                // runs, so IsExportable reports false in that time, and the finally block resets
                // the flag whether the export succeeds or throws.
                Action<CancellationToken> exportAction = cancellationToken =>
                {
                    this.IsExportOngoing = true;
                    try
                    {
                        // Convert loads the group parameters at export time. The file name and the
                        // product code are filled in only now because they depend on the chosen
                        // path and on configuration values read from the drive.
                        List<EDSParameterGroup> edsList = this.Convert();
                        edsHeader.FileName = Path.GetFileName(this.saveFileDialogProxy.FileName);

                        // The product code is empty when no configuration group matches the chosen
                        // type, and the export still proceeds with that empty value.
                        edsHeader.ProductCode = this.GetProductCode(this.selectedExportType.ExportType);
                        exporter.Export(this.saveFileDialogProxy.FileName, edsList, edsHeader);
                    }
                    catch (FileNotFoundException fnfe)
                    {
                        this.logger.Warn("Exception during EDS Export: " + fnfe.Message);
                        string msg = string.Format(this.localizationProvider.GetTranslation("EDSModule/FileNotFoundText"), fnfe.Message);
                        this.messageWindowService.ShowDialog(DialogType.Warning, new DialogConfiguration(msg, string.Empty, new Guid("D02C4463-2F4B-49A7-90EC-97294AE33278"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
                    }
                    finally
                    {
                        this.IsExportOngoing = false;
                    }
                };

                // The progress display uses the localized reading-parameters text as its title and
                // an empty message.
                string actionTitle = this.localizationProvider.GetTranslation("EDSModule/ReadingParametersText");
                this.actionWithProcessProvider.ShowProgress(exportAction, string.Empty, actionTitle, false, false, false, true);
            }

            // Publish EDS export action anonymous data
            this.usageAnalyticsCollector.PublishEventData("EDS export of drive", this.usageAnalyticsCollector.PropertiesFactory.GetNameProperty(this.selectedExportType.ExportType.ToString()), null);
            // Returns true whether or not the user confirmed the dialog.
            return true;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // ShowWindow calls this each time the window opens. It fills the drive list,
            // subscribes to data source changes so that the list follows later connections, and
            // sets fixed header defaults for file version 1.0 and the creator text.
            this.RefreshDrives();
            this.dataSourceManager.CollectionChanged += this.ParameterDataSourceManager_CollectionChanged;
            this.Header.FileVersionMajor = "1";
            this.Header.FileVersionMinor = "0";
            this.Header.CreatedBy = "DRAVEVIO EDS Export";
        }

        /// <summary>
        /// Determines whether this instance is exportable.
        /// </summary>
        /// <returns>Returns true when exportable else false.</returns>
        public bool IsExportable()
        {
            // All four conditions must hold: a type is chosen, no export is running, the type is
            // not Undefined, and the selected drive produced at least one group. With no drive
            // selected, InitGroups leaves GroupList empty, so export stays unavailable.
            return this.selectedExportType != null &&
                   this.IsExportOngoing == false &&
                   this.selectedExportType.ExportType != ExporterType.Undefined &&
                   this.GroupList.Count() > 0;
        }

        /// <summary>
        /// Moves the export parameter back.
        /// </summary>
        /// <param name="parameterHolder">The parameter holder.</param>
        public void MoveExportParameterBack(EdsParameterHolder parameterHolder)
        {
            // The group is found by matching its Index to the holder's Group number. If nothing
            // matches, for example after a drive change has rebuilt the groups, the call does
            // nothing.
            ParameterGroup parameterGroup = this.GroupList.FirstOrDefault(g => g.Index == parameterHolder.Group);
            if (parameterGroup != null)
            {
                parameterGroup.Add(parameterHolder);
            }
        }

        /// <summary>
        /// Removes the export parameter.
        /// </summary>
        /// <param name="parameterHolder">The parameter holder.</param>
        public void RemoveExportParameter(EdsParameterHolder parameterHolder)
        {
            // Uses the same Index lookup as MoveExportParameterBack, and also does nothing when
            // the holder's group is not in the current list.
            ParameterGroup parameterGroup = this.GroupList.FirstOrDefault(g => g.Index == parameterHolder.Group);
            if (parameterGroup != null)
            {
                parameterGroup.Remove(parameterHolder);
            }
        }

        public void ShutDown()
        {
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        /// <param name="disposing">The disposing value.</param>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call, later Dispose calls do nothing, so the unsubscribe runs at
            // most once. Nulling the drive service afterwards makes the null check above skip it
            // on any later call.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.driveService != null)
                    {
                        this.driveService.UserAuthenticationStateChanged -= this.DriveServiceUserAuthenticationStateChangedHandler;
                        this.driveService = null;
                    }
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Converts the configuration parameter's value to an integer and compares it with one
        /// fixed value per export type; only the exact pair listed for the given type matches. For
        /// example, 32 matches CANOpen but not EtherCAT, and Undefined never matches. A null view
        /// model or a value that fails conversion yields false because the exception is swallowed.
        /// A null value converts to 0, which matches no type.
        /// </summary>
        private static bool CfgGroupMatchesExportType(ParameterViewModel paramViewModel, ExporterType exportType)
        {
            bool bMatches = false;
            if (paramViewModel != null)
            {
                try
                {
                    // System.Convert is written out in full because this class declares its own
                    // Convert method, which would otherwise hide the framework class.
                    int iValue = System.Convert.ToInt32(paramViewModel.ValueAsObject);
                    if (exportType == ExporterType.EtherCAT && iValue == 135)
                    {
                        bMatches = true;
                    }
                    else if (exportType == ExporterType.CANOpen && iValue == 32)
                    {
                        bMatches = true;
                    }
                    else if (exportType == ExporterType.DeviceNet && iValue == 37)
                    {
                        bMatches = true;
                    }
                    else if (exportType == ExporterType.PowerLink && iValue == 136)
                    {
                        bMatches = true;
                    }
                    else if (exportType == ExporterType.ControlNet && iValue == 101)
                    {
                        bMatches = true;
                    }
                    else if (exportType == ExporterType.EthernetIP && iValue == 128)
                    {
                        bMatches = true;
                    }
                    else
                    {
                        bMatches = false;
                    }
                }
                catch (Exception)
                {
                }
            }

            return bMatches;
        }

        /// <summary>
        /// Converts the list of parameter groups and parameters in timewizard compatible format.
        /// </summary>
        /// <returns>The list of parameter groups and parameters.</returns>
        private List<EDSParameterGroup> Convert()
        {
            // Produces one output group for each entry of GroupList, in list order, including
            // groups whose parameter list turns out empty.
            List<EDSParameterGroup> cfgGroups = new List<EDSParameterGroup>();
            foreach (ParameterGroup group in this.GroupList)
            {
                // This loading runs inside the export action, under the progress display that
                // ExportToEDS started.
                group.LoadParameters();

                EDSParameterGroup cfgGroup = new EDSParameterGroup();
                cfgGroups.Add(cfgGroup);

                cfgGroup.GroupIndex = group.Index;
                cfgGroup.Name = group.Name;

                foreach (EdsParameterHolder parameter in group.ParameterList)
                {
                    // Each output parameter wraps the drive parameter taken from the holder's view
                    // model, not the holder itself.
                    EDSDriveParameter driveParam = new EDSDriveParameter(parameter.ParameterViewModel.Parameter);
                    cfgGroup.AddParameter(driveParam);
                }
            }

            return cfgGroups;
        }

        /// <summary>
        /// Create and show the View.
        /// </summary>
        private void CreateView()
        {
            // The view is resolved from the container on every call and stored in View, replacing
            // any earlier view.
            this.View = this.unityContainer.Resolve<EDSExportView>();
            this.View.IsActive = true;
            this.View.ModuleName = this.ModuleName;
            // ReconnectDataSource calls Reload, which returns null, and the Dispose callback
            // returns null directly.
            this.View.ReconnectDataSource = () => this.Reload();
            this.View.Dispose = () => null;
            // DataContext is set last, so the view is bound to this instance only after its other
            // properties are in place.
            this.View.DataContext = this;
        }

        /// <summary>
        /// The localized filter text is a format string, and its placeholder receives the
        /// exporter's file extension.
        /// </summary>
        private string GetFilenameFilter(string extension)
        {
            return string.Format(this.localizationProvider.GetTranslation("EDSModule/FilenameFilter"), extension);
        }

        /// <summary>
        /// Selects the configuration group that matches the export type and formats its parameter
        /// 29 as the product code. It first tries parameter 1 of group 51, or of group 151 when 51
        /// has none. If that value does not match the type, it tries group 54 after 51 or group 154
        /// after 151. When nothing matches, it returns an empty string.
        /// </summary>
        private string GetProductCode(ExporterType exportType)
        {
            int TW_CONFIG_GROUP = 51;
            string productCode = string.Empty;
            bool isValidCfgGrp = false;

            // Parameter 1 of the group holds the value that CfgGroupMatchesExportType compares
            // against the export type.
            ParameterViewModel paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
            if (paramViewModel == null)
            {
                TW_CONFIG_GROUP = 151;
                paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
            }

            // A parameter whose EDSDataType is -1 causes a logged warning and a localized dialog,
            // but the method continues and may still produce a code.
            if (paramViewModel != null && paramViewModel.Parameter.EDSDataType == -1)
            {
                this.logger.Warn("EDSExport: Unsupported SW version to export");
                string msg = this.localizationProvider.GetTranslation("ParameterConverter/View/Messages/ACS880VersionAlert");
                this.messageWindowService.ShowDialog(DialogType.Warning, new DialogConfiguration(msg, string.Empty, new Guid("B2110A53-4395-49EB-BAC0-8FD09174E831"), MessageBoxButton.OK, null, null, ContentDisplayMethod.Text, null, null, null));
            }

            if (paramViewModel != null)
            {
                isValidCfgGrp = CfgGroupMatchesExportType(paramViewModel, exportType);
            }

            if (isValidCfgGrp == false)
            {
                // The fallback stays within the same range: 51 falls back to 54 and 151 to 154. If
                // group 151 also returned null, group 154 is still tried.
                if (TW_CONFIG_GROUP == 51)
                {
                    TW_CONFIG_GROUP = 54;
                    paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
                }
                else
                {
                    TW_CONFIG_GROUP = 154;
                    paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
                }

                if (paramViewModel != null)
                {
                    isValidCfgGrp = CfgGroupMatchesExportType(paramViewModel, exportType);
                }
            }

            if (isValidCfgGrp)
            {
                ParameterViewModel paramVMProdCode = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 29);
                if (paramVMProdCode != null)
                {
                    try
                    {
                        // For a product code parameter of 255: EtherCAT gives 000000FF (eight
                        // hexadecimal digits), CANOpen gives FF, EthernetIP gives 355, ControlNet
                        // gives 1255, and DeviceNet or PowerLink give 255. A value that fails
                        // conversion leaves the code empty.
                        int prodCode = System.Convert.ToInt32(paramVMProdCode.ValueAsObject);
                        if (exportType == ExporterType.EtherCAT)
                        {
                            productCode = string.Format("{0:X8}", prodCode);
                        }
                        else if (exportType == ExporterType.CANOpen)
                        {
                            productCode = string.Format("{0:X}", prodCode);
                        }
                        else if (exportType == ExporterType.EthernetIP)
                        {
                            productCode = string.Format("{0}", prodCode + 100);
                        }
                        else if (exportType == ExporterType.ControlNet)
                        {
                            productCode = string.Format("{0}", prodCode + 1000);
                        }
                        else
                        {
                            productCode = string.Format("{0}", prodCode);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return productCode;
        }

        /// <summary>
        /// Initializes the parameter group from given data source.
        /// </summary>
        /// <param name="driveParameterSource">The drive parameter source.</param>
        private void InitGroups(IDriveParameterSource driveParameterSource)
        {
            // The list is cleared in place and refilled with one ParameterGroup per group of the
            // source, in the source's order, and a null source leaves it empty. The explicit
            // GroupList notification is needed because the property itself is never replaced.
            this.GroupList.Clear();
            if (driveParameterSource != null)
            {
                foreach (IDriveParameterGroup parameterGroup in driveParameterSource.GroupList)
                {
                    this.GroupList.Add(new ParameterGroup(parameterGroup, driveParameterSource));
                }
            }

            this.FirePropertyChanged("GroupList");
        }

        /// <summary>
        /// Handles the CollectionChanged event of the ParameterDataSourceManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ParameterDataSourceManager_CollectionChanged(object sender, EventArgs e)
        {
            // Any change to the manager's collection rebuilds the drive list, regardless of the
            // event data.
            this.RefreshDrives();
        }

        /// <summary>
        /// Selects the configuration group in the same way as GetProductCode (51 or 151, then 54 or
        /// 154) and reads parameter 33 of the matching group into Header.OptionVersionMajor and
        /// OptionVersionMinor. The header keeps its earlier option version when no group matches,
        /// when parameter 33 is missing, or when its value fails conversion. Unlike GetProductCode,
        /// this method shows no warning for an EDSDataType of -1.
        /// </summary>
        private void ReadOptionVersion(ExporterType exportType)
        {
            int TW_CONFIG_GROUP = 51;
            bool isValidCfgGrp = false;

            ParameterViewModel paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
            if (paramViewModel == null)
            {
                TW_CONFIG_GROUP = 151;
                paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
            }

            if (paramViewModel != null)
            {
                isValidCfgGrp = CfgGroupMatchesExportType(paramViewModel, exportType);
            }

            if (isValidCfgGrp == false)
            {
                if (TW_CONFIG_GROUP == 51)
                {
                    TW_CONFIG_GROUP = 54;
                    paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
                }
                else
                {
                    TW_CONFIG_GROUP = 154;
                    paramViewModel = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 01);
                }

                if (paramViewModel != null)
                {
                    isValidCfgGrp = CfgGroupMatchesExportType(paramViewModel, exportType);
                }
            }

            if (isValidCfgGrp)
            {
                ParameterViewModel paramViewModelOptVersion = this.DriveParameterSource.GetParameterViewModel(TW_CONFIG_GROUP, 33);
                if (paramViewModelOptVersion != null)
                {
                    try
                    {
                        // The value is split at 256: the quotient is the major part and the
                        // remainder is the minor part. EtherCAT, CANOpen and PowerLink print both
                        // parts in hexadecimal; DeviceNet, ControlNet and EthernetIP print them in
                        // decimal. For example, 786 gives major 3 and minor 12 in hexadecimal,
                        // because 786 % 256 is 18, and 3 and 18 in decimal.
                        int optionVer = System.Convert.ToInt32(paramViewModelOptVersion.ValueAsObject);
                        if (exportType == ExporterType.EtherCAT)
                        {
                            this.Header.OptionVersionMajor = string.Format("{0:X}", optionVer / 256);
                            this.Header.OptionVersionMinor = string.Format("{0:X}", optionVer % 256);
                        }
                        else if (exportType == ExporterType.CANOpen)
                        {
                            this.Header.OptionVersionMajor = string.Format("{0:X}", optionVer / 256);
                            this.Header.OptionVersionMinor = string.Format("{0:X}", optionVer % 256);
                        }
                        else if (exportType == ExporterType.DeviceNet)
                        {
                            this.Header.OptionVersionMajor = string.Format("{0}", optionVer / 256);
                            this.Header.OptionVersionMinor = string.Format("{0}", optionVer % 256);
                        }
                        else if (exportType == ExporterType.PowerLink)
                        {
                            this.Header.OptionVersionMajor = string.Format("{0:X}", optionVer / 256);
                            this.Header.OptionVersionMinor = string.Format("{0:X}", optionVer % 256);
                        }
                        else if (exportType == ExporterType.ControlNet)
                        {
                            this.Header.OptionVersionMajor = string.Format("{0}", optionVer / 256);
                            this.Header.OptionVersionMinor = string.Format("{0}", optionVer % 256);
                        }
                        else if (exportType == ExporterType.EthernetIP)
                        {
                            this.Header.OptionVersionMajor = string.Format("{0}", optionVer / 256);
                            this.Header.OptionVersionMinor = string.Format("{0}", optionVer % 256);
                        }
                        else
                        {
                            isValidCfgGrp = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the drives.
        /// </summary>
        private void RefreshDrives()
        {
            // The whole refresh runs through the dispatcher proxy because it replaces bound
            // collections and selections, and both the service event handler and the manager event
            // handler call it.
            this.dispatcherProxy.Invoke(() =>
            {
                IDriveParameterSource formerSelectedDrive = this.SelectedDrive;

                this.Drives = this.dataSourceManager.GetActiveDataSources();
                if (this.Drives.Count > 0)
                {
                    this.ExportChoicesEnabled = true;

                    // If the former drive is still in the new list, it stays selected and no
                    // reload happens. Otherwise the first drive is selected, which reloads the
                    // groups and the header.
                    if (!this.Drives.Contains(formerSelectedDrive))
                    {
                        this.SelectedDrive = this.Drives[0];
                    }
                }
                else
                {
                    // With no active drive, export is disabled and both selections are cleared.
                    // Clearing the drive runs SetParameterDataSource with null, which empties the
                    // groups and clears the drive-specific header fields.
                    this.ExportChoicesEnabled = false;
                    this.SelectedExportType = null;
                    this.SelectedDrive = null;
                }
            });
        }

        /// <summary>
        /// Needs both a selected type and an exporter from the factory; otherwise the header is
        /// left unchanged. The description is computed from the header's Drive and its current
        /// OptionVersionMajor before ReadOptionVersion updates the option version. The Header
        /// change is announced afterwards.
        /// </summary>
        private void RefreshSelectedExporterData()
        {
            if (this.SelectedExportType == null)
            {
                return;
            }

            IExporter selectedExporter = this.exporterFactory.GetExporter(this.SelectedExportType.ExportType);

            if (selectedExporter == null)
            {
                return;
            }

            this.Header.Description = selectedExporter.GetDescription(this.Header.Drive, this.Header.OptionVersionMajor);
            this.ReadOptionVersion(this.SelectedExportType.ExportType);
            this.FirePropertyChanged("Header");
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        /// <returns>The return value as object.</returns>
        private object Reload()
        {
            return null;
        }

        /// <summary>
        /// Sets the parameter data source.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        private void SetParameterDataSource(IDriveParameterSource dataSource)
        {
            // Runs on the dispatcher because it clears and refills collections that the view binds
            // to. RemovedParameters is emptied whenever the source changes, including a change to
            // null.
            this.dispatcherProxy.Invoke(() =>
            {
                this.RemovedParameters.Clear();

                this.DriveParameterSource = dataSource;

                this.InitGroups(this.DriveParameterSource);

                if (this.DriveParameterSource != null)
                {
                    string sw_ver = dataSource.DriveProperties?.SystemSoftwareVersion ?? string.Empty;
                    string pattern = @"v\d*.\d*.\d*.\d*";

                    if (Regex.IsMatch(sw_ver, pattern))
                    {
                        Match machedString = Regex.Match(sw_ver, pattern);
                        this.Header.FirmwareVersion = machedString.Value.Trim();
                    }
                    else
                    {
                        this.Header.FirmwareVersion = sw_ver;
                    }

                    // Drive is set before RefreshSelectedExporterData below, which uses it to
                    // compute the description.
                    this.Header.Drive = dataSource.DriveProperties?.Kind ?? string.Empty;

                    // Application becomes Position when the loading package version starts with
                    // APCL, or otherwise Motion when the system software version starts with UMFI;
                    // both checks ignore case. The UMFI check is reached only when a loading
                    // package version is present. In any other case, Application is not assigned
                    // here and keeps its earlier value.
                    if (!string.IsNullOrEmpty(dataSource.DriveProperties?.LoadingPackageVersion))
                    {
                        if (dataSource.DriveProperties.LoadingPackageVersion.StartsWith("APCL", StringComparison.OrdinalIgnoreCase))
                        {
                            this.Header.Application = "Position";
                        }
                        else if (!string.IsNullOrEmpty(dataSource.DriveProperties.SystemSoftwareVersion))
                        {
                            if (dataSource.DriveProperties.SystemSoftwareVersion.StartsWith("UMFI", StringComparison.OrdinalIgnoreCase))
                            {
                                this.Header.Application = "Motion";
                            }
                        }
                    }

                    // The exporter data is refreshed after the drive fields are filled, so the
                    // description and the option version follow the new drive for the type that is
                    // already selected.
                    this.RefreshSelectedExporterData();
                }
                else
                {
                    // With no source, the drive-specific header fields and the description are
                    // cleared. The Header notification below is raised in both branches.
                    this.Header.ClearDriveSpecific();
                    this.Header.Description = string.Empty;
                }

                this.FirePropertyChanged("Header");
            });
        }

        /// <summary>
        /// Setups the menu bar items for configuration management.
        /// </summary>
        private void SetupMenuBar()
        {
            string moduleName = this.ModuleName;
            string header = "/Localization/EDSModule/MenuItemCaption";
            this.menuBarLaunchCommand = new DelegateCommand<object>(
                obj =>
                {
                    this.ShowWindow();
                }) { IsActive = true };
            InputBinding binding = new InputBinding(this.menuBarLaunchCommand, new KeyGesture(Key.I, ModifierKeys.Control));

            MenubarCategory menubarCategory = MenubarCategory.Tools;
            object tag = null;

            this.menubar.Add(moduleName, header, this.menuBarLaunchCommand, binding, menubarCategory, tag, "F17E5591-63CB-49DC-8397-6F66D2038490");
        }

        /// <summary>
        /// Activates window.
        /// </summary>
        private void ShowWindow()
        {
            // The view is created before Initialize, so the drive refresh and the header defaults
            // reach a view already bound to this instance, and the window is activated last. The
            // close callback disposes this view model, which releases the drive service
            // subscription.
            this.usageAnalyticsCollector.PublishFormData(this.ModuleName, null);

            this.CreateView();

            Guid windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(this.ModuleName);
            string header = this.localizationProvider.GetTranslation("EDSModule/View/WindowTitle");
            this.Initialize();
            this.windowManager.Activate(
                windowId,
                header,
                this.ModuleName,
                () => string.Empty,
                () => this.View,
                closedWindowId =>
                {
                    this.Dispose();
                });
        }
    }
}
