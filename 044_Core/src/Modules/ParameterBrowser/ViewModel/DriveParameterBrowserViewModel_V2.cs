/*
 * Shows, reloads and prints the parameters of one drive, which is identified by a channel and node
 * on a server. OpenFrom must run first: it stores that identity, loads a parameter source from the
 * repository and subscribes to its connection events. Reload swaps in a fresh source from the
 * server, and Dispose detaches every handler and releases the source. Printing runs through
 * ShowPreNotificationMessage as a gate, then GetPrintContentSelection, which hands
 * printSelectionData to a selection control, then GetVisuals, which reads that same object to
 * filter the rows and lay them out into template-based pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.ParameterBrowser.Views;
using Core.Modules.WindowManager;
using Core.UserControls.Dialogs;
using Core.Utils;
using Unity;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class DriveParameterBrowserViewModel_V2 : ParameterBrowserViewModel_V2, IPrintable, IPrintableContentSelection
    {
        /// <summary>
        /// View typed as ParameterBrowserView_V2; it supplies VisibleColumns for SerializedState
        /// and raises SaveParameterSource, and Dispose unsubscribes from that event.
        /// </summary>
        private readonly ParameterBrowserView_V2 m_View;

        private readonly IServer m_Server;
        /// <summary>
        /// Drive identity set by OpenFrom; channel and node select the drive on m_Server in Reload,
        /// the print check and the save path.
        /// </summary>
        private string m_DriveName;
        private int m_Channel;
        private int m_Drivenode;

        /// <summary>
        /// Used to resolve the repository in OpenFrom and the window manager in the connection
        /// handler.
        /// </summary>
        private IUnityContainer m_Container;

        #region Print-testing

        /// <summary>
        /// Shared with the print selection control; GetVisuals reads PrintGroups, PrintNotAtDefault
        /// and PrintGroupPerPage from it.
        /// </summary>
        private PrintContentSelectionData printSelectionData;

        /// <summary>
        /// Kept so GetVisuals can call OnRefresh on the selection control before pages are built.
        /// </summary>
        private ParamterBrowserPrintContent m_paramPrintContent;

        /// <summary>
        /// Background brush for group header rows; GetVisuals freezes it when it can, so the one
        /// brush instance is used unchanged by every header row.
        /// </summary>
        private Brush m_PrintDialogPageColor;

        #endregion

        /// <summary>
        /// Packs the drive name, channel, node and currently visible columns into a serialized
        /// ParameterBrowserState string.
        /// </summary>
        public string SerializedState
        {
            get
            {
                ParameterBrowserState state = new ParameterBrowserState();
                state.DataSourceType = 0;
                state.Identifier = m_DriveName;
                state.Channel = m_Channel;
                state.DriveNode = m_Drivenode;
                state.VisibleColumns = m_View.VisibleColumns;

                return ClassSerializer.Serialize(state);
            }
        }

        /// <summary>
        /// Column details are saved first, while the view is still intact; then handlers are
        /// detached, the source is disposed, both views are cleaned up and the parameter list is
        /// emptied.
        /// </summary>
        public void Dispose(Guid id)
        {
            View.SaveColumnDetails();
            m_View.SaveParameterSource -= new EventHandler<EventArgs>(ViewSaveParameterSource);
            // The source can be null when OpenFrom's repository load returned nothing, so both
            // uses are guarded.
            if (DriveParameterSource != null)
            {
                DriveParameterSource.ConnectionChanged -= DriveParameterSourceConnectionChanged;
            }
            view.ParameterEntered -= new EventHandler<ParameterEventArgs>(ViewParameterEntered);
            view.SendToMonitor -= new EventHandler<ParameterEventArgs>(ViewSendToMonitor);
            view.CopyParameter -= new EventHandler<ParameterEventArgs>(ViewCopyParameter);
            view.FilterStatusChangedEventHandler -= new EventHandler<ParameterFilterEventArgs>(ParameterBrowserViewFilterStatusChanged);
            view.GroupVisibilityChanging -= new EventHandler<GroupVisibilityEventArgs>(ParameterBrowserViewGroupVisibilityChanging);
            view.ExpandingCollapsingParameters -= new EventHandler<ParameterFilterEventArgs>(ExpandingCollapsingParameters);
            if (DriveParameterSource != null)
            {
                DriveParameterSource.Dispose();
            }
            View.CleanUp();
            m_View.CleanUp();
            Parameters.Clear();
        }

        #region IPrintableElement

        /// <summary>
        /// Fixed at true; assignments are ignored.
        /// </summary>
        public bool HasContentSelection
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Creates a new selection control on each call and keeps it in m_paramPrintContent.
        /// </summary>
        public System.Windows.Controls.UserControl GetPrintContentSelection()
        {
            this.m_paramPrintContent = new ParamterBrowserPrintContent(this.printSelectionData);

            return this.m_paramPrintContent;
        }

        public bool HasPrePrintNotification
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Show pre-notification text.
        /// Return true to continue with the print. Return false to abort.
        /// </summary>
        /// <returns></returns>
        public bool ShowPreNotificationMessage()
        {
            // Only a ServerBase offers ReadValue; with any other server the print is aborted.
            ServerBase sb = m_Server as ServerBase;
            if (sb == null) return false;

            const string msg = "Drive:{0} Actual:{1}";
            // For example, channel 2 and node 5 give "Drive:2 Actual:5".
            string actualMessage = string.Format(msg, m_Channel, m_Drivenode);
            bool hasPrints = true;

            object readValue = sb.ReadValue(actualMessage);
            // A null read counts as false, so the print moves on to the confirmation dialog.
            if (readValue == null) hasPrints = false;
            else
            {
                hasPrints = (bool)readValue;
            }

            // A true value blocks printing: the user is asked to connect online and false is
            // returned.
            if (hasPrints)
            {
                MessageBox.Show(InstanceContainer.Localization.GetTranslation("Please connect online to print."));
                return false;
            }


            // A yes/no dialog; its result is returned as the decision to continue.
            TorvimexMessageBox messageBox = new TorvimexMessageBox();
            messageBox.DialogTitle = InstanceContainer.Localization.GetTranslation("Do You Want To Continue ?");
            messageBox.DialogOkButtonText = InstanceContainer.Localization.GetTranslation("Yes");
            messageBox.DialogCancelButtonText = InstanceContainer.Localization.GetTranslation("No");
            messageBox.ShowButtons = Core.Common.DialogEnums.ButtonShowType.Both;
            messageBox.DialogCanResizeWithGrip = true;
            messageBox.MessageText = InstanceContainer.Localization.GetTranslation("You are about to print parameters from a drive ");
            messageBox.MessageText2 = InstanceContainer.Localization.GetTranslation(" at node :{0}");

            bool dialogResult = messageBox.ShowDialog();

            return dialogResult;
        }

        public System.Windows.Controls.UserControl GetPrintProgressControl()
        {
            // No progress control is supplied.
            return null;
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        private void DoEvents()
        {
            try
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                    new DispatcherOperationCallback(ExitFrame), frame);
                Dispatcher.PushFrame(frame);
            }
            catch { }
        }

        /// <summary>
        /// Ending the frame lets Dispatcher.PushFrame in DoEvents return.
        /// </summary>
        private object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }

        /// <summary>
        /// Get the visuals you wish to print.
        /// </summary>
        /// <param name="printableArea"></param>
        /// <returns></returns>
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            if (this.m_PrintDialogPageColor.CanFreeze) this.m_PrintDialogPageColor.Freeze();

            if (this.m_paramPrintContent != null) this.m_paramPrintContent.OnRefresh();

            List<Visual> visuals = new List<Visual>();
            // Parameters must be complete before filtering; group rows are taken into a separate
            // list with ToList, so the loop does not enumerate Parameters while
            // UpdateParameterList may change it.
            LoadAllParametersSync();

            {
                List<BrowserParameterItem> tmppar = Parameters.Where(o => o.IsGroup).ToList();
                foreach (BrowserParameterItem p in tmppar)
                {
                    UpdateParameterList(p);
                }
            }

            #region hack check on what has been chosen
            // With no selection options set, every row in Parameters is printed in its current
            // order.
            List<BrowserParameterItem> tmppar_ = Parameters.ToList();

            // If only individual groups have been selected && not all parameters:
            if (this.printSelectionData.PrintGroups != null && this.printSelectionData.PrintGroups.Count > 0)
            {
                // Selected groups replace the full list, and rows keep the order they have in
                // Parameters.
                tmppar_.Clear();

                foreach (BrowserParameterItem p in Parameters)
                {
                    if (this.printSelectionData.PrintGroups.Contains(p.ParameterViewModel.Group))
                        tmppar_.Add(p);
                }
            }

            // Only not at default selected
            if (this.printSelectionData.PrintNotAtDefault)
            {
                // First remove parameters from tmppar_, that are at default and not having group name --> = parameters
                tmppar_ = tmppar_.Where(o => !o.ParameterViewModel.IsAtDefault && !o.IsGroup).ToList();

                //and collect group numbers in a list
                var Grouplist = new System.Collections.Generic.List<int>();
                // Distinct group numbers of the remaining rows, each one waiting for its header.
                foreach (BrowserParameterItem p in tmppar_)
                {
                    if (!Grouplist.Contains(p.ParameterViewModel.Group))
                        Grouplist.Add(p.ParameterViewModel.Group);
                }

                //and add the group header in front of the first parameter of each group
                for (int i = 0; i < tmppar_.Count; i++)
                {
                    // Example: rows [a(g1), b(g1), c(g2)] with list {1,2}: at i=0 header H1 is
                    // inserted and 1 removed; i=1 and i=2 find group 1 gone; at i=3 H2 is inserted
                    // before c. The result is [H1, a, b, H2, c].
                    if (Grouplist.Contains(tmppar_[i].ParameterViewModel.Group))
                    {
                        // SingleOrDefault throws if two header rows share a group number, and
                        // yields null if none does; then no header row is inserted.
                        BrowserParameterItem j = Parameters.Where(o => (o.IsGroup) && (o.ParameterViewModel.Group == tmppar_[i].ParameterViewModel.Group)).SingleOrDefault();
                        if (j != null) tmppar_.Insert(i, j);
                        // After Insert, tmppar_[i] is the header, which has the same group number,
                        // so the right group is removed; when no header was found it is the
                        // parameter itself, with the same effect.
                        Grouplist.Remove(tmppar_[i].ParameterViewModel.Group);
                    }
                }
            }

            // The queue is drained across pages; each page dequeues as many rows as fit.
            Queue<BrowserParameterItem> rows = new Queue<BrowserParameterItem>(tmppar_);
            #endregion

            int page = 0;
            // Fixed row height in device-independent units, used both for laying out rows and for
            // computing rows per page.
            const int rh = 30;
            var title = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation($@"Drive Parameters");

            while (rows.Count > 0)
            {
                // Lets the dispatcher process pending work between pages.
                DoEvents();

                PrintablePageData pagedata = new PrintablePageData();

                pagedata.CustomInfo = customData;
                pagedata.DriveName = DriveParameterSource.DriveProperties.Name;
                pagedata.DriveType = DriveParameterSource.DriveProperties.DriveModel;
                pagedata.DriveModel = DriveParameterSource.DriveProperties.ProductFamily;
                pagedata.DriveSerial = DriveParameterSource.DriveProperties.ManualIdentifier;

                pagedata.ReportName = title;
                // The counter also ends up as TotalPages for every page.
                pagedata.PageNumber = ++page;
                pagedata.IsFirstPage = pagedata.PageNumber == 1;
                pagedata.DriveUserVersion = @"Build: " + Assembly.GetEntryAssembly().GetName().Version.ToString();
                pagedata.PrintDate = DateTime.Now;

                // The template is loaded again for each page, so every page gets its own control
                // tree; the file is opened read-only.
                using (var fs = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
                {
                    Control templatecontrol = (Control)XamlReader.Load(fs);
                    templatecontrol.BeginInit();
                    templatecontrol.Width = printableArea.Width;
                    templatecontrol.Height = printableArea.Height;
                    templatecontrol.DataContext = pagedata;
                    templatecontrol.EndInit();

                    // Measure and Arrange give the placeholder a real ActualWidth and
                    // ActualHeight, and the rows are sized from these.
                    templatecontrol.Measure(printableArea);
                    templatecontrol.Arrange(new Rect(0, 0, printableArea.Width, printableArea.Height));
                    templatecontrol.UpdateLayout();

                    ContentControl container = templatecontrol.FindName("ParametersContent") as ContentControl;
                    // Without a ParametersContent placeholder, page building stops and the pages
                    // made so far are returned.
                    if (container == null)
                    {
                        break;
                    }

                    StackPanel panel = new StackPanel();
                    panel.Orientation = Orientation.Vertical;
                    panel.Width = container.ActualWidth;
                    panel.Height = container.ActualHeight;
                    // A shared size scope lets grid columns marked with a SharedSizeGroup line up
                    // across all the rows in the panel.
                    Grid.SetIsSharedSizeScope(panel, true);

                    // Column heading row, left with its default content and shown in bold.
                    ParameterRowPrintGrid row1 = new ParameterRowPrintGrid();
                    row1.BeginInit();
                    row1.EndInit();
                    panel.Children.Add(row1);
                    row1.Height = rh;
                    row1.Measure(new Size(container.ActualWidth, rh));
                    row1.Arrange(new Rect(0, 0, container.ActualWidth, rh));
                    row1.FontWeight = FontWeights.Bold;

                    double containerheight = container.ActualHeight - row1.ActualHeight;

                    // Round down
                    int rpp = ((int)(containerheight / rh));

                    for (int i = 0; i < rpp; i++)
                    {
                        if (rows.Count == 0) break;
                        BrowserParameterItem item = rows.Dequeue();

                        if (item == null) break;

                        ParameterRowPrintGrid row = new ParameterRowPrintGrid();
                        row.Height = rh;
                        row.Measure(new Size(container.ActualWidth, rh));
                        row.Arrange(new Rect(0, 0, container.ActualWidth, rh));

                        // print index
                        row.idx.Content = item.IndexText;
                        row.name.Content = item.ParameterViewModel.Name;

                        // Group header rows show only index and name, right-aligned and shaded
                        // with m_PrintDialogPageColor.
                        if (item.IsGroup)
                        {
                            row.idx.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                            row.Background = m_PrintDialogPageColor;
                            row.value.Content = "";
                            row.unit.Content = "";
                            row.min.Content = "";
                            row.max.Content = "";
                            row.def.Content = "";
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
                        // With group-per-page on, the page ends before the next group header, so
                        // each group starts a new page.
                        if (printSelectionData.PrintGroupPerPage)
                        {
                            if (rows.Count > 0 && rows.Peek().IsGroup)
                            {
                                break;
                            }
                        }
                    }
                    container.Content = panel;
                    visuals.Add(templatecontrol);
                }
            }
            // The total is known only after all pages exist, so it is written back into each
            // page's data afterwards.
            foreach (Visual visual in visuals)
            {
                Control possibleTemplate = visual as Control;
                if (possibleTemplate != null)
                {
                    PrintablePageData data = possibleTemplate.DataContext as PrintablePageData;
                    if (data != null)
                    {
                        data.TotalPages = page;
                    }
                }
            }
            return visuals;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reload parameters from the drive.
        /// </summary>
        /// <returns>Always null.</returns>
        public Object Reload()
        {
            // The source is taken from the server; when it is null the current source is kept, but
            // the active state is still refreshed and updating still starts.
            IDriveParameterSource source = (IDriveParameterSource)m_Server.GetParameterSource(m_Channel, m_Drivenode);
            if (source != null)
            {
                if (DriveParameterSource != null)
                {
                    // The old source is unsubscribed and disposed before the new one is attached,
                    // so no events arrive from it any more.
                    DriveParameterSource.ConnectionChanged -= DriveParameterSourceConnectionChanged;
                    DriveParameterSource.Dispose();
                }
                DriveParameterSource = source;
                DriveParameterSource.ConnectionChanged += DriveParameterSourceConnectionChanged;
                SetUpGroups();
            }

            // The view's active state follows the server's current connection state for this
            // drive.
            View.IsActive = m_Server.DriveConnected(m_Channel, m_Drivenode);
            m_Server.GetDrive(m_Channel, m_Drivenode).StartUpdating();

            return null;
        }

        /// <summary>
        /// Must be called before use; it returns this instance so the caller can chain on it.
        /// </summary>
        internal DriveParameterBrowserViewModel_V2 OpenFrom(Guid windowId, string driveName, int channel, int drivenode)
        {
            m_DriveName = driveName;
            m_Channel = channel;
            m_Drivenode = drivenode;
            WindowId = windowId;


            IRepository repository = m_Container.Resolve(typeof(IRepository)) as IRepository;


            // Progress dialog with Reading Parameters text, closed at the end of the method
            // whether or not a source was loaded.
            ProgressDialog progressDialog = new ProgressDialog();

            progressDialog.CancelButtonVisibility = Visibility.Hidden;
            progressDialog.ProgressBarVisibility = Visibility.Hidden;
            progressDialog.CreateCustomWindow();
            progressDialog.Description = Core.Utils.InstanceContainer.Localization.GetTranslation("Reading Parameters ...");

            if (repository != null)
            {
                // The handler is attached only when Load returns a source.
                DriveParameterSource = (IDriveParameterSource)repository.Load(m_Channel, m_Drivenode);
                if (DriveParameterSource != null)
                {
                    DriveParameterSource.ConnectionChanged += DriveParameterSourceConnectionChanged;
                }
            }

            if (DriveParameterSource != null)
            {
                SetUpGroups();
                View.IsActive = m_Server.DriveConnected(channel, drivenode);

                // Live updating can be turned on only for sources whose type is Drive.
                if (DriveParameterSource.DriveProperties.SourceType == DataSourceType.Drive)
                {
                    View.CanEnableUpdating = true;
                }
            }

            if (progressDialog != null)
            {
                progressDialog.Close();
            }

            return this;
        }

        /// <summary>
        /// Reacts to the parameter source's connection events; view work for a shutdown goes
        /// through ThreadUtil.ExecuteInUiThread.
        /// </summary>
        private void DriveParameterSourceConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            if (e.EventType == ConnectionEventType.ConnectionShutdown)
            {
                ThreadUtil.ExecuteInUiThread(() =>
                                                     {
                                                         // On shutdown, polling stops and every row is
                                                         // hidden, then the view is refreshed to show the
                                                         // empty list.
                                                         view.StopPollingParameters();
                                                         foreach (BrowserParameterItem item in Parameters)
                                                         {
                                                             item.IsVisible = false;
                                                         }
                                                         view.RefreshView();
                                                     });
            }
            else if (e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                // A change in connected status triggers a full Reload, which re-reads the source
                // and updates the view's active state.
                Reload();
            }
            else if (e.EventType == ConnectionEventType.ConnectedStatusChanged)
            {
                View.IsActive = e.IsConnected;
            }
            else if (e.EventType == ConnectionEventType.ConnectionShutdown)
            {

                WindowManagerViewModel windowManagerService = m_Container.Resolve<IWindowManager>() as WindowManagerViewModel;
                if (windowManagerService != null)
                {
                    windowManagerService.CloseWindow(WindowId);
                }

            }
        }

        #endregion

        #region Event Handlers

        private void ViewSaveParameterSource(object sender, EventArgs e)
        {
            // The monitoring warning decides the outcome: Closed or Cancel ends without saving,
            // Stop halts the monitor and then saves, and NoOperation or Continue save straight
            // away.
            MonitorWarningOptions op = MonitoringWarningBackupRestore.ShowMonitoringWarning();
            switch (op)
            {
                case MonitorWarningOptions.NoOperation:
                case MonitorWarningOptions.Continue:
                    break;
                case MonitorWarningOptions.Closed:
                case MonitorWarningOptions.Cancel:
                    return;
                case MonitorWarningOptions.Stop:
                    InstanceContainer.MonitorModuleInstance.StopMonitor();
                    break;
            }

            var driveModel = m_Server.GetDrive(m_Channel, m_Drivenode).DriveModel;
            SaveParameterSource(new object());
        }


        #endregion
    }
}
