/*
 * Compares the parameters of two drive sources, a master and a slave, and lets the user copy
 * values between them, export them or print them. Initialize fills Drives with the authenticated
 * active sources and subscribes to the manager's collection changes; Clean undoes that
 * subscription. LoadData loads both sources on background workers. The last completion to finish
 * calls UpdateGroups, which merges both sides into the keyed groups dictionary, and then
 * ChangeParameterStatusV2, which filters that dictionary into Parameters. LoadComplete then either
 * enables the save command or shows an equal-values message. The copy, export and print members
 * all work from the rows currently in Parameters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Compare.View;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Lib.Utils;
using Core.UserAuthentication;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;

namespace Compare.ViewModel
{
    public class CompareViewModel : INotifyPropertyChanged, IPrintable
    {
        private readonly IDispatcherProxy dispatcher;
        private readonly IFileParameterDataSource fileParameterDataSource;
        /// <summary>
        /// Holds one entry per parameter found on either side, keyed as "groupIndex.lowIndex".
        /// UpdateGroups rebuilds it, and both ChangeParameterStatus variants rebuild Parameters
        /// from it.
        /// </summary>
        private readonly Dictionary<string, CompareParameter> groups = new Dictionary<string, CompareParameter>();
        private readonly ICustomLogger logger;
        private readonly ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver;
        private readonly IParameterDataSourceManager parameterDataSourceManager;
        /// <summary>
        /// Backs CompareResultEnabled, which CanCompareResultSave returns to gate the save command.
        /// </summary>
        private bool _compareResultEnabled;
        /// <summary>
        /// Shared by the two worker completion handlers in LoadData. LoadData resets these flags
        /// before each load, so results from an earlier load cannot block a new one.
        /// </summary>
        private bool _loadCancelled;
        private bool _loadFailed;
        private bool _masterLoading;
        private bool _slaveLoading;
        /// <summary>
        /// Makes sure Initialize attaches the collection-changed handler only once; Clean resets
        /// it.
        /// </summary>
        private bool _isInitialized;
        private DelegateCommand<object> compareResultSave;
        private readonly ObservableCollection<IDriveParameterSource> drives = new ObservableCollection<IDriveParameterSource>();
        private ObservableCollection<CompareParameter> parameters;
        private IView view;
        /// <summary>
        /// Opaque light grey. GetVisuals freezes it when it can before building pages.
        /// </summary>
        private readonly Brush gridBackground = new SolidColorBrush(Color.FromArgb(255, 240, 240, 240));

        /// <summary>
        /// Parameters is created empty here, so the Clear and Add calls elsewhere always have a
        /// collection to work on. No events are attached until Initialize runs.
        /// </summary>
        public CompareViewModel(IParameterDataSourceManager dataSourceManager,
                               IFileParameterDataSource fileParameterDataSource, IDispatcherProxy dispatcherProxy, ILogOnOffPrivilegeResolver logOnOffPrivilegeResolver, ICustomLogger logger)
        {
            _isInitialized = false;
            Parameters = new ObservableCollection<CompareParameter>();
            parameterDataSourceManager = dataSourceManager;
            this.fileParameterDataSource = fileParameterDataSource;
            this.dispatcher = dispatcherProxy;
            this.logOnOffPrivilegeResolver = logOnOffPrivilegeResolver;
            this.logger = logger;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool CompareResultEnabled
        {
            get { return _compareResultEnabled; }
            // Changing the value calls RaiseCanExecuteChanged on CompareResultSave, so Initialize
            // must already have created the command.
            set
            {
                if (value == _compareResultEnabled)
                    return;
                _compareResultEnabled = value;
                CompareResultSave.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Each call to Initialize replaces this command.
        /// </summary>
        public DelegateCommand<object> CompareResultSave
        {
            get { return compareResultSave; }
            private set { compareResultSave = value; }
        }

        public ObservableCollection<IDriveParameterSource> Drives => drives;

        public ObservableCollection<CompareParameter> Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        public IView View
        {
            get { return view; }
            set { view = value; }
        }

        /// <summary>
        /// Rebuilds Parameters from groups, ordered by GroupIndex and then Index, and sets each
        /// row's IsVisible through successive filters. Later filters override earlier ones: showAll
        /// makes every row visible, compareAll then recomputes visibility without the IsSignal
        /// test, and showDifference finally hides every row whose values match.
        /// </summary>
        public void ChangeParameterStatus(bool showDifference, bool compareAll, bool showAll)
        {
            logger.Debug("Change parameter status");
            Parameters.Clear();
            foreach (var param in groups.OrderBy(p => p.Value.GroupIndex).ThenBy(p => p.Value.Index))
            {
                // When both sides exist, the Slave test below runs second and overwrites this
                // result, so only the slave's flags count. For example, a master that is a signal
                // with a slave that has no flags set gives a visible row.
                if (param.Value.Master != null)
                    param.Value.IsVisible = !param.Value.Master.IsSignal && !param.Value.Master.ContChanging && !param.Value.Master.NoCompare;
                if (param.Value.Slave != null)
                    param.Value.IsVisible = !param.Value.Slave.IsSignal && !param.Value.Slave.ContChanging && !param.Value.Slave.NoCompare;
                Parameters.Add(param.Value);
            }

            // This runs before compareAll, so when both flags are set, compareAll's result wins.
            if (showAll)
            {
                logger.Debug("Show all parameters");
                foreach (var param in Parameters)
                    param.IsVisible = true;
            }

            if (compareAll)
            {
                logger.Debug("Compare all parameters");
                foreach (var param in Parameters)
                {
                    if (param.Master != null)
                        param.IsVisible = !param.Master.ContChanging && !param.Master.NoCompare;
                    if (param.Slave != null)
                        param.IsVisible = !param.Slave.ContChanging && !param.Slave.NoCompare;
                }
            }

            if (showDifference)
            {
                logger.Debug("Show differences");
                foreach (var param in Parameters)
                {
                    // Matching rows are hidden whatever the earlier steps decided; differing rows
                    // keep their current visibility.
                    if (param.IsSameValue)
                        param.IsVisible = false;
                    else
                        param.IsVisible = param.IsVisible;
                }
            }

            // hide all groups that do not have any parameter visible
            var groupParameters = Parameters.Where(p => p.IsGroup);
            logger.Debug("Update group visibility");
            foreach (var group in groupParameters)
            {
                // A group row stays visible only if at least one non-group row with the same
                // GroupIndex is visible.
                if (Parameters.Where(p => p.GroupIndex == group.GroupIndex && p.IsGroup == false && p.IsVisible).Count() <= 0)
                    group.IsVisible = false;
                else
                    group.IsVisible = true;
            }
        }

        /// <summary>
        /// Builds Parameters the same way as ChangeParameterStatus, with two differences. The
        /// default filter here ignores ContChanging and there is no showAll step. Hidden rows are
        /// also removed from Parameters rather than only flagged, so afterwards Parameters holds
        /// only visible rows.
        /// </summary>
        public void ChangeParameterStatusV2(bool showDifference, bool compareAll)
        {
            logger.Debug("Change parameter status");
            Parameters.Clear();
            foreach (var param in groups.OrderBy(p => p.Value.GroupIndex).ThenBy(p => p.Value.Index))
            {
                // As in ChangeParameterStatus, when both sides exist the slave's flags overwrite
                // the master's result.
                if (param.Value.Master != null)
                    param.Value.IsVisible = !param.Value.Master.IsSignal && !param.Value.Master.NoCompare;
                if (param.Value.Slave != null)
                    param.Value.IsVisible = !param.Value.Slave.IsSignal && !param.Value.Slave.NoCompare;
                Parameters.Add(param.Value);
            }

            if (compareAll)
            {
                logger.Debug("Compare all parameters");
                foreach (var param in Parameters)
                {
                    if (param.Master != null)
                        param.IsVisible = !param.Master.ContChanging && !param.Master.NoCompare;
                    if (param.Slave != null)
                        param.IsVisible = !param.Slave.ContChanging && !param.Slave.NoCompare;
                }
            }

            if (showDifference)
            {
                logger.Debug("Show differences");
                foreach (var param in Parameters)
                {
                    if (param.IsSameValue)
                        param.IsVisible = false;
                    else
                        param.IsVisible = param.IsVisible;
                }
            }

            // remove all parameters that are not visible
            var hiddenParameters = Parameters.Where(p => !p.IsVisible).ToList();
            // The ToList snapshot is needed because removing items while enumerating a lazy Where
            // over Parameters would throw a collection-modified exception.
            for (var i = 0; i < hiddenParameters.Count; i++)
                Parameters.Remove(hiddenParameters[i]);
        }

        /// <summary>
        /// Detaches the handler and resets _isInitialized so the next Initialize subscribes again,
        /// then empties groups, Parameters and Drives.
        /// </summary>
        public void Clean()
        {
            parameterDataSourceManager.CollectionChanged -= OnActiveDataSourcesCollectionChanged;
            _isInitialized = false;

            if (groups != null)
                groups.Clear();

            if (Parameters != null)
                Parameters.Clear();

            if (Drives.Count > 0)
                Drives.Clear();
        }

        /// <summary>
        /// Copies slave values into the master. Non-group rows in the list are copied directly. A
        /// group row in the list copies every non-group row in Parameters that shares its
        /// GroupIndex. Because Parameters holds only the rows left after filtering, a group copy
        /// touches only the rows shown.
        /// </summary>
        public void CopyToSource(List<CompareParameter> list)
        {
            var onlyParameters =
                list.Where(q => q.IsGroup == false);

            logger.Debug("start Copy to source for group");

            foreach (var param in onlyParameters)
            {
                // The master is written only when both sides exist and the master is not locked,
                // read-only or a signal.
                if (param.Master != null && param.Slave != null && !param.Master.IsLocked && !param.Master.IsReadOnly && !param.Master.IsSignal)
                    param.Master.ValueAsObject = param.Slave.ValueAsObject;
            }

            var onlyGroup =
                list.Where(q => q.IsGroup);

            logger.Debug("start Copy to source for all");
            foreach (CompareParameter group in onlyGroup)
            {
                foreach (var param in Parameters.Where(p => p.IsGroup == false && p.GroupIndex == group.GroupIndex))
                {
                    if (param.Master != null && param.Slave != null && !param.Master.IsLocked && !param.Master.IsReadOnly && !param.Master.IsSignal)
                        param.Master.ValueAsObject = param.Slave.ValueAsObject;
                }
            }
        }

        /// <summary>
        /// Mirrors CopyToSource in the other direction, writing master values into the slave. The
        /// only condition is that both sides exist; the slave's lock, read-only and signal flags
        /// are not checked.
        /// </summary>
        public void CopyToTarget(List<CompareParameter> list)
        {
            var onlyParameters = list.Where(q => q.IsGroup == false);

            logger.Debug("start Copy to target for group");

            foreach (var param in onlyParameters)
            {
                if (param.Master != null && param.Slave != null)
                    param.Slave.ValueAsObject = param.Master.ValueAsObject;
            }

            var onlyGroup = list.Where(q => q.IsGroup);

            logger.Debug("start Copy to source for all");
            foreach (CompareParameter group in onlyGroup)
            {
                // A row listed on its own and also covered by a listed group is written twice with
                // the same value.
                foreach (var param in Parameters.Where(p => p.IsGroup == false && p.GroupIndex == group.GroupIndex))
                {
                    if (param.Master != null && param.Slave != null)
                        param.Slave.ValueAsObject = param.Master.ValueAsObject;
                }
            }
        }

        /// <summary>
        /// Builds header lines and passes them, with the visible rows, to CompareFileWriter. A
        /// missing source or missing DriveProperties leaves that drive's address and name empty.
        /// For example, an Address of " A1 " with Name "X" gives the line "Drive 1: A1,X".
        /// </summary>
        public void ExportToFile(string filename, IDriveParameterSource
            master, IDriveParameterSource slave)
        {
            logger.Debug("Export compare result");
            var exportLines = new List<string>();

            var drive_1 = "";
            var drive_1_model = "";
            var drive_2 = "";
            var drive_2_model = "";

            if (master != null && master.DriveProperties != null)
            {
                drive_1_model = master.DriveProperties.Name;
                if (master.DriveProperties.Address != null)
                    drive_1 = master.DriveProperties.Address.Trim();
            }

            if (slave != null && slave.DriveProperties != null)
            {
                drive_2_model = slave.DriveProperties.Name;
                if (slave.DriveProperties.Address != null)
                    drive_2 = slave.DriveProperties.Address.Trim();
            }

            // DateTime.Now already has local kind, so ToLocalTime leaves it unchanged. The text is
            // formatted with the current culture.
            exportLines.Add(DateTime.Now.ToLocalTime().ToString());
            exportLines.Add("Drive 1: " + drive_1 + "," + drive_1_model);
            exportLines.Add("Drive 2: " + drive_2 + "," + drive_2_model);
            exportLines.Add("Parameter compare");

            var column_number = "Number";
            var column_name = "Name";
            var column_unit = "Unit";
            var column_value = "Value";
            // The column header is mirrored: Number,Name,Value,Unit for the first drive, then
            // Unit,Value,Name,Number for the second.
            exportLines.Add(column_number + "," + column_name + "," + column_value + "," + column_unit + "," + column_unit + "," + column_value + "," + column_name + "," + column_number);
            logger.Debug("Export header created");

            var param = Parameters.Where(p => p.IsVisible).OrderBy(p => p.GroupIndex).ThenBy(p => p.Index);
            // With no visible rows, the method returns before CompareFileWriter is created, so the
            // writer is never called.
            if (param.Count() <= 0)
                return;

            var writer = new CompareFileWriter();
            logger.Debug("Write compare file");
            writer.WriteToFile(filename, exportLines, param);
        }

        /// <summary>
        /// Can be called more than once. The collection-changed handler is attached only once until
        /// Clean detaches it, while the drive list and the save command are rebuilt on every call.
        /// </summary>
        public void Initialize()
        {
            logger.Debug("Init CompareViewModel");
            // Drives is rebuilt on every call, even when the handler is already attached.
            ReloadDrives();

            if (!_isInitialized)
            {
                parameterDataSourceManager.CollectionChanged += OnActiveDataSourcesCollectionChanged;
                _isInitialized = true;
            }

            // The save runs later through the dispatcher and only when View is a CompareView. The
            // catch covers the scheduling call, not the deferred SaveCompareResult itself.
            CompareResultSave = new DelegateCommand<object>((o) =>
            {
                try
                {
                    if (View is CompareView v)
                    {
                        dispatcher.BeginInvoke(() => v.SaveCompareResult(), Array.Empty<object>());
                    }
                }
                catch (System.Exception e1)
                {
                    logger.Error("Cannot save compare result:" + e1.Message);
                }
            },
            CanCompareResultSave);
        }

        /// <summary>
        /// Loads both drives in parallel on two BackgroundWorkers. The compare is built only by
        /// whichever completion handler runs last. Each handler clears its own loading flag and
        /// returns while the other side is still loading or a load was cancelled or failed.
        /// </summary>
        public void LoadData(IDriveParameterSource master, IDriveParameterSource slave,
            bool showDifference, bool compareAll)
        {
            logger.Debug("Load compare data");
            // progress dialog
            var progress = FactoryInstanceContainer.Localization.GetTranslation("LoadCompareParams");
            // Shows the progress dialog with a cancel option. Its CancelProcedure is assigned
            // below, before the workers start.
            FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(progress, Visibility.Visible, true);
            _loadCancelled = false;
            _loadFailed = false;
            _masterLoading = true;
            _slaveLoading = true;

            var masterWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            masterWorker.DoWork += (o, p) =>
            {
                // LoadDataSource returns true when it stopped for cancellation. An exception it
                // throws reaches RunWorkerCompleted as p.Error.
                _loadCancelled = LoadDataSource(masterWorker, master);
            };
            masterWorker.RunWorkerCompleted += (o, p) =>
            {
                // The handler clears its own flag before the check, so whichever side finishes
                // last sees both flags false.
                _masterLoading = false;
                // Handles a failure from this side. If the other side already failed, it does
                // nothing, so only one message box appears.
                ReportLoadError(p.Error);
                // For example, if the master finishes first, _slaveLoading is still true and it
                // returns. When the slave finishes, both flags are false, and if nothing was
                // cancelled or failed the slave handler builds the compare.
                if (_masterLoading || _slaveLoading || _loadCancelled || _loadFailed)
                    return;
                logger.Debug("compare group");
                // UpdateGroups must run before ChangeParameterStatusV2 because the filter reads
                // the groups it rebuilds.
                UpdateGroups(master, slave);
                ChangeParameterStatusV2(showDifference, compareAll);
                FactoryInstanceContainer.ProgressDialog.Close();
                LoadComplete(compareAll);
                // Signals completion to subscribers through a PropertyChanged event named
                // TerminateLoading.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminateLoading"));
            };

            var slaveWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            slaveWorker.DoWork += (o, p) =>
            {
                _loadCancelled = LoadDataSource(slaveWorker, slave);
            };
            slaveWorker.RunWorkerCompleted += (o, p) =>
            {
                // Mirrors the master handler: it clears its own flag, reports any error, and
                // builds the compare only if it finishes last.
                _slaveLoading = false;
                ReportLoadError(p.Error);
                if (_masterLoading || _slaveLoading || _loadCancelled || _loadFailed)
                    return;
                logger.Debug("compare group");
                UpdateGroups(master, slave);
                ChangeParameterStatusV2(showDifference, compareAll);
                FactoryInstanceContainer.ProgressDialog.Close();
                LoadComplete(compareAll);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TerminateLoading"));
            };

            // callback action if "Cancel" is pressed
            FactoryInstanceContainer.ProgressDialog.CancelProcedure = () =>
            {
                logger.Debug("Cancel loading compare data");
                // LoadDataSource checks for cancellation only after each group, so a group already
                // loading finishes first. The completion handlers then see _loadCancelled and skip
                // building. The dialog is closed here because those handlers return early.
                masterWorker.CancelAsync();
                slaveWorker.CancelAsync();
                FactoryInstanceContainer.ProgressDialog.Close();
            };

            masterWorker.RunWorkerAsync();
            slaveWorker.RunWorkerAsync();
        }

        public void OpenFile()
        {
            logger.Debug("OpenFile");
            // Registers the file source. Initialize then rebuilds Drives from the manager's active
            // sources.
            fileParameterDataSource.GetDataSourceAndRegisterNavigation();
            logger.Debug("File data source registered");
            Initialize();
        }

        protected List<IDriveParameterSource> GetAvailableDataSources()
        {
            var source = parameterDataSourceManager.GetActiveDataSources();
            var driveParameterSourceList = new List<IDriveParameterSource>();
            foreach (var driveParameterSource in source)
            {
                // This is a direct cast, so any source that does not implement
                // IAuthenticatedDriveParameterSource throws InvalidCastException. Only sources
                // whose user is authenticated are kept.
                if (((IAuthenticatedDriveParameterSource)driveParameterSource).IsUserAuthenticated)
                    driveParameterSourceList.Add(driveParameterSource);
            }
            return driveParameterSourceList;
        }

        /// <summary>
        /// Chooses between enabling the save command and showing the equal message, both scheduled
        /// through the dispatcher. An empty Parameters shows the message. Without compareAll, any
        /// non-empty result enables saving. With compareAll, saving is enabled only if at least one
        /// row differs; if every row matches, the message is shown.
        /// </summary>
        private void LoadComplete(bool compareAll)
        {
            if (Parameters.Count > 0)
            {
                if (!compareAll || !ParameterSame(Parameters))
                {
                    dispatcher.BeginInvoke(EnableCompareResult, Array.Empty<object>());
                    return;
                }
            }
            dispatcher.BeginInvoke(ShowParametersEqualMessage, Array.Empty<object>());
        }

        private void ReportLoadError(Exception error)
        {
            // Does nothing on a null error or once a failure has been recorded, so two failing
            // workers produce one log entry and one message box.
            if (error == null || _loadFailed)
                return;
            _loadFailed = true;
            logger.Error("Cannot load compare data:" + error.Message);
            FactoryInstanceContainer.ProgressDialog.Close();
            MessageBox.Show(error.Message);
        }

        private void ReloadDrives()
        {
            // Clearing first keeps Drives from holding duplicates when this is called again after
            // a collection change.
            Drives.Clear();
            LINQExtensions.AddRange(Drives, GetAvailableDataSources());
        }

        /// <summary>
        /// Returns true for an empty list and stops at the first row that differs.
        /// </summary>
        private bool ParameterSame(ObservableCollection<CompareParameter> list)
        {
            var same = true;
            foreach (var param in list)
            {
                if (!param.IsSameValue)
                {
                    same = false;
                    break;
                }
            }
            return same;
        }

        private bool LoadDataSource(BackgroundWorker worker, IDriveParameterSource source)
        {
            logger.Debug("Load data source");
            try
            {
                // DenyAssign and DenyRelease bracket the loading. The finally block ensures the
                // release also runs after a cancellation return or an exception.
                logOnOffPrivilegeResolver.DenyAssign(this);
                foreach (var driveParameterGroup in source.GroupList)
                {
                    driveParameterGroup.LoadParameters(false);
                    // Cancellation is checked after each group, including the last, so a cancel
                    // request that arrives during the final group still returns true.
                    if (worker.CancellationPending)
                        return true;
                }
                return false;
            }
            finally
            {
                logOnOffPrivilegeResolver.DenyRelease(this);
            }
        }

        private void OnActiveDataSourcesCollectionChanged(object o, EventArgs p)
        {
            ReloadDrives();
        }

        /// <summary>
        /// Merges both sides into groups. The master pass adds entries, and a duplicate key within
        /// the master is skipped, so the first one wins. The slave pass attaches Slave to an
        /// existing key, which also replaces any earlier slave for that key, or else adds a
        /// slave-only entry. Both sources must be non-null.
        /// </summary>
        private void UpdateGroups(IDriveParameterSource master, IDriveParameterSource slave)
        {
            logger.Debug("Update compare groups");
            groups.Clear();

            foreach (var driveParameterGroup in master.GroupList)
            {
                foreach (var parameterViewModel in driveParameterGroup.ParameterList)
                {
                    // The key uses only the low 16 bits of the parameter index. For example, group
                    // 3 with index 0x1000A (65546) gives "3.10". Index below keeps the full value
                    // from whichever side created the entry, and sorting uses that value.
                    var key = driveParameterGroup.Index.ToString() + "." + (parameterViewModel.Index & 0xFFFF).ToString();
                    if (!this.groups.ContainsKey(key))
                        groups.Add(key, new CompareParameter()
                        {
                            Key = key,
                            Master = parameterViewModel,
                            IsGroup = false,
                            GroupIndex = driveParameterGroup.Index,
                            Index = parameterViewModel.Index,
                            GroupName = driveParameterGroup.Name
                        });
                }
            }

            foreach (var driveParameterGroup in slave.GroupList)
            {
                foreach (var parameterViewModel in driveParameterGroup.ParameterList)
                {
                    var key = driveParameterGroup.Index.ToString() + "." + (parameterViewModel.Index & 0xFFFF).ToString();
                    if (!this.groups.ContainsKey(key))
                        groups.Add(key, new CompareParameter
                        {
                            Key = key,
                            Slave = parameterViewModel,
                            IsGroup = false,
                            GroupIndex = driveParameterGroup.Index,
                            Index = parameterViewModel.Index,
                            GroupName = driveParameterGroup.Name
                        });
                    else
                        groups[key].Slave = parameterViewModel;
                }
            }
        }

        private bool CanCompareResultSave(object o)
        {
            return CompareResultEnabled;
        }

        private void ShowParametersEqualMessage()
        {
            double width = 300;
            double height = 300;
            // Without a translation the dialog keeps its default 300 by 300 size. Otherwise it is
            // sized from the text's drawn size, truncated to whole pixels.
            var message = InstanceContainer.Localization.GetTranslation("CompareParametersEqual");
            if (string.IsNullOrEmpty(message))
                message = string.Empty;
            else
                Core.Lib.Utils.ExtensionMethods.GetStringDrawingSize(message, out width, out height);

            var messageBox = new TorvimexMessageBox();
            messageBox.DialogTitle = InstanceContainer.Localization.GetTranslation("CompareResult");
            messageBox.DialogOkButtonText = InstanceContainer.Localization.GetTranslation("Ok");
            messageBox.MessageText = message;
            messageBox.ShowButtons = DialogEnums.ButtonShowType.Ok;
            messageBox.DialogWidth = (int)width;
            messageBox.DialogHeight = (int)height;
            messageBox.DialogCanResizeWithGrip = true;
            // ShowDialog blocks until the box is closed. Only then is saving disabled, since there
            // is no difference to save.
            messageBox.ShowDialog();
            CompareResultEnabled = false;
        }

        private void EnableCompareResult()
        {
            CompareResultEnabled = true;
        }

        #region printing

        /// <summary>
        /// Builds one page per pass until the queue of visible rows is empty. Each page reloads the
        /// XAML template from templateFile, lays it out at the printable size, and fills its
        /// parameterPlaceholder with a header row and as many 30-unit rows as fit. TotalPages is
        /// set once all pages exist.
        /// </summary>
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            if (gridBackground.CanFreeze)
                gridBackground.Freeze();

            var visuals = new List<Visual>();

            FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(InstanceContainer.Localization.GetTranslation("BuildingReport"), Visibility.Hidden, false);

            // filter all parameters and create a list of parameters to print
            var parameters = Parameters.Where(p => p.IsVisible);
            // Rows are dequeued across pages, so each visible row is printed once, in Parameters
            // order.
            var queue = new Queue<CompareParameter>(parameters);
            int pageNumber = 0;
            int rowHeigth = 30;
            while (queue.Count > 0)
            {
                var printData = new PrintablePageData();
                
                printData.CustomInfo = customData;

                // The title uses the names from the first visible row; a missing side gives an
                // empty name.
                string d1name = parameters.First().Master?.Name;
                string d2name = parameters.First().Slave?.Name;

                // fill in print data
                printData.DriveName = $"{d1name} - {d2name} Compare result";
                printData.DriveType = "N/A";
                printData.DriveModel = "N/A";
                printData.DriveSerial = "N/A";
                printData.ReportName = "Parameter compare";
                pageNumber++;
                printData.PageNumber = pageNumber;
                printData.IsFirstPage = printData.PageNumber == 1;
                // The version comes from the entry assembly, the one that started the process.
                printData.DriveUserVersion = "UI Version " + Assembly.GetEntryAssembly().GetName().Version.ToString();
                printData.PrintDate = DateTime.Now;

                using (var stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
                {
                    // The template's root must be a Control; any other root type makes this cast
                    // throw.
                    var control = (Control)XamlReader.Load(stream);

                    control.BeginInit();
                    control.Width = printableArea.Width;
                    control.Height = printableArea.Height;
                    control.DataContext = printData;
                    control.EndInit();

                    // Measure, Arrange and UpdateLayout must run before FindName so that the
                    // placeholder's ActualWidth and ActualHeight are set.
                    control.Measure(printableArea);
                    control.Arrange(new Rect(0, 0, printableArea.Width, printableArea.Height));
                    // redraw the control 
                    control.UpdateLayout();

                    var placeholder = control.FindName("parameterPlaceholder") as ContentControl;
                    // If the template has no ContentControl named parameterPlaceholder, page
                    // building stops and the pages built so far are returned.
                    if (placeholder == null)
                        break;

                    var stack = new StackPanel() { Orientation = Orientation.Vertical, Width = placeholder.ActualWidth, Height = placeholder.ActualHeight };
                    // Marks the stack as a shared-size scope, so columns in the row grids that
                    // declare a SharedSizeGroup line up across rows.
                    Grid.SetIsSharedSizeScope(stack, true);

                    var columnHeader = new CompareRowPrintGrid();

                    columnHeader.BeginInit();
                    columnHeader.EndInit();
                    stack.Children.Add(columnHeader);
                    columnHeader.Height = rowHeigth;
                    columnHeader.Measure(new Size(placeholder.ActualWidth, rowHeigth));
                    // The header is arranged before the row count is computed, so its ActualHeight
                    // is known.
                    columnHeader.Arrange(new Rect(0, 0, placeholder.ActualWidth, rowHeigth));
                    columnHeader.FontWeight = FontWeights.Bold;
                    // For example, a placeholder 630 high with a 30-high header leaves room for
                    // (630 - 30) / 30 = 20 rows.
                    int rowCount = (int)((placeholder.ActualHeight - columnHeader.ActualHeight) / rowHeigth);
                    for (var i = 0; i < rowCount; i++)
                    {
                        if(queue.Count == 0) break;
                        var param = queue.Dequeue();
                        if(param == null) break;
                        var row = new CompareRowPrintGrid() { Height = rowHeigth };
                        row.Measure(new Size(placeholder.ActualWidth, rowHeigth));
                        row.Arrange(new Rect(0, 0, placeholder.ActualWidth, rowHeigth));
                        // Prints the compare key, for example "3.10", in the first column.
                        row.idx.Content = param.Key;
                        // Every printed row reads both Master and Slave; a missing side prints
                        // empty cells.
                        row.name.Content = param.Master?.Name;
                        row.name2.Content = param.Slave?.Name;
                        // Group rows show a right-aligned key on a grey background and clear both
                        // value and unit cells and the second name.
                        if (param.IsGroup)
                        {
                            row.idx.HorizontalContentAlignment = HorizontalAlignment.Right;
                            row.Background = new SolidColorBrush(Color.FromArgb(255, 240, 240, 240));
                            row.value.Content = "";
                            row.unit.Content = "";
                            row.value2.Content = "";
                            row.unit2.Content = "";
                            row.name2.Content = "";
                        }
                        else
                        {
                            row.value.Content = param.Master?.Value;
                            row.unit.Content = param.Master?.Unit;
                            row.value2.Content = param.Slave?.Value;
                            row.unit2.Content = param.Slave?.Unit;

                        }
                        stack.Children.Add(row);
                    }

                    placeholder.Content = stack;
                    visuals.Add(control);
                }
            }

            // set page number
            foreach (var visual in visuals)
            {
                var control = visual as Control;
                if (control != null)
                {
                    var printData = control.DataContext as PrintablePageData;
                    if (printData != null)
                        printData.TotalPages = pageNumber;
                }
            }

            // Closes the progress dialog opened at the start of GetVisuals.
            FactoryInstanceContainer.ProgressDialog.Close();
            
            return visuals;
        }

        #endregion
    }
}
