using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Core.Events;
using Core.Interfaces;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Core.Lib.Wpf;
using Core.Modules.ParameterBrowser.GroupsAndParameters;
using Core.Modules.ParameterBrowser.UserSets;
using Core.Modules.ParameterBrowser.Views;
using Core.UserControls.Dialogs;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using ButtonShowType = Core.Lib.Interface.DialogEnums.ButtonShowType;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// Abstract class that provies common data and functions which are used by the normal and plus ParameterBrowser
    /// </summary>
    public abstract partial class BaseParameterBrowserViewModel : BaseViewModel, IBaseParameterBrowserViewModel, IParameterBrowserDataSource
    {
        /// <summary>
        /// Gets or sets a boolean indicating if this control has a UserControl for content selection.
        /// </summary>
        public bool HasContentSelection
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Gets or sets a boolean indicating if this control raises a notification prior to printing.
        /// </summary>
        public bool HasPrePrintNotification
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// When overridden, gets a control that allows the user to define the content to include in a printed report.
        /// </summary>
        /// <returns>A control that allows the user to define the content to include in a printed report, or null 
        /// if there are no options for the user.</returns>
        public UserControl GetPrintContentSelection()
        {
            printProgressData = new ParamterBrowserPrintContent(printContentSelectionData);
            return printProgressData;
        }

        /// <summary>
        /// When overridden, gets a control that allows the user to see a progress bar while printing.
        /// </summary>
        /// <returns>A control that allows the user to see a progress bar while printing, or null if no control is available.</returns>
        public UserControl GetPrintProgressControl()
        {
            return printProgress;
        }

        /// <summary>
        /// The pages of the printed parameter list: every group is loaded, the rows are chosen by
        /// the print selection and laid out page by page in the template's ParametersContent.
        /// </summary>
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            printProgressData?.OnRefresh();
            foreach (IDriveParameterGroup group in DriveParameterSource.GroupList.ToList())
            {
                group.LoadParameters(false);
            }

            groupsAndParametersHandler.InsertGroupsParametersIntoTheCollection(Parameters);

            List<BrowserParameterItem> rowsToPrint = FilterParametersForVisuals(Parameters).ToList();
            if (printContentSelectionData.PrintGroups.Count > 0)
            {
                rowsToPrint = rowsToPrint.Where(p => printContentSelectionData.PrintGroups.Contains(p.ParameterViewModel.Group)).ToList();
            }

            if (printContentSelectionData.PrintNotAtDefault)
            {
                // Only parameters not at default are printed, each group with its header row.
                var changed = rowsToPrint.Where(o => !o.IsGroup && !o.ParameterViewModel.IsAtDefault).ToList();
                rowsToPrint = rowsToPrint.Where(o => o.IsGroup && changed.Any(c => c.ParameterViewModel.Group == o.ParameterViewModel.Group))
                    .SelectMany(g => new[] { g }.Concat(changed.Where(c => c.ParameterViewModel.Group == g.ParameterViewModel.Group))).ToList();
            }

            var rows = new Queue<BrowserParameterItem>(rowsToPrint);
            var visuals = new List<Visual>();
            int page = 0;
            const int rowHeight = 30;
            while (rows.Count > 0)
            {
                pumpMessage.DoEvents();
                var pageData = new PrintablePageData
                {
                    CustomInfo = customData,
                    DriveName = DriveParameterSource.DriveProperties.Name,
                    DriveType = DriveParameterSource.DriveProperties.DriveModel,
                    DriveModel = DriveParameterSource.DriveProperties.ProductFamily,
                    DriveSerial = DriveParameterSource.DriveProperties.ManualIdentifier,
                    ReportName = LocalizationProvider.GetTranslation("Drive Parameters"),
                    PageNumber = ++page,
                    PrintDate = DateTime.Now
                };
                pageData.IsFirstPage = pageData.PageNumber == 1;

                // Each page needs its own control tree, so the template is read for every page.
                using (var stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
                {
                    var template = (Control)System.Windows.Markup.XamlReader.Load(stream);
                    template.Width = printableArea.Width;
                    template.Height = printableArea.Height;
                    template.DataContext = pageData;
                    template.Measure(printableArea);
                    template.Arrange(new Rect(0, 0, printableArea.Width, printableArea.Height));
                    template.UpdateLayout();
                    if (!(template.FindName("ParametersContent") is ContentControl container))
                    {
                        break;
                    }

                    var panel = new StackPanel { Orientation = Orientation.Vertical, Width = container.ActualWidth, Height = container.ActualHeight };
                    panel.Children.Add(new ParameterRowPrintGrid { Height = rowHeight, FontWeight = FontWeights.Bold });
                    int rowsPerPage = (int)((container.ActualHeight - rowHeight) / rowHeight);
                    for (int i = 0; i < rowsPerPage && rows.Count > 0; i++)
                    {
                        BrowserParameterItem item = rows.Dequeue();
                        var row = new ParameterRowPrintGrid { Height = rowHeight };
                        row.idx.Content = item.IndexText;
                        row.name.Content = item.ParameterViewModel.Name;
                        if (item.IsGroup)
                        {
                            row.Background = bodyBrush;
                        }
                        else
                        {
                            row.value.Content = item.ParameterViewModel.Value;
                            row.unit.Content = item.ParameterViewModel.Unit;
                            row.min.Content = item.ParameterViewModel.Min;
                            row.max.Content = item.ParameterViewModel.Max;
                            row.def.Content = item.ParameterViewModel.Default;
                        }

                        panel.Children.Add(row);
                        // With one group per page, a page ends before the next group header.
                        if (printContentSelectionData.PrintGroupPerPage && rows.Count > 0 && rows.Peek().IsGroup)
                        {
                            break;
                        }
                    }

                    container.Content = panel;
                    visuals.Add(template);
                }
            }

            foreach (var pageData in visuals.OfType<Control>().Select(v => v.DataContext).OfType<PrintablePageData>())
            {
                pageData.TotalPages = page;
            }

            return visuals;
        }

        /// <summary>
        /// Save operation implemenation for Builders and Technicians
        /// </summary>
        /// <param name="path">file path to save the parameters</param>
        /// <param name="isPartialBackup"></param>
        private void ActionSaveAs(string path, bool isPartialBackup = false)
        {
            string fname = path;
            bool replaceExisting = false;
            string orgFileName = string.Empty;
            string tmpFileName = string.Empty;
            string backupSuffix = string.Empty;
            string translation = string.Empty;

            string zipFileExt = ".h2z";
            string baseFileExt = ".h2b";

            // When the target exists, the temporary name is the target plus the suffix in ephem,
            // so the extension checks below compare against the extension with that suffix
            // appended; for a new file the suffix stays empty.
            if (FileSystem.File.Exists(fname))
            {
                replaceExisting = true;
                backupSuffix = "_tmp";
            }

            orgFileName = fname;
            tmpFileName = orgFileName;

            if (replaceExisting)
            {
                tmpFileName = tmpFileName + backupSuffix;
                FileSystem.File.Copy(orgFileName, tmpFileName, true);
            }

            FileInfo fi = new FileInfo(tmpFileName);

            // A name matching neither extension falls through both branches and nothing is saved.
            if (fi.Extension.Equals(zipFileExt + backupSuffix, StringComparison.OrdinalIgnoreCase))
            {
                // Both using blocks end right after RunWorkerAsync, so the dialog and worker are
                // disposed while the save may still be running; the completion handler still runs
                // on the worker.
                using (var progressDialog = CreateProgressDialog())
                {
                    ParameterBrowserView.SetValue(FrameworkElement.CursorProperty, Cursors.Wait);

                    using (var saveZipWorker = new BackgroundWorker())
                    {
                        saveZipWorker.WorkerSupportsCancellation = true;

                        saveZipWorker.DoWork += new DoWorkEventHandler(delegate (object o, DoWorkEventArgs ar)
                        {
                            UnityContainer.Resolve<Core.Backup.IBackupCreator>().BackupParametersToZip(ServerInstance, OriginalSource, fname, (BackgroundWorker)o, isPartialBackup: isPartialBackup);
                        });

                        // On cancel or error the temporary copy is copied back over the target,
                        // but only if that copy exists; on success it is deleted. The copy under
                        // tmpFileName is made before the save starts.
                        saveZipWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object o, RunWorkerCompletedEventArgs ar)
                        {
                            if (ar.Cancelled || ar.Error != null)
                            {
                                //restore the original file
                                if (replaceExisting && FileSystem.File.Exists(tmpFileName))
                                {
                                    FileSystem.File.Copy(tmpFileName, fname, true);
                                }
                            }
                            else
                            {
                                if (replaceExisting)
                                {
                                    FileSystem.File.Delete(tmpFileName);
                                }
                            }
                        });

                        // Cancel only sets CancellationPending; the DoWork delegate never checks
                        // it, so the backup runs to the end and ar.Cancelled stays false.
                        progressDialog.CancelProcedure = delegate
                        {
                            saveZipWorker.CancelAsync();
                        };

                        saveZipWorker.RunWorkerAsync();
                    }
                }
            }

            // This check runs even after the zip branch, because the zip branch does not return;
            // the two extensions differ, so at most one branch saves.
            if (fi.Extension.Equals(baseFileExt + backupSuffix, StringComparison.OrdinalIgnoreCase))
            {
                using (var progressDialog = CreateProgressDialog())
                {
                    ParameterBrowserView.SetValue(FrameworkElement.CursorProperty, Cursors.Wait);

                    using (var worker = new BackgroundWorker())
                    {
                        worker.WorkerSupportsCancellation = true;

                        // A base-extension name is still written as a zip when SaveOfflineZipFile
                        // is set, using the full backup overload without isPartialBackup.
                        if (SaveOfflineZipFile)
                        {
                            worker.DoWork += new DoWorkEventHandler(delegate (object o, DoWorkEventArgs args)
                            {
                                UnityContainer.Resolve<Core.Backup.IBackupCreator>().BackupOfflineParametersToZip(ServerInstance, OriginalSource, fname, (BackgroundWorker)o);
                            });
                        }
                        else
                        {
                            worker.DoWork += new DoWorkEventHandler(delegate (object o, DoWorkEventArgs args)
                            {
                                UnityContainer.Resolve<Core.Backup.IBackupCreator>().BackupParametersToXml(OriginalSource, fname, (BackgroundWorker)o);
                            });
                        }

                        // Same restore-or-delete rule as the zip branch, with the same condition
                        // that the temporary copy must exist before it is restored.
                        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate (object o, RunWorkerCompletedEventArgs args)
                        {
                            if (args.Cancelled || args.Error != null)
                            {
                                //restore the original file
                                if (replaceExisting && FileSystem.File.Exists(tmpFileName))
                                {
                                    FileSystem.File.Copy(tmpFileName, fname, true);
                                }
                            }
                            else
                            {
                                if (replaceExisting)
                                {
                                    FileSystem.File.Delete(tmpFileName);
                                }
                            }
                        });

                        progressDialog.CancelProcedure = delegate
                        {
                            worker.CancelAsync();
                        };

                        worker.RunWorkerAsync();
                        return;
                    }
                }
            }
        }

        private ProgressDialog CreateProgressDialog()
        {
            var progressDialog = new ProgressDialog(true, LocalizationProvider)
            {
                ProgressBarVisibility = Visibility.Hidden,
                Description = LocalizationProvider.GetTranslation(CoreResources.ExportProgressDialogMessage)
            };
            progressDialog.CreateCustomWindow();
            return progressDialog;
        }

        /// <summary>
        /// The rows are in place: the view gets its cursor back.
        /// </summary>
        private void ReleaseInformationWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            DispatcherProxy.Invoke(() => ParameterBrowserView?.ClearValue(FrameworkElement.CursorProperty));
        }

        /// <summary>
        /// Showing the Dialog for Asking to save parameters.
        /// Force the technicians to save the parameters when they exit the module.
        /// </summary>
        /// <returns>True if the parameters are saved False if only discard</returns>
        private bool ReturnAskAndSaveResultWithBusyIndicator()
        {
            // The parent window is passed to the user set view model, which shows the ask-and-save
            // dialog over it.
            Window mFirstParentOfType = WpfTreeStructureExplorer.GetFirstParentOfType<Window>((FrameworkElement)ParameterBrowserView);
            IBaseUserSetViewModel baseUserSetViewModel = UserSetMenuViewModel;

            Task<bool> saveTask = baseUserSetViewModel.AskAndSaveAsync(mFirstParentOfType);

            // The wait polls every 100 ms and pumps messages through DoEvents, so the dialog and
            // UI keep working while this method blocks. Calling Result before completion instead
            // could block the UI thread that the task needs.
            while (!saveTask.IsCompleted)
            {
                Thread.Sleep(100);
                pumpMessage.DoEvents();
            }

            // If the task faulted, Result throws an AggregateException to the caller.
            return saveTask.Result;
        }

        /// <summary>
        /// Register to the necessary Event Aggregator
        /// </summary>
        private void RegisterEvents()
        {
            EventAggregator.GetEvent<ParameterBrowserModuleClosingEvent>().Subscribe(OnParameterBrowserClosing);
            EventAggregator.GetEvent<RefreshingConnectedDrivesEvent>().Subscribe(OnRefreshingConnectedDrives);
        }

        /// <summary>
        /// Register to and uregister from Eventhandlers
        /// </summary>
        private void RegisterUnregisterEventHandlers()
        {
            if (ParameterBrowserView != null)
            {
                // The handler is removed before it is added, so repeated calls leave exactly one
                // subscription and the handler never runs twice.
                ParameterBrowserView.FilterStatusChangedEventHandler -= ParameterBrowserViewFilterStatusChanged;
                ParameterBrowserView.FilterStatusChangedEventHandler += ParameterBrowserViewFilterStatusChanged;
            }

            if (DriveParameterSource != null)
            {
                DriveParameterSource.ConnectionChanged -= ParameterSourceConnectionChangedEventHandler;
                DriveParameterSource.ConnectionChanged += ParameterSourceConnectionChangedEventHandler;
            }
        }

        /// <summary>
        /// Unregister from Eventhandlers
        /// </summary>
        private void UnregisterEventHandlers()
        {
            // Unlike the register method, there is no null check here; ParameterBrowserView and
            // DriveParameterSource must be set.
            ParameterBrowserView.FilterStatusChangedEventHandler -= ParameterBrowserViewFilterStatusChanged;
            DriveParameterSource.ConnectionChanged -= ParameterSourceConnectionChangedEventHandler;
        }

        /// <summary>
        /// enriches the parameter browser view with groups and parameters
        /// </summary>
        /// <param name="ShowExpanded"></param>
        private void EnrichWithInformation(bool ShowExpanded = true)
        {
            if (ParameterBrowserView != null)
            {
                ParameterBrowserView.Cursor = Cursors.Wait;

                // Groups are inserted before the expand and visibility state is applied, because
                // that state is set on the inserted groups.
                groupsAndParametersHandler.InsertGroupsParametersIntoTheCollection(Parameters);

                ChangeGroupsAndParametersExpandAndVisibilityState(ShowExpanded);

                // The worker is not disposed and the cursor stays on Wait here; resetting it is
                // left to code outside this method.
                var releaseInformationWorker = new BackgroundWorker();
                releaseInformationWorker.DoWork += ReleaseInformationWorkerDoWork;
                releaseInformationWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The message to copy parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCopyParameter(object sender, ParameterEventArgs e)
        {
            DataObject tmp = new DataObject();
            // The list is stored under the full type name of List<ParameterBaseDTO> as the format,
            // so a paste can find it under the same key. Plain text is added as well so other
            // applications can paste it.
            tmp.SetData(typeof(List<ParameterBaseDTO>).FullName, e.Parameters);
            tmp.SetText(e.Parameters.ConvertToText());
            Clipboard.SetDataObject(tmp);
        }

        /// <summary>
        /// The message to paste parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPasteParameter(object sender, ParameterEventArgs e)
        {
            List<ParameterBaseDTO> parameterList = e.Parameters;
            IDriveParameterSource driveParaSource = DriveParameterSource;

            if (driveParaSource != null)
            {
                ParameterViewModel pm = null;

                // An entry is skipped when it is not a ParameterDTO, has no match by id and group,
                // is read-only, or has no match by number. Skipped entries give no message, and
                // the last entry wins if two entries target the same parameter.
                foreach (var item in parameterList)
                {
                    ParameterDTO param = item as ParameterDTO;

                    if (param == null)
                    {
                        continue;
                    }

                    pm = driveParaSource.GetParameterViewModel(param.Group, param.Index);

                    if (pm == null)
                    {
                        continue;
                    }

                    if (pm.IsReadOnly)
                    {
                        continue;
                    }

                    pm.ValueAsObject = param.ValueAsObject;
                }
            }
        }

        /// <summary>
        /// Sending the Message to create a Monitor on the currently selected Parameters
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCreateMonitorForParameter(object sender, ParameterEventArgs e)
        {
            if (IsBluetoothDrive)
            {
                // On a Bluetooth drive the DTOs in the event are marked in place before
                // publishing, so the monitor reads them over Bluetooth and the sender's list keeps
                // that change.
                e.Parameters.ForEach(para => para.IsBluetoothDrive = true);
            }

            EventAggregator.GetEvent<WindowMonitorParameterAdd>().Publish(e.Parameters);
        }

        /// <summary>
        /// Showing the Dialog for PreNotification
        /// </summary>
        /// <returns>True if the user wants to continue, False if cancelled</returns>
        public virtual bool ShowPreNotificationMessage()
        {
            TorvimexMessageBox preNotificationDialog = new TorvimexMessageBox();
            preNotificationDialog.DialogTitle = LocalizationProvider.GetTranslation(StringKeys.CaptionTitle);
            preNotificationDialog.MessageText = LocalizationProvider.GetTranslation(StringKeys.PrintDialogContent);
            preNotificationDialog.MessageText2 = LocalizationProvider.GetTranslation(StringKeys.PrintDialogLinkText);
            preNotificationDialog.DialogCancelButtonText = LocalizationProvider.GetTranslation(StringKeys.NoText);
            preNotificationDialog.DialogOkButtonText = LocalizationProvider.GetTranslation(StringKeys.YesText);
            preNotificationDialog.ShowButtons = ButtonShowType.Both;

            // Returns false when the user chooses No, which stops the print.
            return preNotificationDialog.ShowDialog();
        }
    }
}
