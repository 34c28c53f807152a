/*
 * Supplies the filtering, copying, group-loading, user-set saving and export-file helpers of the
 * parameter browser view model. Filtering reduces a flat row list to the parameter rows that pass
 * the category and favorites filters, plus the group rows whose hierarchy id matches one of their
 * indexes. Group loading runs on a BackgroundWorker behind a cancellable progress dialog. It first
 * marks every group as not loaded, then has each group display its data, and the dialog closes
 * when the worker completes. Export helpers pick or derive a target file name from the source's
 * name and serial number, and move or delete files through FileSystem, ignoring file errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Core.Events;
using Core.Interfaces;
using Core.Lib.Converters;
using Core.Lib.Files;
using Core.Lib.Wpf;
using Core.Lib.BaseClass;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.ParameterBrowser.GroupsAndParameters;
using Core.Modules.ParameterBrowser.ParameterSourceAdapters;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Utils;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.UserControls.Dialogs;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// Base view model of parameter browser, which is a base class for the parameter browsers.
    /// </summary>
    public abstract partial class BaseParameterBrowserViewModel : BaseViewModel,
        IBaseParameterBrowserViewModel, IParameterBrowserDataSource
    {
        /// <summary>
        /// Returns null for null input, otherwise parameter rows first and then matching group
        /// rows. The categoryFilteringId argument must be a string or null, because the cast runs
        /// before the null check. Example: groups with HierarchyId 1 and 2 and parameters with
        /// Index 1, 1 and 2, with only favorites filtering and only the Index 1 rows favorite,
        /// yield the two Index 1 parameters followed by group 1.
        /// </summary>
        private static IEnumerable<BrowserParameterItem> GetAllParameterRowItemsByFiltering(IEnumerable<BrowserParameterItem> originalParameterRowItems, bool categoryFilteringEnabled, object categoryFilteringId, bool favoritesFilteringEnabled)
        {
            string filterString = (string)categoryFilteringId;
            if (originalParameterRowItems == null)
            {
                return null;
            }

            IEnumerable<BrowserParameterItem> groupList =
                originalParameterRowItems.Where(i => i.IsGroup);

            IEnumerable<BrowserParameterItem> modifiedOriginalParameterRowItems = originalParameterRowItems.Except(groupList);
            if (categoryFilteringEnabled)
            {
                modifiedOriginalParameterRowItems =
                    modifiedOriginalParameterRowItems.Where(i => i.ParameterViewModel.FilteringDataGroupId == filterString);
            }

            if (favoritesFilteringEnabled)
            {
                modifiedOriginalParameterRowItems = modifiedOriginalParameterRowItems.Where(i => i.ParameterViewModel.IsFavorite);
            }

            // The LINQ queries are deferred, so the filters and this index set are evaluated only
            // when the caller enumerates the result, and again on each enumeration.
            IEnumerable<int> groupsIndexes = modifiedOriginalParameterRowItems.Select(p => p.Index).Distinct();

            IEnumerable<BrowserParameterItem> matchingGroupRowItems = groupList
                .Where(groupRowItem => groupsIndexes.Contains(groupRowItem.ParameterViewModel.HierarchyId));

            return modifiedOriginalParameterRowItems.Concat(matchingGroupRowItems);
        }

        /// <summary>
        /// Group rows are skipped. The argument must be a BrowserParameterItem or the cast throws,
        /// and each copy item is built for the ColumnValueId column.
        /// </summary>
        private static void CheckIfGroupAndAddToCopyList(List<ParameterBrowserCopyItem> copyList, object rowViewModel)
        {
            if (!((BrowserParameterItem)rowViewModel).IsGroup)
            {
                copyList.Add(new ParameterBrowserCopyItem(((BrowserParameterItem)rowViewModel).ParameterViewModel, ColumnValueId));
            }
        }

        private bool CheckUserSetStatusAndSave()
        {
            return SaveActiveUserSetChanges();
        }

        /// <summary>
        /// The dialog is built with false and given no cancellation action, unlike the one in
        /// DoWork, and it is already shown when returned, so the caller must close it.
        /// </summary>
        private ProgressDialog CreateExportProgressDialog()
        {
            ProgressDialog progressDialog = new ProgressDialog(false, LocalizationProvider);
            progressDialog.LoadingIconVisibility = Visibility.Visible;
            progressDialog.TextVisibility = Visibility.Visible;
            progressDialog.ExecutionText =
                LocalizationProvider.GetTranslation(CoreResources.ExportProgressDialogMessage);
            progressDialog.Show();
            return progressDialog;
        }

        /// <summary>
        /// Re-raises the filter status change as an ExpandCollapse request, keeping only IsChecked
        /// from the incoming event and leaving every other argument at its default.
        /// </summary>
        private void FilteredBackToInitialState(object sender, ParameterFilterEventArgs e)
        {
            ParameterFilterEventArgs eventArgs = new ParameterFilterEventArgs();
            eventArgs.IsChecked = e.IsChecked;
            eventArgs.IsSearchTextEmpty = string.Empty;
            eventArgs.CommandOriginator = ParameterFilterEventArgs.FilteringCommandOriginator.ExpandCollapse;
            ParameterBrowserViewFilterStatusChanged(this, eventArgs);
        }

        /// <summary>
        /// True in two cases: filtering is active and the event unchecks it, or filtering is at its
        /// default and the event disables filtering.
        /// </summary>
        private bool IsFilteredBackToInitialState(ParameterFilterEventArgs e)
        {
            if (IsFiltering && !e.IsChecked)
            {
                return true;
            }

            if (FilteringAtDefault && !e.IsFilteringEnabled)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false only when every group has been reset. The loop runs over a ToList
        /// snapshot, so changes to GroupList during the loop do not break enumeration. Cancellation
        /// is checked after SetLoaded, so the current group is reset before stopping.
        /// </summary>
        private bool LoadAllChildItemsRecursive(BackgroundWorker worker)
        {
            foreach (IDriveParameterGroup group in DriveParameterSource.GroupList.ToList())
            {
                // Stops as soon as the view is closed or unloaded and returns true, the same value
                // as cancellation. The caller then skips DisplayDataForAllGroups.
                if (View == null || !View.IsLoaded)
                {
                    return true;
                }

                group.SetLoaded(false);
                if (worker.CancellationPending)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Always returns true, and its result is ignored by DoWork. It calls
        /// iiVGlgsxrb.JustPumpMessages after each group's DisplayData.
        /// </summary>
        private bool DisplayDataForAllGroups()
        {
            foreach (IDriveParameterGroup iDriveParameterGroup in DriveParameterSource.GroupList)
            {
                iDriveParameterGroup.DisplayData();
                iiVGlgsxrb.JustPumpMessages();
            }

            return true;
        }

        /// <summary>
        /// The dialog's CancellationAction calls CancelAsync, which LoadAllChildItemsRecursive sees
        /// through CancellationPending. The display pass runs only if that reset loop finished
        /// without stopping.
        /// </summary>
        private void DoWork()
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            ProgressDialog progressDialog = new ProgressDialog(true, LocalizationProvider);
            progressDialog.LoadingIconVisibility = Visibility.Visible;
            progressDialog.TextVisibility = Visibility.Visible;
            progressDialog.ExecutionText = LocalizationProvider.GetTranslation(CoreResources.ExportProgressDialogMessage);
            progressDialog.SetCommandReferensesEnabled(true);
            progressDialog.CancellationAction = () => worker.CancelAsync();
            progressDialog.Show();

            DoWorkEventHandler doWorkEventHandler = null;
            doWorkEventHandler = delegate
            {
                // Each handler removes itself when it first runs, so the worker's events invoke it
                // once only.
                worker.DoWork -= doWorkEventHandler;
                if (!LoadAllChildItemsRecursive(worker))
                {
                    DisplayDataForAllGroups();
                }
            };
            RunWorkerCompletedEventHandler workerCompleted = null;
            workerCompleted = delegate
           {
               worker.RunWorkerCompleted -= workerCompleted;
               // Closing happens on completion whether the work finished, was cancelled or stopped
               // because the view unloaded.
               progressDialog.Close();
           };

            worker.DoWork += doWorkEventHandler;
            worker.RunWorkerCompleted += workerCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The save is attempted even when SaveAndCloseOk is already false, and the flag stays true
        /// only if it was true and the save succeeded.
        /// </summary>
        private void HandleCloseWithSaveCheck(ParameterBrowserModuleClosingEventArgs e)
        {
            bool saved = SaveActiveUserSetChanges();
            e.SaveAndCloseOk = saved && e.SaveAndCloseOk;
        }

        private void HandleLoadAllChildItemsOfGroup(object sender, GroupVisibilityEventArgs e)
        {
            // The wait cursor is started and stopped through DispatcherProxy around the visibility
            // change, which receives a one-element list holding this event.
            DispatcherProxy.Invoke(new Func<Cursor>(StartWaitCursor));

            jlHG6S59O4.ChangeParameterBrowserViewGroupsVisibility(Parameters,
                new List<GroupVisibilityEventArgs> { e });

            DispatcherProxy.Invoke(new Action(StopWaitCursor));
        }

        /// <summary>
        /// The event arguments are ignored; only CheckIsLoadFinished runs.
        /// </summary>
        private void IsLoadFinished(EventArgs args)
        {
            CheckIsLoadFinished();
        }

        /// <summary>
        /// Matches CheckIfGroupAndAddToCopyList but appends to CopySrcList and casts
        /// ParameterViewModel to the concrete ParameterViewModel type.
        /// </summary>
        private void MakeCopyRow(BrowserParameterItem row)
        {
            ParameterBrowserCopyItem item;
            if (row.IsGroup)
            {
                return;
            }

            item = new ParameterBrowserCopyItem((ParameterViewModel)row.ParameterViewModel, ColumnValueId);

            CopySrcList.Add(item);
        }

        /// <summary>
        /// Save unsaved changes of current active user set.
        /// </summary>
        /// <returns>True if save completed successfully, otherwise false.</returns>
        private bool SaveActiveUserSetChanges()
        {
            // The owning Window is found by walking up from ParameterBrowserView, so the view must
            // be a FrameworkElement placed inside a window.
            Window window = WpfTreeStructureExplorer.GetFirstParentOfType<Window>((FrameworkElement)ParameterBrowserView);
            Task<bool> taskSaveChanges = UserSet.SaveAndDisableAsync(window);

            // Blocks the caller until the save completes, polling every 100 ms and calling
            // iiVGlgsxrb.JustPumpMessages between polls.
            while (!taskSaveChanges.IsCompleted)
            {
                Thread.Sleep(100);
                iiVGlgsxrb.JustPumpMessages();
            }

            // Result rethrows a faulted save as an AggregateException rather than returning false.
            return taskSaveChanges.Result;
        }

        /// <summary>
        /// Returns false with an empty name when there is no source info. Otherwise it returns true
        /// only when the dialog is confirmed and the chosen name is not blank. exportFileName is
        /// set from the dialog even when the user cancels.
        /// </summary>
        private bool BeginExportAllParameters(out string exportFileName)
        {
            string fileTypeDescription;
            SaveFileDialog dlg;

            var sourceInfo = jNDGrvQ8nv?.OriginalDataSource?.SourceInfo;

            if (sourceInfo == null)
            {
                exportFileName = string.Empty;
                return false;
            }
            else
            {
                // The translation key is the runtime namespace of the concrete view model followed
                // by the title resource, so derived classes in other namespaces look up different
                // keys.
                fileTypeDescription =
                    (string)LocalizationProvider.GetTranslation(
                        this.GetType().Namespace + CoreResources.SaveFileDialogTitle);
                dlg = new SaveFileDialog();
                // The default name is built from the source's Name and SerialNumber with
                // DefaultFileNameFormat, the same format ExtractFilteredDataFromFile uses.
                dlg.FileName = string.Format(CoreResources.DefaultFileNameFormat,
                    jNDGrvQ8nv.OriginalDataSource.SourceInfo.Name,
                    jNDGrvQ8nv.OriginalDataSource.SourceInfo.SerialNumber);
                dlg.AddExtension = false;
                dlg.RestoreDirectory = true;
                dlg.Filter = fileTypeDescription + CoreResources.FileFilterSave;
                dlg.DefaultExt = CoreResources.FilterExportFileExtension;
            }

            bool? dialogResult = dlg.ShowDialog();
            exportFileName = dlg.FileName;
            if (dialogResult != true)
            {
                return false;
            }

            return !string.IsNullOrWhiteSpace(exportFileName);
        }

        /// <summary>
        /// With deleteOnly, copyToPath is ignored and only the source is deleted if present.
        /// Otherwise the source is moved by copy and delete, and a missing source does nothing.
        /// </summary>
        private void TryCopyAndMove(string copyToPath, string sourceFilePath, bool deleteOnly)
        {
            if (deleteOnly)
            {
                if (FileSystem.File.Exists(sourceFilePath))
                {
                    try
                    {
                        FileSystem.File.Delete(sourceFilePath);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                return;
            }

            if (!FileSystem.File.Exists(sourceFilePath))
            {
                return;
            }

            // All errors are swallowed: a failed copy leaves the source in place, and a failed
            // delete leaves both files.
            try
            {
                // The copy overwrites the target when it already exists. The source is deleted
                // only after the copy has succeeded.
                if (FileSystem.File.Exists(copyToPath))
                {
                    FileSystem.File.Copy(sourceFilePath, copyToPath, true);
                }
                else
                {
                    FileSystem.File.Copy(sourceFilePath, copyToPath, false);
                }

                FileSystem.File.Delete(sourceFilePath);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// The output is a file path, not file contents, and it stays empty whenever false is
        /// returned. A file-based current source yields its existing values file path.
        /// </summary>
        private bool ExtractFilteredDataFromFile(out string extractedData)
        {
            extractedData = string.Empty;

            var sourceInfo = jNDGrvQ8nv?.OriginalDataSource?.SourceInfo;
            if (sourceInfo == null)
            {
                return false;
            }

            string applicationDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // A missing directory shows a Failed dialog with the ExportAllParametersBeforeExport
            // text and returns false.
            if (!FileSystem.Directory.Exists(applicationDirectory))
            {
                MessageWindowService.ShowDialog(DialogType.Failed,
                    new DialogConfiguration(
                        (string)LocalizationProvider.GetTranslation(CoreResources.ExportFailed),
                        (string)LocalizationProvider.GetTranslation(
                            CoreResources.ExportAllParametersBeforeExport),
                        new Guid(CoreResources.ExportFailedMessageBoxMessageID),
                        MessageBoxButton.OK));
                return false;
            }

            if (jNDGrvQ8nv.CurrentDataSource.DataSourceType == DataSourceType.File)
            {
                extractedData = jNDGrvQ8nv.CurrentDataSource.GetValuesFilePathName();
                return true;
            }

            string defaultExportFileName = string.Format(CoreResources.DefaultFileNameFormat,
                jNDGrvQ8nv.OriginalDataSource.SourceInfo.Name,
                jNDGrvQ8nv.OriginalDataSource.SourceInfo.SerialNumber);
            // Separator characters in the name are replaced here, unlike the name offered by
            // BeginExportAllParameters.
            defaultExportFileName = defaultExportFileName.Replace(CoreResources.FileNameSeparator,
                CoreResources.FileNameSeparatorReplacement);
            // The path is produced by p3GGNK5LTQ.GetDefaultWithCounter from the application
            // directory, the cleaned name, the export extension and the value 2u.
            extractedData = p3GGNK5LTQ.GetDefaultWithCounter(applicationDirectory, defaultExportFileName,
                CoreResources.FilterExportFileExtension, 2u);
            return true;
        }
    }
}
