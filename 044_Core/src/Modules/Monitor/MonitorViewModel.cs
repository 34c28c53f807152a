/*
 * Wraps a monitor view for the shell: Initialize resolves the view from the container, binds it to
 * this object, subscribes to parameter and skin events, and registers its serialized state with
 * the workspace manager. Most other members forward straight to that view, so Initialize must run
 * first; only PauseDataReading tolerates a missing view. For printing, GetVisuals gathers drive
 * details for every monitored signal, loads a XAML page template, and places a snapshot of the
 * monitor control into the template's print surface.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Markup;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Modules.Monitor.View;
using Core.Lib.UsageAnalytics;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Int32Rect = System.Windows.Int32Rect;
using Brush = System.Windows.Media.Brush;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Core.Modules.Monitor
{
    /// <summary>
    /// Implements IPrintable, whose print path is GetVisuals; all other public members are thin
    /// forwards to the single MonitorView created in Initialize.
    /// </summary>
    public class MonitorViewModel : IPrintable
    {
        private readonly IDispatcherProxy _dispatcherProxy;
        private readonly IEventAggregator _eventAggregator;
        private readonly IServer _opc;
        private readonly IUnityContainer _container;
        private readonly IUsageAnalyticsCollector _usageAnalyticsCollector;
        private readonly IWorkSpaceManager _wrksManager;
        private MonitorView _monitorView;

        /// <summary>
        /// Frees the native bitmap handle made by Bitmap.GetHbitmap in GetVisuals; the managed
        /// Bitmap does not release that handle on its own.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MonitorViewModel(IServer opc,
                                IEventAggregator e,
                                IUnityContainer container,
                                IWorkSpaceManager wrksManager,
                                IDispatcherProxy dispatcherProxy,
                                IUsageAnalyticsCollector usageAnalyticsCollector)
        {
            _eventAggregator = e;
            _opc = opc;
            _container = container;
            _wrksManager = wrksManager;
            _dispatcherProxy = dispatcherProxy;
            _usageAnalyticsCollector = usageAnalyticsCollector;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopMonitor()
        {
            // Unlike the other forwarding members, this call goes through the dispatcher proxy
            // instead of calling the view directly.
            _dispatcherProxy.Invoke(() => _monitorView.StopMonitor());
        }

        public bool IsMonitorRunning
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _monitorView.IsMonitorRunning; }
        }

        public bool? PauseDataReading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _monitorView?.PauseDataReading; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_monitorView != null)
                {
                    _monitorView.PauseDataReading = value;
                }
            }
        }

        public string SerializedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (string) _monitorView.SerializedState; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _monitorView.SerializedState = value; }
        }

        public IView View
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _monitorView; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize(string modulename)
        {
            // Every member that touches _monitorView depends on this assignment, so this method
            // has to be called before any of them.
            _monitorView = _container.Resolve<MonitorView>();

            // View bindings resolve against this view model.
            _monitorView.DataContext = this;

            // Register Monitor events
            _eventAggregator.GetEvent<WindowMonitorParameterAdd>().Subscribe(AddParameters, ThreadOption.PublisherThread, false);
            // All three skin size events share one handler. The skin name is ignored, and the
            // monitor font is reapplied from FontSizeEnum.Normal (ChangeFont ignores it).
            _eventAggregator.GetEvent<WindowSkinMediumSize>().Subscribe(WindowSkinChanged, ThreadOption.PublisherThread, false);
            _eventAggregator.GetEvent<WindowSkinOverSize>().Subscribe(WindowSkinChanged, ThreadOption.PublisherThread, false);
            _eventAggregator.GetEvent<WindowSkinNormal>().Subscribe(WindowSkinChanged, ThreadOption.PublisherThread, false);

            // The lambda reads SerializedState each time the manager calls it, so it always
            // returns the view's current state and not a copy taken here.
            _wrksManager.Register(modulename, () => SerializedState);

            _opc.GetDrives();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InitialiseMonitor()
        {
            return _monitorView.InitialiseMonitor();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddParameters(List<ParameterBaseDTO> parameters)
        {
            _monitorView.AddParameters(parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WindowSkinChanged(string skin)
        {
            _monitorView.ChangeFont(FontSizeEnum.Normal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShutDown()
        {
            _monitorView.ShutDown();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanClose()
        {
            return _monitorView.CanClose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LockMonitor(bool lockState)
        {
            return _monitorView.LockMonitor(lockState);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime)
        {
            return _monitorView.ShowDataloggerData(sampleInterval_us, ref conf, ref samplesets, startTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrivesReconnected()
        {
            _monitorView.DrivesReconnected();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOnlineMode()
        {
            _monitorView.SetOnlineMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetOfflineMode()
        {
            _monitorView.SetOfflineMode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private PrintablePageData GeneratePrintablePageData(string customInfo, List<string> driveNames, List<string> driveTypes, List<string> driveModels, List<string> driveSerialNumbers)
        {
            // Each list is de-duplicated on its own and joined with newlines. For names [A, A, B]
            // and types [X, X, X], DriveName becomes "A\nB" while DriveType is just "X", so the
            // lines of the fields no longer match up drive by drive.
            return new PrintablePageData()
            {
                CustomInfo = customInfo,
                DriveName = string.Join("\n", driveNames.Distinct()),
                DriveType = string.Join("\n", driveTypes.Distinct()),
                DriveModel = string.Join("\n", driveModels.Distinct()),
                DriveSerial = string.Join("\n", driveSerialNumbers.Distinct()),
                ReportName = "",
                IsFirstPage = true,
                PageNumber = 1,
                TotalPages = 1,
                DriveUserVersion = "Drive User Version: " + Assembly.GetEntryAssembly().GetName().Version,
                PrintDate = DateTime.Now
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetDriveDataForPrintView(out List<string> driveTypes, out List<string> driveModels, out List<string> driveSerialNumbers)
        {
            // All three out lists are assigned before any early return, so callers always get
            // non-null lists, even when there are no signals.
            var driveNames = new List<string>();
            driveTypes = new List<string>();
            driveModels = new List<string>();
            driveSerialNumbers = new List<string>();
            var signalList = GetSignalsForPrintView();

            if ((signalList == null) || (signalList.Count <= 0))
            {
                // Return empty driveNames list
                return driveNames;
            }

            // One entry per signal, so a drive that serves several signals is added several times.
            // GeneratePrintablePageData later removes those repeats with Distinct.
            foreach (var signal in signalList)
            {
                var tmpDrive = _opc.GetDrive(signal.Channel, signal.Node); 
                driveNames.Add(tmpDrive.Name);
                driveTypes.Add(tmpDrive.Type);
                driveModels.Add(tmpDrive.DriveModel);
                // The serial entry becomes null when the drive has no serial number info. The
                // lists still stay the same length.
                driveSerialNumbers.Add(tmpDrive.GetDeviceInfo(DevInfoCode.SERIAL)?.ValueString);
            }

            return driveNames;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual List<MonCtrlLib.ISignal> GetSignalsForPrintView()
        {   
            // Virtual so a subclass can supply the signal list. It yields null if the view is not
            // a MonitorView or has no monitor instance, and GetDriveDataForPrintView treats that
            // as no drives.
            return (View as MonitorView)?.MonitorInstance?.Signals;
        }

        /// <summary>
        /// Gets the visuals for Monitor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            // Holds at most one visual, and stays empty if the template has no PART_PrintSurface.
            List<Visual> retval = new List<Visual>();

            var drives = GetDriveDataForPrintView(
                                                     out List<string> driveTypes,
                                                     out List<string> driveModels,
                                                     out List<string> driveSerialNumbers);

            var pageData = GeneratePrintablePageData(
                                                        customData,
                                                        drives,
                                                        driveTypes,
                                                        driveModels,
                                                        driveSerialNumbers);

            // FileMode.Open throws if the template file does not exist, and the template must load
            // as a Control or the cast below throws.
            using (FileStream stream = new FileStream(templateFile, FileMode.Open, System.IO.FileAccess.Read))
            {
                System.Windows.Controls.Control userControl = (System.Windows.Controls.Control)XamlReader.Load(stream);
                // BeginInit/EndInit batch the size and data context settings into one
                // initialization.
                userControl.BeginInit();
                userControl.Width = printableArea.Width;
                userControl.Height = printableArea.Height;
                userControl.DataContext = pageData;
                userControl.EndInit();

                // The loaded control is not hosted in any window, so this explicit layout pass is
                // what gives it its size before printing.
                userControl.Measure(printableArea);
                userControl.Arrange(new Rect(0, 0, printableArea.Width, printableArea.Height));
                userControl.UpdateLayout();

                // The snapshot is only taken when the template names a ContentControl
                // PART_PrintSurface; otherwise nothing is added, but the analytics event below is
                // still sent.
                if (userControl.FindName("PART_PrintSurface") is ContentControl printablesurface)
                {
                    // The monitor is a Windows Forms control with integer pixel sizes, and those
                    // sizes set both the bitmap and the rectangle that shows it.
                    MonCtrlLib.MonitorControl host = _monitorView.MonitorInstance;

                    Rectangle rect = new Rectangle()
                        { Width = host.Width, Height = host.Height, };
                    rect.Measure(new System.Windows.Size(host.Width, host.Height));
                    rect.Arrange(new Rect(0, 0, host.Width, host.Height));
                    rect.UpdateLayout();

                    // System.Drawing.Bitmap throws an ArgumentException when the width or height
                    // is zero, so a monitor of zero size fails here.
                    Bitmap bitmap = new Bitmap(host.Width, host.Height);
                    host.DrawToBitmap(
                        bitmap,
                        new System.Drawing.Rectangle(0, 0, host.Width, host.Height));

                    // The finally block frees the handle even when conversion fails, and it is
                    // freed right after the BitmapSource is created.
                    IntPtr hBitmap = bitmap.GetHbitmap();
                    BitmapSource bitmapSource;
                    try
                    {
                        bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                            hBitmap,
                            IntPtr.Zero,
                            new Int32Rect(0, 0, host.Width, host.Height),
                            BitmapSizeOptions.FromWidthAndHeight(host.Width, host.Height));
                    }
                    finally
                    {
                        DeleteObject(hBitmap);
                    }

                    // UniformToFill keeps the aspect ratio and covers the whole rectangle, which
                    // already has the snapshot's exact size.
                    rect.Fill = new ImageBrush(bitmapSource)
                            {Stretch = System.Windows.Media.Stretch.UniformToFill};

                    // Once the BitmapSource has been made, the System.Drawing bitmap is no longer
                    // needed here, so it is disposed.
                    bitmap.Dispose();
                    bitmap = null;

                    // The Viewbox scales the host-sized rectangle to whatever space the template's
                    // print surface gives it.
                    Viewbox viewbox = new Viewbox
                    {
                        Child = rect
                    };

                    printablesurface.Content = viewbox;

                    retval.Add(userControl);
                }
            }

            // Sent on every call, whether or not a visual was produced.
            _usageAnalyticsCollector.PublishEventData("ModulePrintViewCreated", null, null);

            return retval;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenFile()
        {
            _monitorView.OpenFile();
        }
    }
}
