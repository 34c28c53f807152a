/*
 * Keeps a flat list of parameter-browser rows for a drive parameter source. Each group row is
 * followed by the parameter rows that have been loaded for it. Group parameters are loaded on
 * background workers or pumped synchronously, then inserted after their group row, and each row's
 * IsVisible and IsExpanded flags are set from the current filter. The filter state is kept in
 * shared fields (search active, not-at-default filter, search text, loading stopped early).
 * ParameterBrowserViewFilterStatusChanged writes these fields, and ApplyFiltering and
 * UpdateGroupVisibility read them, so the fields must be set before either method runs. The source
 * can also be saved as xml, csv or zip on a cancellable worker, writing into a temporary copy when
 * the target already exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Core.Common;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Modules.ParameterBrowser.Views;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Win32;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// abstract base class for all ParameterBrowserViewModel versions
    /// </summary>
    public abstract class ParameterBrowserViewModel_V2 : ViewModelBase<ParameterBrowserView_V2>,IParameterBrowserDataSource
    {
        public Guid WindowId { get; set; }
        /// <summary>
        /// Flat row list that the view displays. SetUpGroups fills it with one row per group, and
        /// UpdateParameterList inserts each group's parameter rows directly after that group's row.
        /// </summary>
        public ObservableCollection<BrowserParameterItem> Parameters { get; set; }
        /// <summary>
        /// Only consulted for .zip targets: true selects WriteOfflineParametersToZip, false selects
        /// WriteDriveParametersZip.
        /// </summary>
        public bool SaveOfflineZipFile { get; set; }
        /// <summary>
        /// Wrapper around the source assigned through DriveParameterSource; all reads in this class
        /// go through it.
        /// </summary>
        private FilterableParameterSource dataSource;
        /// <summary>
        /// Datasource for ParameterBrowser
        /// </summary>
        public IDriveParameterSource DriveParameterSource
        {
            // Returns the FilterableParameterSource wrapper, not the object that was originally
            // assigned.
            get { return dataSource; }
            set
            {
                // Passing null disposes the current source and clears it.
                if (value == null)
                {
                    // clean-up memory
                    if (dataSource != null)
                    {
                        dataSource.Dispose();
                        dataSource = null;
                        FirePropertyChanged("DataSource");
                    }
                    return;
                }                
                // A non-null value is wrapped in a new FilterableParameterSource. If construction
                // throws, the exception is swallowed, no notification is raised, and the previous
                // wrapper stays in place.
                try
                {
                    dataSource = new FilterableParameterSource(value);
                    FirePropertyChanged("DataSource");
                }
                catch (Exception)
                {                    
                }                
            }
        }
        private IEventAggregator eventAggregator;
        protected IMenuBar menuBar;
        /// <summary>
        /// True while a search-word filter is active (from ParameterFilterEventArgs.IsFiltering).
        /// </summary>
        private bool filteringStatus;
        /// <summary>
        /// Search word of the active filter, matched case-insensitively as a substring of parameter
        /// names.
        /// </summary>
        private string filteringText;
        /// <summary>
        /// True while the "not at default value" filter is active (from IsFilteringAtDefault).
        /// FilterOwnFiltering reads its previous value before it is overwritten.
        /// </summary>
        private bool expandingStatus;
        /// <summary>
        /// Set when LoadAllParameters returned early. ApplyFiltering then shows every group row,
        /// because some groups were never loaded.
        /// </summary>
        private bool parameterLoadingStopped;
        private IServer server;
        /// <summary>
        /// Looked up from the View's resources on every access, so any translation needs the View
        /// and its "Localization" resource to exist.
        /// </summary>
        private LocalizationProvider localization
        {
            get { return (LocalizationProvider)View.FindResource("Localization"); }
        }
        /// <summary>
        /// Used for the RefreshView calls after group expansion and visibility changes; the other
        /// methods use the View property instead.
        /// </summary>
        protected Core.Modules.ParameterBrowser.Views.ParameterBrowserView_V2 view;
        /// <summary>
        /// Cleanup of viewModel's DataSource
        /// </summary>
        public void CleanUp()
        {
            // Disposes the wrapper but keeps the reference. Assigning null to DriveParameterSource
            // both disposes and clears it.
            dataSource.Dispose();
        }

        /// <summary>
        /// Discards the temporary file or copies it over the original file
        /// </summary>
        private void ReplaceOriginalFile(string originalFileName, string tempFileName, bool discard)
        {
            // Discard path, used on cancel or failure: the temporary copy is removed, and a failed
            // delete is ignored.
            if (discard)
            {
                if (File.Exists(tempFileName))
                {
                    try
                    {
                        File.Delete(tempFileName);
                    }
                    catch
                    {
                    }
                }
                return;
            }

            // The writer may have failed before creating the temporary file; then there is nothing
            // to copy or delete.
            if (!File.Exists(tempFileName))
            {
                return;
            }
            try
            {
                // The copy overwrites the original (for example "a.xml_tmp" over "a.xml"), but
                // only if the original still exists. The temporary file is deleted in both cases,
                // and IO errors are swallowed.
                if (File.Exists(originalFileName))
                {
                    File.Copy(tempFileName, originalFileName, true);
                }
                File.Delete(tempFileName);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The argument is ignored. The target file comes either from the startup arguments or from
        /// a save dialog, and its extension selects the writer.
        /// </summary>
        public void SaveParameterSource(object notUsed)
        {
            bool? result = false;
            string fileName = string.Empty;
            string translation = string.Empty;

            // With active startup arguments no dialog is shown and the target path is derived
            // automatically.
            if (FactoryInstanceContainer.ABStartUpArgs.IsActive)
            {
                // A missing save folder shows a warning and aborts before anything is written.
                if (!Directory.Exists(FactoryInstanceContainer.ABStartUpArgs.ParameterFileSaveLocation))
                {
                    MessageBox.Show(localization.GetTranslation(this.GetType().Namespace + @"_msgbox_warning"), localization.GetTranslation(this.GetType().Namespace + @"_msgbox_warning_title"), MessageBoxButton.OK);
                    return;
                }

                result = true;
                // An offline drive is saved back over the file it was loaded from. Otherwise the
                // name is the folder plus "\Name_Address.xml"; for example Name "D1" and Address
                // "5" give "<folder>\D1_5.xml".
                if (dataSource.DriveProperties.SourceType == DataSourceType.OfflineDrive)
                {
                    fileName = dataSource.DriveProperties.OrginalFileName;
                }
                else
                {
                    fileName = FactoryInstanceContainer.ABStartUpArgs.ParameterFileSaveLocation;
                    fileName += string.Format(@"\{0}_{1}", dataSource.OriginalDataSource.DriveProperties.Name, dataSource.OriginalDataSource.DriveProperties.Address);
                    fileName += @".xml";
                }
            }
            else
            {
                translation = localization.GetTranslation(this.GetType().Namespace + @"_save_settings_desc");
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                // Suggests the same Name_Address.xml pattern. The extension of the name finally
                // chosen still decides which writer runs below.
                saveFileDialog.FileName = string.Format(@"{0}_{1}.xml", dataSource.OriginalDataSource.DriveProperties.Name, dataSource.OriginalDataSource.DriveProperties.Address);
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.Filter = translation + @" (.xml)|*.xml";
                saveFileDialog.DefaultExt = ".xml";
                result = saveFileDialog.ShowDialog();
                fileName = saveFileDialog.FileName;
            }

            // A null dialog result aborts here. A false result (the user cancelled) passes this
            // check but skips the save block below.
            if (!result.HasValue)
            {
                return;
            }

            bool replaceExisting = false;
            string orgFileName = string.Empty;
            string tmpFileName = string.Empty;
            string fileExtensionTemp = string.Empty;

            if (result == true)
            {
                // An existing file is not written directly; the writer gets a "_tmp" copy beside
                // it. The original is only replaced when the worker completes without error or
                // cancel; otherwise the copy is deleted.
                if (File.Exists(fileName))
                {
                    replaceExisting = true;
                    fileExtensionTemp = @"_tmp";
                }
                orgFileName = fileName;
                tmpFileName = orgFileName;
                if (replaceExisting)
                {
                    tmpFileName += fileExtensionTemp;
                }
                // The FileInfo is built from the temporary name, so its Extension includes the
                // suffix: an existing "a.xml" gives "a.xml_tmp" with Extension ".xml_tmp", which
                // the checks match as ".xml" + "_tmp".
                FileInfo file = new FileInfo(tmpFileName);

                ProgressDialog progressDialog = new ProgressDialog {CancelButtonVisibility = Visibility.Visible, ProgressBarVisibility = Visibility.Visible};
                progressDialog.CreateCustomWindow();
                progressDialog.Description = localization.GetTranslation(@"Core.Modules.ParameterBrowser.ViewModel_settings_copy_parameter_desc");

                // The comparison is lower-cased, so ".XML" matches too. The three format checks
                // are separate ifs, but their extensions differ, so at most one runs.
                if (file.Extension.ToLower() == @".xml" + fileExtensionTemp)
                {
                    this.View.Cursor = Cursors.Wait;
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.WorkerSupportsCancellation = true;
                    // Runs on a worker thread. The worker object is passed to the writer together
                    // with the temporary path.
                    worker.DoWork += (s, e) =>
                    {
                        ParameterWriter.WriteDriveParameters(dataSource.OriginalDataSource, tmpFileName, worker);
                    };
                    // BackgroundWorker raises completion on the thread that started it, here the
                    // UI thread, so the cursor and dialog can be touched. The temporary file is
                    // discarded on cancel, error or pending cancellation, and promoted over the
                    // original otherwise.
                    worker.RunWorkerCompleted += (s, e) =>
                    {
                        translation = localization.GetTranslation(this.GetType().Namespace + @"_settings_saved_successfully_output_desc");
                        this.View.Cursor = null;
                        progressDialog.CloseCustomWindow();
                        if (replaceExisting)
                        {
                            ReplaceOriginalFile(orgFileName, tmpFileName, e.Cancelled || e.Error != null || worker.CancellationPending);
                        }
                    };
                    // Cancelling deletes the temporary copy right away. Completion later sees
                    // CancellationPending and discards again, so the original file is left
                    // unchanged either way.
                    progressDialog.CancelProcedure = () =>
                    {
                        // Do something when the progressdialog is canceled
                        worker.CancelAsync();
                        progressDialog.CloseCustomWindow();
                        if (replaceExisting)
                        {
                            ReplaceOriginalFile(orgFileName, tmpFileName, true);
                        }
                    };
                    worker.RunWorkerAsync();
                }

                // Same sequence as the xml branch, but with the CSV writer.
                if (file.Extension.ToLower() == @".csv" + fileExtensionTemp)
                {
                    this.View.Cursor = Cursors.Wait;
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.WorkerSupportsCancellation = true;
                    worker.DoWork += (s, e) =>
                    {
                        ParameterWriter.WriteDriveParametersToCsv(dataSource.OriginalDataSource, tmpFileName, worker);
                    };
                    worker.RunWorkerCompleted += (s, e) =>
                    {
                        translation = localization.GetTranslation(this.GetType().Namespace + @"_settings_saved_successfully_csv_desc");
                        this.View.Cursor = null;
                        progressDialog.CloseCustomWindow();
                        if (replaceExisting)
                        {
                            ReplaceOriginalFile(orgFileName, tmpFileName, e.Cancelled || e.Error != null || worker.CancellationPending);
                        }
                    };
                    progressDialog.CancelProcedure = () =>
                    {
                        // Do something when the progressdialog is canceled
                        worker.CancelAsync();
                        progressDialog.CloseCustomWindow();
                        if (replaceExisting)
                        {
                            ReplaceOriginalFile(orgFileName, tmpFileName, true);
                        }
                    };
                    worker.RunWorkerAsync();
                }

                // Zip writers also receive the server. Cancelling additionally calls
                // ParameterWriter.CancelBackup before the dialog is closed.
                if (file.Extension.ToLower() == @".zip" + fileExtensionTemp)
                {
                    this.View.Cursor = Cursors.Wait;
                    BackgroundWorker worker = new BackgroundWorker();
                    worker.WorkerSupportsCancellation = true;
                    if (SaveOfflineZipFile)
                    {
                        worker.DoWork += (s, e) =>
                        {
                            ParameterWriter.WriteOfflineParametersToZip(server, dataSource.OriginalDataSource, tmpFileName, worker);
                        };
                    }
                    else
                    {
                        worker.DoWork += (s, e) =>
                        {
                            ParameterWriter.WriteDriveParametersZip(server, dataSource.OriginalDataSource, tmpFileName, worker);
                        };
                    }
                    worker.RunWorkerCompleted += (s, e) =>
                    {
                        translation = localization.GetTranslation(this.GetType().Namespace + @"_settings_saved_successfully_zip_desc");
                        this.View.Cursor = null;
                        progressDialog.CloseCustomWindow();
                        if (replaceExisting)
                        {
                            ReplaceOriginalFile(orgFileName, tmpFileName, e.Cancelled || e.Error != null || worker.CancellationPending);
                        }
                    };
                    progressDialog.CancelProcedure = () =>
                    {
                        // Do something when the progressdialog is canceled
                        worker.CancelAsync();
                        ParameterWriter.CancelBackup();
                        progressDialog.CloseCustomWindow();
                        if (replaceExisting)
                        {
                            ReplaceOriginalFile(orgFileName, tmpFileName, true);
                        }
                    };
                    worker.RunWorkerAsync();
                }
            }
        }

        protected void RegisterSaveCommand(System.Guid windowId)
        {
        }

        /// <summary>
        /// Loads all group parameters, returns true if loading was stopped early
        /// </summary>
        protected bool LoadAllParameters(BackgroundWorker worker)
        {
            // Runs on a worker thread and loads the groups in list order. It returns true when the
            // browser view is no longer active or a cancel is requested; the caller stores this in
            // parameterLoadingStopped.
            foreach (IDriveParameterGroup g in DriveParameterSource.GroupList)
            {
                if (!View.IsActive)
                {   //stopping parameterload without browser in foreground
                    return true;
                }
                //------------------------
                g.LoadParameters(false);
                // Cancellation is only checked after a group finishes, so the group being loaded
                // is always completed first.
                if (worker.CancellationPending) return true;
            }
            return false;
        }

        /// <summary>
        /// Check if all groups parameters all loaded
        /// </summary>
        protected bool ParametersAreAlreadyLoaded()
        {
            // Returns false if any group has an empty ParameterList, so a group that really has no
            // parameters keeps this false. An empty group list gives true.
            bool retValue = true;
            foreach (IDriveParameterGroup g in DriveParameterSource.GroupList)
            {
                if (g.ParameterList.Count == 0)
                {
                    retValue = false;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Loads every group on the calling thread and pumps the dispatcher between groups so the
        /// UI can repaint. The result is always true.
        /// </summary>
        protected bool LoadAllParametersSync()
        {
            foreach (IDriveParameterGroup g in DriveParameterSource.GroupList)
            {
                g.LoadParametersSynch();
                DoEvents();
            }
            return true;
        }


        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        private void DoEvents()
        {
            try
            {
                // Pushes a nested dispatcher frame and queues ExitFrames at Background priority.
                // Work with higher priority, such as input and rendering, is processed before the
                // frame ends. Exceptions from pumping are swallowed.
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
                Dispatcher.PushFrame(frame);
            }
            catch
            { }            
        }

        /// <summary>
        /// Ending the pushed frame lets Dispatcher.PushFrame in DoEvents return.
        /// </summary>
        private Object ExitFrames(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }

        /// <summary>
        /// Add the parameters of a group to the parameterlist
        /// </summary>
        protected void UpdateParameterList(BrowserParameterItem browserParameterItem)
        {
            // Insertion point is the row after the group row. Parameters are passed in descending
            // Index order because each one is inserted at that same position and pushes the
            // earlier ones down. For indexes 1,2,3, inserting 3, then 2, then 1 leaves 1,2,3 in
            // ascending order under the group.
            var group = (IDriveParameterGroup)browserParameterItem.Group;
            var pos = GetGroupPos(group);
            pos++;
            InsertParameters(pos, group.ParameterList.OrderByDescending(c => c.Index));
        }

        /// <summary>
        /// Update parameter browser listview where default values are found
        /// </summary>
        protected void ParameterBrowserViewFilterStatusChanged(object sender, ParameterFilterEventArgs e)
        {
            // Must run before expandingStatus is overwritten below, because FilterOwnFiltering
            // compares against the previous not-at-default state.
            bool refreshOnly = FilterOwnFiltering(e);

            filteringStatus = e.IsFiltering;
            expandingStatus = e.IsFilteringAtDefault;
            // A new filter starts a fresh load, so any earlier early stop no longer applies.
            parameterLoadingStopped = false;
            filteringText = (string)e.SearchWord;

            if(refreshOnly)
            {
                ExpandAllGroups();
                return;
            }

            // Only a group with no loaded parameters triggers the background load with progress;
            // otherwise the rows already loaded are expanded and filtered directly.
            if(ParametersAreAlreadyLoaded() == false)
            {
                LoadAllParametersWithProgress(e.CommandOriginator);
            }
            else
            {
                ExpandAllGroups();
            }
        }

        /// <summary>
        /// Read parameter group structure of drive and update UI
        /// </summary>
        protected void SetUpGroups()
        {
            // Rebuilds the whole list on the UI thread, since Parameters is bound to the view.
            // Each group gets one visible, collapsed row labelled like "3.".
            ThreadUtil.ExecuteInUiThread(() => 
                {
                    Parameters.Clear();
                    foreach (IDriveParameterGroup group in dataSource.GroupList)
                    {
                        BrowserParameterItem groupParameterItem = new BrowserParameterItem();
                        groupParameterItem.IsGroup = true;
                        groupParameterItem.IsVisible = true;
                        groupParameterItem.IsExpanded = false;
                        groupParameterItem.Group = group;
                        groupParameterItem.IsConnected = true;
                        groupParameterItem.IndexText = group.Index.ToString() + @".";

                        // The group row's view model takes the group index as both Index and
                        // Group. Filtering can then match a group row and its parameter rows
                        // through ParameterViewModel.Group.
                        GroupDriveParameter name = new GroupDriveParameter();
                        name.Name = group.Name;
                        name.Index = group.Index;
                        name.Group = group.Index;

                        groupParameterItem.ParameterViewModel = new GroupParameterViewModel(dataSource, name);

                        Parameters.Add(groupParameterItem);
                    }

                    // Initialize and refresh run only after all group rows exist.
                    View.Initialize();
                    View.RefreshView();
                });
        }

        private void ServerStatusChanged(object sender, ConnectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// activate filtering and expanding of all groups
        /// </summary>
        protected void ExpandingCollapsingParameters(object sender, ParameterFilterEventArgs e)
        {
            // A fresh args object carries only the filtering flag. IsFilteringAtDefault is not set
            // here, and the empty search word matches every name, because Contains("") is true.
            ParameterFilterEventArgs filter = new ParameterFilterEventArgs();
            filter.IsFiltering = e.IsFiltering;
            filter.SearchWord = string.Empty;

            // Alle Gruppen filtern
            ParameterBrowserViewFilterStatusChanged(this, filter);
        }

        /// <summary>
        /// handle multiselect copy command from view
        /// </summary>
        protected void ViewCopyParameter(object sender, ParameterEventArgs e)
        {
            // Places two formats on the clipboard: the typed list under its full type name, for
            // pasting inside the application, and a text form for other programs.
            DataObject dataObject = new DataObject();
            dataObject.SetData(typeof(List<ParameterBaseDTO>).FullName, e.Parameters);
            dataObject.SetText(e.Parameters.ConvertToText());

            Clipboard.SetDataObject(dataObject);
        }

        /// <summary>
        /// Send Monitor command
        /// </summary>
        protected void ViewSendToMonitor(object sender, ParameterEventArgs e)
        {
            // Hands the selected parameters to the monitor window through the event aggregator.
            eventAggregator.GetEvent<WindowMonitorParameterAdd>().Publish(e.Parameters);
        }

        /// <summary>
        /// Handle context menu command to enter a parameter value
        /// </summary>
        protected void ViewParameterEntered(object sender, ParameterEventArgs e)
        {
            // Applies pasted values only from parameters that came from another source. Entries
            // whose SourceName equals this drive's address (case-insensitive, so "a1" equals "A1")
            // are skipped, as are entries that are not ParameterDTO, parameters not found, and
            // locked parameters.
            List<ParameterBaseDTO> parameters = e.Parameters;
            IDriveParameterSource source = DriveParameterSource;
            if(source.DriveProperties == null)
            {
                return;
            }
            foreach(ParameterBaseDTO param in parameters)
            {
                ParameterDTO paraDTO = param as ParameterDTO;
                if(paraDTO != null)
                {
                    if(source.DriveProperties.Address.ToUpperInvariant() != paraDTO.SourceName.ToUpperInvariant())
                    {
                        ParameterViewModel parameter = source.GetParameterViewModel(paraDTO.Group, paraDTO.Index);
                        if(parameter != null)
                        {
                            if(!parameter.IsLocked)
                            {
                                parameter.ValueAsObject = paraDTO.ValueAsObject;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// handle groups visibility change
        /// </summary>
        protected void ParameterBrowserViewGroupVisibilityChanging(object sender, GroupVisibilityEventArgs e)
        {
            // Loads the group's parameters in the background. On the UI thread it then inserts the
            // rows, applies the visibility and refreshes. This worker has no cancellation and no
            // progress dialog.
            BrowserParameterItem browserParameterItem = (BrowserParameterItem)e.ParameterItem;
            IDriveParameterGroup group = (IDriveParameterGroup)browserParameterItem.Group;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (s, args) =>
                {
                    group.LoadParameters(false);
                };
            worker.RunWorkerCompleted += (s, args) =>
            {
                UpdateParameterList(browserParameterItem);
                UpdateGroupVisibility(browserParameterItem, e.IsVisible, e.IsFilteringAtDefault);
                view.RefreshView();
            };

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// check if refreshing the current list is sufficient for the new filter
        /// </summary>
        private bool FilterOwnFiltering(ParameterFilterEventArgs e)
        {
            // True means the rows already loaded are enough, so the caller only re-expands and
            // filters. This holds when filtering is switched off, or when the previous state had
            // the not-at-default filter and the new one does not. Example: previous
            // expandingStatus true and a new search without IsFilteringAtDefault gives true.
            if(!e.IsFiltering)
            {
                return true;
            }
            if(expandingStatus && !e.IsFilteringAtDefault)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Load all parameters in background with a progress dialog
        /// </summary>
        private void LoadAllParametersWithProgress(ParameterFilterEventArgs.FilteringCommandOriginator originator)
        {
            // The dialog is shown before the worker starts and is closed by the completion
            // handler.
            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.CancelButtonVisibility = Visibility.Visible;
            progressDialog.ProgressBarVisibility = Visibility.Visible;
            progressDialog.CreateCustomWindow();

            //Open progress dialog
            progressDialog.Description = localization.GetTranslation(@"Core.Modules.ParameterBrowser.ViewModel_expanding_parameter_desc");

            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += (s, f) =>
            {
                // Records whether loading ended early, so ApplyFiltering can switch to showing
                // every group row.
                parameterLoadingStopped = LoadAllParameters(worker);
            };
            worker.RunWorkerCompleted += (s, f) =>
            {
                // Expands and filters whatever was loaded, including a partial load after cancel
                // or deactivation.
                ExpandAllGroups();
                progressDialog.CloseCustomWindow();
            };
            progressDialog.CancelProcedure = () =>
            {
                // On cancel the groups loaded so far are expanded at once only if the worker has
                // already finished. Otherwise the completion handler expands them and closes the dialog.
                worker.CancelAsync();
                if (!worker.IsBusy)
                {
                    ExpandAllGroups();
                }
            };

            worker.RunWorkerAsync();
        }

        /// <summary>
        /// expanding all groups
        /// </summary>
        private void ExpandAllGroups()
        {
            // Takes a snapshot of the group rows, because UpdateParameterList inserts into
            // Parameters and would otherwise change the collection during enumeration.
            List<BrowserParameterItem> groups = Parameters.Where(p => p.IsGroup).ToList();
            foreach (BrowserParameterItem groupItem in groups)
            {
                UpdateParameterList(groupItem);
            }
            ApplyFiltering();
            view.RefreshView();
        }

        /// <summary>
        /// Insert the parameters of a group which are not yet in the list
        /// </summary>
        private void InsertParameters(int position, IEnumerable<ParameterViewModel> groupParameters)
        {
            foreach (ParameterViewModel parameter in groupParameters)
            {
                // Rows are identified by Group and Index, so expanding a group again adds nothing
                // twice. New rows start hidden until filtering or a visibility change shows them.
                BrowserParameterItem existing = Parameters.FirstOrDefault(p => !p.IsGroup && p.ParameterViewModel.Group == parameter.Group && p.ParameterViewModel.Index == parameter.Index);
                if (existing == null)
                {
                    BrowserParameterItem item = new BrowserParameterItem();
                    item.IsVisible = false;
                    item.IsGroup = false;
                    item.ParameterViewModel = parameter;
                    item.IndexText = parameter.Index.ToString();
                    Parameters.Insert(position, item);
                }
            }
        }

        /// <summary>
        /// Position of the group entry in the parameterlist
        /// </summary>
        private int GetGroupPos(IDriveParameterGroup group)
        {
            // Returns the index of the last row whose Group matches, or 0 if none does. Parameter
            // rows built in InsertParameters get no Group assigned there, so in practice the match
            // is the group row.
            int pos = 0;
            int index = 0;
            foreach (BrowserParameterItem item in Parameters)
            {
                if (item.Group != null && ((IDriveParameterGroup)item.Group).Index == group.Index)
                {
                    pos = index;
                }
                index++;
            }
            return pos;
        }

        /// <summary>
        /// Set visibility and expanding of all entries according to the current filter
        /// </summary>
        private void ApplyFiltering()
        {
            // No filter active: the list collapses back to visible, unexpanded group rows and
            // hidden parameter rows.
            if (!filteringStatus && !expandingStatus)
            {
                foreach (BrowserParameterItem item in Parameters)
                {
                    if (item.IsGroup)
                    {
                        item.IsVisible = true;
                        item.IsExpanded = false;
                    }
                    else
                    {
                        item.IsVisible = false;
                    }
                }
                return;
            }

            // With any filter active, every row is first hidden and then only the matches are
            // shown again.
            foreach (BrowserParameterItem item in Parameters)
            {
                item.IsVisible = false;
            }

            IEnumerable<BrowserParameterItem> matchingItems;
            // Three modes: search only; search together with not-at-default; and not-at-default
            // only. The search is a case-insensitive substring test, so "speed" matches "MOTOR
            // SPEED".
            if (filteringStatus && !expandingStatus)
            {
                matchingItems = Parameters.Where(p => p.ParameterViewModel.Name.ToUpper().Contains(filteringText.ToUpper()) && !p.IsGroup);
            }
            else if (filteringStatus)
            {
                matchingItems = Parameters.Where(p => p.ParameterViewModel.Name.ToUpper().Contains(filteringText.ToUpper()) && !p.IsGroup && !p.ParameterViewModel.IsAtDefault);
            }
            else
            {
                matchingItems = Parameters.Where(p => !p.ParameterViewModel.IsAtDefault);
            }

            foreach (BrowserParameterItem item in matchingItems)
            {
                item.IsVisible = true;
            }

            // After an early stop, every group row is shown. A group is expanded only when it has
            // visible parameters, so groups that were never loaded still appear.
            if (parameterLoadingStopped)
            {
                List<BrowserParameterItem> groups = Parameters.Where(p => p.IsGroup).ToList();
                foreach (BrowserParameterItem groupItem in groups)
                {
                    groupItem.IsVisible = true;
                    groupItem.IsExpanded = false;
                    IEnumerable<BrowserParameterItem> visibleParametersPerGroup = Parameters.Where(p => p.IsVisible && !p.IsGroup && p.ParameterViewModel.Group == groupItem.ParameterViewModel.Group);
                    if (visibleParametersPerGroup.Count() > 0)
                    {
                        groupItem.IsExpanded = true;
                    }
                }
                return;
            }

            // Matches are visited in list order. lastGroup skips further matches from the same
            // group, so each group row is looked up once per run of consecutive matches.
            int lastGroup = 0;
            foreach (BrowserParameterItem item in matchingItems)
            {
                if (item.ParameterViewModel.Group == lastGroup)
                {
                    continue;
                }
                // The first row carrying this Group value is the group row, because parameter rows
                // are always inserted after it.
                BrowserParameterItem groupItem = Parameters.FirstOrDefault(p => p.ParameterViewModel.Group == item.ParameterViewModel.Group);
                if (groupItem != null)
                {
                    groupItem.IsExpanded = true;
                    groupItem.IsVisible = true;
                }
                lastGroup = item.ParameterViewModel.Group;
                IEnumerable<BrowserParameterItem> visibleParametersPerGroup = Parameters.Where(p => p.IsVisible && !p.IsGroup && p.ParameterViewModel.Group == item.ParameterViewModel.Group);
                // A group is hidden and collapsed again if none of its parameter rows ended up
                // visible.
                if (visibleParametersPerGroup.Count() == 0 && groupItem != null)
                {
                    groupItem.IsExpanded = false;
                    groupItem.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Change visibility of the entries of a group
        /// </summary>
        private void UpdateGroupVisibility(BrowserParameterItem groupItem, bool isVisible, bool isFilteringAtDefault)
        {
            // With a filter active, a parameter row follows isVisible only if it passes the
            // current filter; rows that fail keep their state. The group row's IsExpanded follows
            // isVisible, but its own visibility is not changed.
            if (filteringStatus || isFilteringAtDefault)
            {
                IEnumerable<BrowserParameterItem> groupParameters = Parameters.Where(p => p.ParameterViewModel.Group == groupItem.ParameterViewModel.Group);
                foreach (BrowserParameterItem listItem in groupParameters)
                {
                    if (listItem.IsGroup)
                    {
                        listItem.IsExpanded = isVisible;
                    }
                    else if (filteringStatus && !isFilteringAtDefault)
                    {
                        if (listItem.ParameterViewModel.Name.ToUpper().Contains(filteringText.ToUpper()))
                        {
                            listItem.IsVisible = isVisible;
                        }
                    }
                    else if (filteringStatus)
                    {
                        if (listItem.ParameterViewModel.Name.ToUpper().Contains(filteringText.ToUpper()) && !listItem.ParameterViewModel.IsAtDefault)
                        {
                            listItem.IsVisible = isVisible;
                        }
                    }
                    else
                    {
                        if (!listItem.ParameterViewModel.IsAtDefault)
                        {
                            listItem.IsVisible = isVisible;
                        }
                    }
                }
            }
            else
            {
                // Without a filter the group row stays visible, and all of its parameter rows are
                // shown or hidden together with its expansion state.
                IEnumerable<BrowserParameterItem> groupParameters = Parameters.Where(p => p.ParameterViewModel.Group == groupItem.ParameterViewModel.Group);
                foreach (BrowserParameterItem listItem in groupParameters)
                {
                    if (listItem.IsGroup)
                    {
                        listItem.IsVisible = true;
                        listItem.IsExpanded = isVisible;
                    }
                    else
                    {
                        listItem.IsVisible = isVisible;
                    }
                }
            }
        }
    }
}
