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
            Vx3VX3lFd6 = new ParamterBrowserPrintContent(QBjVT1i8Ku);
            return Vx3VX3lFd6;
        }

        /// <summary>
        /// When overridden, gets a control that allows the user to see a progress bar while printing.
        /// </summary>
        /// <returns>A control that allows the user to see a progress bar while printing, or null if no control is available.</returns>
        public UserControl GetPrintProgressControl()
        {
            return LcEVyRsZXn;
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
                backupSuffix = ephem;
            }

            orgFileName = fname;
            tmpFileName = orgFileName;

            if (replaceExisting)
            {
                tmpFileName = tmpFileName + backupSuffix;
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
                            ParameterBrowserView.SaveToZipFile(fname, isPartialBackup);
                        });

                        // On cancel or error the temporary copy is copied back over the target,
                        // but only if that copy exists; on success it is deleted. Nothing in this
                        // method creates the copy under tmpFileName.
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
                        // it, so SaveToZipFile runs to the end and ar.Cancelled stays false.
                        progressDialog.SetCancelAction(delegate
                        {
                            saveZipWorker.CancelAsync();
                        });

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
                                ParameterBrowserView.SaveToZipFile(fname);
                            });
                        }
                        else
                        {
                            worker.DoWork += new DoWorkEventHandler(delegate (object o, DoWorkEventArgs args)
                            {
                                ParameterBrowserView.SaveToXmlFile(fname, true);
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

                        progressDialog.SetCancelAction(delegate
                        {
                            worker.CancelAsync();
                        });

                        worker.RunWorkerAsync();
                        return;
                    }
                }
            }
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
            IBaseUserSetViewModel baseUserSetViewModel = (IBaseUserSetViewModel)UserSetViewModel;

            Task<bool> saveTask = baseUserSetViewModel.AskAndSaveAsync(mFirstParentOfType);

            // The wait polls every 100 ms and pumps messages through DoEvents, so the dialog and
            // UI keep working while this method blocks. Calling Result before completion instead
            // could block the UI thread that the task needs.
            while (!saveTask.IsCompleted)
            {
                Thread.Sleep(100);
                iiVGlgsxrb.DoEvents();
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

            if (ParameterBrowserDataSource != null)
            {
                ((IDriveParameterSource)ParameterBrowserDataSource).ConnectionChanged -= ParameterSourceConnectionChangedEventHandler;
                ((IDriveParameterSource)ParameterBrowserDataSource).ConnectionChanged += ParameterSourceConnectionChangedEventHandler;
            }
        }

        /// <summary>
        /// Unregister from Eventhandlers
        /// </summary>
        private void UnregisterEventHandlers()
        {
            // Unlike the register method, there is no null check here; ParameterBrowserView and
            // ParameterBrowserDataSource must be set.
            ParameterBrowserView.FilterStatusChangedEventHandler -= ParameterBrowserViewFilterStatusChanged;
            ((IDriveParameterSource)ParameterBrowserDataSource).ConnectionChanged -= ParameterSourceConnectionChangedEventHandler;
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
                jlHG6S59O4.InsertGroupsParametersIntoTheCollection(Parameters);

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
            // The direct cast throws when ParameterBrowserDataSource is another type; the null
            // check below only covers a null source.
            IDriveParameterSource driveParaSource = (IDriveParameterSource)ParameterBrowserDataSource;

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

                    // The cast throws if the source returns an object that is not a
                    // ParameterViewModel.
                    pm = (ParameterViewModel)driveParaSource.GetParameter(param.ParameterId, param.GroupId);

                    if (pm == null)
                    {
                        continue;
                    }

                    if (pm.Access == AccessType.RO)
                    {
                        continue;
                    }

                    if (driveParaSource.GetParameter(param.Number) == null)
                    {
                        continue;
                    }

                    pm.ValueId = param.ValueId;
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
                // On a Bluetooth drive the DTOs in the event are changed to read-only in place
                // before publishing, so the monitor shows them as read-only and the sender's list
                // keeps that change.
                e.Parameters.ForEach(para => para.Access = AccessType.RO);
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
            preNotificationDialog.Caption = LocalizationProvider.GetTranslation(StringKeys.CaptionTitle);
            preNotificationDialog.Message = LocalizationProvider.GetTranslation(StringKeys.PrintDialogContent);
            preNotificationDialog.HyperLinkText = LocalizationProvider.GetTranslation(StringKeys.PrintDialogLinkText);
            preNotificationDialog.NoText = LocalizationProvider.GetTranslation(StringKeys.NoText);
            preNotificationDialog.YesText = LocalizationProvider.GetTranslation(StringKeys.YesText);
            preNotificationDialog.ButtonShowType = ButtonShowType.YesNo;
            preNotificationDialog.ShowDialogBox = true;

            // Returns false when the user chooses No, which stops the print.
            return preNotificationDialog.ShowMessageBox();
        }
    }
}
