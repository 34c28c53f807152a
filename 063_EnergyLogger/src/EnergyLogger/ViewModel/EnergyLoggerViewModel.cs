/*
 * A WPF view model that attaches to a drive by channel and node, reads a descriptor file from the
 * server into a list of LoadAnalyzerItem entries, and fills those items with parameter names,
 * units, rounded values and description text from a parameter source. SetDataContextToView,
 * reached through AttachToDrive, resolves the view, records Channel and Node and subscribes to the
 * drive's authentication event. UpdateData must come after that, because ReadLoggerParamsFile
 * reads the file using the Channel and Node properties. f_LoggerDatas is shared state:
 * ReadLoggerParamsFile clears and rebuilds it, and UpdateData fills it in. Losing authentication
 * publishes a close request, connection changes toggle the view's active state, and GetVisuals
 * renders a print page that embeds a copy of the view.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Resources;
using Core.Lib.Utils;
using EnergyLogger.EndCaseViewModel.ParameterDescProvider;
using Core.Lib.ViewModel;
using Core.Lib.ViewModel.Events;
using Core.Modules.StatusWindow;
using Core.Utils;
using EnergyLogger.Properties;
using EnergyLogger.View;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace EnergyLogger.ViewModel
{
    public partial class EnergyLoggerViewModel : DependencyObject, IDriveViewModel, IViewModel, IDisposable, IPrintable
    {
        private readonly IUnityContainer f_unityContainer;
        private readonly ICustomLogger f_Logger;
        private readonly IDriveAdapterContainer f_DriveAdapterContainer;
        private readonly IEventAggregator f_EventAggregator;
        /// <summary>
        /// Rebuilt by ReadLoggerParamsFile and completed by UpdateData; GetLoggerDatas hands out
        /// this same instance, so callers see later changes.
        /// </summary>
        private readonly List<LoadAnalyzerItem> f_LoggerDatas;
        private readonly IServer f_server;
        private readonly IRepository f_repository;
        /// <summary>
        /// These three strings are read by CalcIndexes as dot-separated identifiers; they start
        /// from Resources defaults and UpdateData replaces each one only when a lookup in the drive
        /// properties returns a non-empty value.
        /// </summary>
        private string _Culture;
        private string _Culture_de_DE;
        private string _CultureAsUsed;
        /// <summary>
        /// Channel and node recorded by the last SetDataContextToView; ReadLoggerParamsFile and
        /// GetVisuals use them.
        /// </summary>
        private int _iDriveChannel;
        private IBaseDrive _iDrive;
        private string _ModuleName;
        private int _iDriveNode;
        /// <summary>
        /// Resolved anew by each SetDataContextToView; null until then.
        /// </summary>
        private IView _odataContextChild;
        /// <summary>
        /// Set either from the server (SetDataContextToView) or from the repository (UpdateData);
        /// only the repository path subscribes to ConnectionChanged.
        /// </summary>
        private IDriveParameterSource _iParameterSource;
        /// <summary>
        /// Makes a repeated Dispose a no-op.
        /// </summary>
        private bool _Disposed;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EnergyLoggerViewModel(IEventAggregator eventAggregator, IRepository repository, IUnityContainer unityContainer, IServer server, ICustomLogger customLogger, IDriveAdapterContainer driveAdapterContainer)
        {
            // Defaults are assigned first so the identifier fields are never null before
            // UpdateData runs.
            f_LoggerDatas = new List<LoadAnalyzerItem>();
            _Culture = Resources.CultureEnUS;
            _Culture_de_DE = Resources.CultureDeDE;
            _CultureAsUsed = Resources.CultureEnUS;
            zmSTJGCBZwHg0Ro3HX6(this);
            f_EventAggregator = eventAggregator;
            f_repository = repository;
            f_unityContainer = unityContainer;
            f_server = server;
            f_Logger = customLogger;
            f_DriveAdapterContainer = driveAdapterContainer;
        }

        #region IDriveViewModel Interface Implementation

        public int Channel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _iDriveChannel;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _iDriveChannel = value;
            }
        }

        public IBaseDrive Drive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _iDrive;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _iDrive = value;
            }
        }

        bool IDriveViewModel.IsBluetoothDrive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Both accessors throw, so this view model cannot be used as a Bluetooth drive
                // view.
                throw new NotSupportedException();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                throw new NotSupportedException();
            }
        }

        public string ModuleName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ModuleName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ModuleName = value;
            }
        }

        public int Node
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _iDriveNode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                _iDriveNode = value;
            }
        }

        public string SerializedState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Channel and node are taken from the view, not from this model's properties; no
                // view, or a view of another type, gives an empty string.
                var loggerView = View as EnergyLoggerView;
                if (loggerView == null)
                {
                    return string.Empty;
                }

                var status = new StatusDriveDTO();
                status.Channel = loggerView.Channel;
                status.DriveNode = loggerView.Node;
                return ClassSerializer.Serialize(status);
            }
        }

        public IView View
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _odataContextChild;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _odataContextChild = value;
            }
        }

        private IDriveParameterSource ParameterSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _iParameterSource;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _iParameterSource = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AttachToDrive(int channel, int node)
        {
            SetDataContextToView(channel, node);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DetachDrive()
        {
            // The drive is cast to IAuthenticatedDrive, so it must implement that interface;
            // unsubscribing stops close requests for a drive that has been released.
            if (Drive != null)
            {
                ((IAuthenticatedDrive)Drive).UserAuthenticationStateChanged -= DriveUserAuthenticationStateChanged;
                Drive = null;
            }
            // Runs even when no drive was attached, so the parameter source is always released.
            DetachDataSource();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<LoadAnalyzerItem> GetLoggerDatas()
        {
            // Returns the live list, not a copy.
            return f_LoggerDatas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDataContextToView(int channel, int driveNode)
        {
            // A new view instance is resolved on every call and receives channel and node before
            // any drive lookup.
            View = f_unityContainer.Resolve<EnergyLoggerView>();
            View.ModuleName = ModuleName;
            ((EnergyLoggerView)View).Channel = channel;
            ((EnergyLoggerView)View).Node = driveNode;
            // Releases the previous drive and parameter source before the new channel and node are
            // recorded.
            DetachDrive();
            Channel = channel;
            Node = driveNode;
            // The server may return null; the authentication handler is attached only for a real
            // drive.
            Drive = f_server.GetDrive(Channel, Node);
            if (Drive != null)
            {
                ((IAuthenticatedDrive)Drive).UserAuthenticationStateChanged += DriveUserAuthenticationStateChanged;
            }
            // This source is not subscribed to ConnectionChanged, so DetachDataSource removes a
            // handler that was never added, which has no effect.
            ParameterSource = f_server.GetParameterSource(Channel, Node);
            View.DataContext = this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateData(int channel, int driveNode)
        {
            // If the file cannot be read, nothing else changes; if parsing failed midway, the list
            // keeps the items parsed so far.
            if (!ReadLoggerParamsFile())
            {
                return;
            }

            // The file was read with the Channel and Node properties, but the repository load uses
            // the arguments.
            DetachDataSource();
            ParameterSource = f_repository.Load(channel, driveNode);
            if (ParameterSource == null)
            {
                return;
            }
            // Lets connection changes toggle View.IsActive; DetachDataSource removes the handler
            // again.
            ParameterSource.ConnectionChanged += ParameterSourceConnectionChanged;

            // Each lookup uses a key from GetLocalizedString; a null or empty result keeps the
            // current value, which is either a default or a value from an earlier call.
            string uri = f_DriveAdapterContainer.FindItem(ParameterSource.DriveProperties, null, GetLocalizedString(496));
            if (!string.IsNullOrEmpty(uri))
            {
                _Culture = uri;
            }
            uri = f_DriveAdapterContainer.FindItem(ParameterSource.DriveProperties, null, GetLocalizedString(540));
            if (!string.IsNullOrEmpty(uri))
            {
                _CultureAsUsed = uri;
            }
            uri = f_DriveAdapterContainer.FindItem(ParameterSource.DriveProperties, null, GetLocalizedString(584));
            if (!string.IsNullOrEmpty(uri))
            {
                _Culture_de_DE = uri;
            }

            double dDriveValueLimit = 0d;
            string t = "";
            string u = "";
            foreach (LoadAnalyzerItem lai in f_LoggerDatas)
            {
                // ii numbers each item's DataValue entries, starting at 1.
                int ii = 1;
                lai.Text = f_server.GetText(channel, driveNode, lai.TextID);
                // Each packed value holds two indexes: the high byte is i / 256 and the low byte
                // is i & 0xff; for example, 778 gives 3 and 10.
                foreach (ushort i in lai.Params)
                {
                    try
                    {
                        // A conversion failure, or a null view model, stores -1 as the value; the
                        // value is rounded to two decimals.
                        dDriveValueLimit = Convert.ToDouble(ParameterSource.GetParameterViewModel(i / 256, i & 0xff).Parameter.Value);
                        dDriveValueLimit = Math.Round(dDriveValueLimit, 2);
                    }
                    catch
                    {
                        dDriveValueLimit = -1;
                    }
                    // The null-conditional operator leaves name and unit null when no view model
                    // exists for the indexes.
                    t = ParameterSource.GetParameterViewModel(i / 256, i & 0xff)?.Parameter.Name;
                    u = ParameterSource.GetParameterViewModel(i / 256, i & 0xff)?.Parameter.Unit;
                    lai.ParData.Add(new DataValue() { Name = t, Unit = u, Value = dDriveValueLimit, ID = ii });
                    ii++;
                }
            }

            // j counts the amplitude logger items handled successfully. The first gets a name
            // label from _Culture, and the second gets value text from the other two identifiers.
            // Any later item matches no case and is left unchanged.
            int j = 1;
            ParameterViewModel pvm;
            foreach (LoadAnalyzerItem lai in f_LoggerDatas)
            {
                if (lai.Type != LoadAnalyzerItem.ConfigType.AmplitudeLogger)
                {
                    continue;
                }

                // j advances only on success, so after a failure the next amplitude item tries the
                // same case again.
                switch (j)
                {
                    case 1:
                        try
                        {
                            int k = 0;
                            int t2 = 0;
                            // Malformed identifiers give indexes 0 and 0; if the lookup then
                            // yields null, the dereference throws and the catch writes the
                            // fallback text.
                            CalcIndexes(_Culture, ref k, ref t2);
                            pvm = ParameterSource.GetParameterViewModel(k, t2);
                            lai.UnitDescription = pvm.Parameter.Name + " : ";
                            j++;
                        }
                        catch
                        {
                            lai.UnitDescription = "Wrong formated logger parameter ";
                        }
                        break;
                    case 2:
                        try
                        {
                            int k = 0;
                            int o = 0;
                            CalcIndexes(_CultureAsUsed, ref k, ref o);
                            pvm = ParameterSource.GetParameterViewModel(k, o);
                            // The value text is stored first and then extended below, so a throw
                            // in the second lookup replaces the whole description with the
                            // fallback.
                            lai.UnitDescription = pvm.Value;
                            k = 0;
                            o = 0;
                            CalcIndexes(_Culture_de_DE, ref k, ref o);
                            pvm = ParameterSource.GetParameterViewModel(k, o);
                            // Result: first parameter's value, localized text, second parameter's
                            // raw value, localized text.
                            lai.UnitDescription = lai.UnitDescription + GetLocalizedString(680) + pvm.Parameter.Value?.ToString() + GetLocalizedString(688);
                            j++;
                        }
                        catch
                        {
                            lai.UnitDescription = "Wrong formated logger parameter ";
                        }
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void DetachDataSource()
        {
            // Once the source is null, repeated calls do nothing.
            if (ParameterSource != null)
            {
                ParameterSource.ConnectionChanged -= ParameterSourceConnectionChanged;
                ParameterSource = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ParameterSourceConnectionChanged(object sender, ConnectionChangedEventArgs e)
        {
            // No view exists before SetDataContextToView, so events are dropped.
            if (View == null)
            {
                return;
            }
            // Only connected-state events change the view's active state; all other event types are
            // ignored.
            if (e.EventType != ConnectionEventType.ConnectedStatusChanged)
            {
                return;
            }
            View.IsActive = e.IsConnected;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DriveUserAuthenticationStateChanged(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // Only the loss of authentication publishes a close request, carrying this type and
            // the drive; detaching is left to whoever handles the request.
            if (!e.IsUserAuthenticated)
            {
                f_EventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>()
                    .Publish(new DriveViewModelCloseRequestedEventArgs(GetType(), e.Drive));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ReadLoggerParamsFile()
        {
            // Parses a line-based file. Lines with the comment prefix are skipped. Header lines
            // open a section, a line matching the section end closes it, and lines in between are
            // parameter lines.
            bool bRet = true;
            byte[] driveDescrData = null;
            string text = null;
            char[] cSeparator = new char[] { ',', ';' };
            string[] paramItems = null;
            char[] cSubSeparator = new char[] { '.', ';' };
            LoadAnalyzerItem.ConfigType ctype;
            string[] paramTextID = null;
            ushort a;
            ushort b;
            string[] paramHelp = null;
            ushort chn_param = 0;

            // Without a server, no file can be read.
            if (f_server == null)
            {
                return false;
            }

            try
            {
                // Read errors are only logged; the null data check below then returns false.
                f_server.ReadFile(Channel, Node, "", GetLocalizedString(708), out driveDescrData);
            }
            catch (Exception ex)
            {
                f_Logger.Error(ex.Message);
            }

            // With no data, the existing items remain untouched.
            if (driveDescrData == null)
            {
                return false;
            }

            // Clearing happens only after data is available, so a failed read keeps the previous
            // items.
            f_LoggerDatas.Clear();

            try
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(driveDescrData)))
                {
                    LoadAnalyzerItem lai = new LoadAnalyzerItem();
                    // -1 means outside a section, where parameter lines are ignored.
                    int nSection = -1;
                    // The initial end marker comes from GetLocalizedString; each header replaces
                    // it, and closing a section keeps the last marker.
                    string sectionEnd = GetLocalizedString(736);

                    while ((text = reader.ReadLine()) != null)
                    {
                        if (text.StartsWith(GetLocalizedString(776)))
                        {
                            continue;
                        }

                        if (text.StartsWith(sectionEnd))
                        {
                            nSection = -1;
                            // The current item is added on every end marker, whether or not a
                            // header filled it.
                            f_LoggerDatas.Add(lai);
                            lai = new LoadAnalyzerItem();
                            continue;
                        }

                        if (text.StartsWith(GetLocalizedString(782)))
                        {
                            // Header fields: [0] tag, [1] text id, [2] help text id, [3] section
                            // number. Headers with fewer than four fields are ignored and leave
                            // nSection unchanged.
                            paramHelp = text.Split(cSeparator);
                            if (paramHelp.Length < 4)
                            {
                                continue;
                            }
                            // Non-numeric fields throw, which ends parsing through the outer catch
                            // with false.
                            nSection = Convert.ToInt32(paramHelp[3]);
                            lai.TextID = Convert.ToUInt32(paramHelp[1]);
                            lai.TextHelpID = Convert.ToUInt32(paramHelp[2]);
                            // Section 1 marks an amplitude logger and section 2 a load analyser
                            // configuration; other numbers leave Type as it was.
                            if (nSection == 1)
                            {
                                lai.Type = LoadAnalyzerItem.ConfigType.AmplitudeLogger;
                            }
                            else if (nSection == 2)
                            {
                                lai.Type = LoadAnalyzerItem.ConfigType.LoadAnalyserConfig;
                            }
                            // The end marker for this section is the header's tag plus a localized
                            // suffix.
                            sectionEnd = paramHelp[0] + GetLocalizedString(788);
                            continue;
                        }

                        if (nSection <= -1)
                        {
                            continue;
                        }

                        ctype = lai.Type;
                        if (ctype == LoadAnalyzerItem.ConfigType.AmplitudeLogger)
                        {
                            // An amplitude logger entry spans three lines: parameter "a.b", start
                            // date, and one more line that is skipped.
                            paramTextID = text.Split(cSubSeparator);
                            if (paramTextID.Length < 2)
                            {
                                continue;
                            }
                            a = Convert.ToUInt16(paramTextID[0]);
                            b = Convert.ToUInt16(paramTextID[1]);
                            lai.Params.Add((ushort)(a * 256 + b));
                            // Adds the next nine parameters after the first, ten in all; for
                            // example, "3.10" gives 778, then 779 through 787.
                            for (int chIdx = 1; chIdx < 10; chIdx++)
                            {
                                lai.Params.Add((ushort)(a * 256 + (b + chIdx)));
                            }

                            // The second line holds the start date; end of file leaves StartDate
                            // unchanged and the loop then ends.
                            text = reader.ReadLine();
                            if (text == null)
                            {
                                continue;
                            }
                            paramTextID = text.Split(new char[] { '.', ';' });
                            if (paramTextID.Length >= 2 && paramTextID[0] != "-" && paramTextID[1] != "-")
                            {
                                // For example, "2.5" gives 2 * 256 + 5 = 517; a "-" in either
                                // field stores null instead.
                                lai.StartDate = Convert.ToUInt32(paramTextID[0]) * 256 + Convert.ToUInt32(paramTextID[1]);
                            }
                            else
                            {
                                lai.StartDate = null;
                            }

                            // The third line of an amplitude logger belongs to it as well; it
                            // is skipped so that it is not read as another parameter line.
                            reader.ReadLine();
                        }
                        else if (ctype == LoadAnalyzerItem.ConfigType.LoadAnalyserConfig)
                        {
                            paramItems = text.Split(cSubSeparator);
                            if (paramItems.Length < 2)
                            {
                                continue;
                            }
                            // A load analyser line contributes exactly one packed parameter; for
                            // example, "1.4" gives 260.
                            chn_param = (ushort)(Convert.ToUInt16(paramItems[0]) * 256 + Convert.ToUInt16(paramItems[1]));
                            lai.Params.Add(chn_param);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any conversion error abandons the remaining lines; items already added stay in
                // the list.
                bRet = false;
            }
            return bRet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalcIndexes(string language, ref int channelIdx, ref int paramIdx)
        {
            // Needs at least three dot-separated parts; the first is ignored and the next two
            // become the indexes, so "x.12.34" gives 12 and 34.
            string[] idStr = language.Split(new char[] { '.' });
            channelIdx = 0;
            paramIdx = 0;
            if (idStr.Length >= 3)
            {
                try
                {
                    channelIdx = Convert.ToInt32(idStr[1]);
                    paramIdx = Convert.ToInt32(idStr[2]);
                }
                catch
                {
                    // A non-numeric part resets both indexes to 0, the same result as too few
                    // parts.
                    channelIdx = 0;
                    paramIdx = 0;
                }
            }
        }

    #endregion

    #region IPrintable interface implementation

    [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Visual> GetVisuals(Size printableArea, string templateFile, string customData)
        {
            // Builds a single page from a XAML template, with header data and a copy of the logger
            // view.
            List<Visual> visuals = new List<Visual>();

            // Create and show a modeless "global" progress dialog.
            var dlgMessage = InstanceContainer.Localization.GetTranslation(TranslationToken.Resources_PrepareForPrinting);
            FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(dlgMessage, Visibility.Hidden, false);

            // get the printable page data
            var printablePageData = new PrintablePageData()
            {
                CustomInfo = customData
            };

            string driveName = "";
            string driveType = "";
            string driveModel = "";
            try
            {
                // A missing parameter source or drive throws here, and the catch sets all three
                // fields to the not-defined token; the model comes from a fresh server lookup, not
                // from Drive.
                driveName = ParameterSource.DriveProperties.Name;
                driveType = ParameterSource.DriveProperties.ProductFamily;
                driveModel = f_server.GetDrive(Channel, Node).GetDeviceInfo(DevInfoCode.PRD_TYPE).ValueString;
            }
            catch
            {
                driveName = TranslationToken.Resources_NotDefined;
                driveType = TranslationToken.Resources_NotDefined;
                driveModel = TranslationToken.Resources_NotDefined;
            }

            printablePageData.DriveName = driveName;
            printablePageData.DriveType = driveType;
            printablePageData.DriveModel = driveModel;
            printablePageData.DriveSerial = "";
            printablePageData.ReportName = TranslationToken.EndCaseEditorController_CaseSummary;
            printablePageData.IsFirstPage = true;
            printablePageData.PageNumber = 1;
            printablePageData.TotalPages = 1;
            // The user version is the entry assembly's version after a localized prefix.
            printablePageData.DriveUserVersion = TranslationToken.Resources_UserVersion + Assembly.GetEntryAssembly().GetName().Version.ToString();
            printablePageData.PrintDate = DateTime.Now;



            // create the visual
            using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
            {
                // The template's root must be a Control, or the cast throws.
                Control element = (Control)XamlReader.Load(stream);

                // set the DataContext and the Width/Height properties
                element.BeginInit();
                element.Width = printableArea.Width;
                element.Height = printableArea.Height;
                element.DataContext = printablePageData;
                element.EndInit();

                // call the Measure + Arrange + UpdateLayout, so that the output element 
                // is rendered immediately, when the visual is created
                element.Measure(printableArea);
                element.Arrange(new Rect(0, 0, printableArea.Width, printableArea.Height));
                element.UpdateLayout();

                // The placeholder is optional; without it, the page holds only header data.
                var toIntegrate = element.FindName("toIntegrate") as ContentControl;
                if (toIntegrate != null)
                {
                    // A separate view sharing the live DataContext is created because a WPF
                    // element can have only one parent, so the on-screen view cannot be placed
                    // into the page.
                    EnergyLoggerView f_viewCopy = new EnergyLoggerView() { Channel = ((EnergyLoggerView)View).Channel, Node = ((EnergyLoggerView)View).Node };
                    f_viewCopy.DataContext = ((EnergyLoggerView)View).DataContext;
                    try
                    {
                        f_viewCopy.Measure(new Size(toIntegrate.ActualWidth, toIntegrate.ActualHeight));
                        f_viewCopy.Arrange(new Rect(0, 0, toIntegrate.ActualWidth, toIntegrate.ActualHeight));
                        f_viewCopy.UpdateLayout();
                        // The Viewbox scales the copy to fit the placeholder.
                        Viewbox box = new Viewbox();
                        box.Child = f_viewCopy;

                        toIntegrate.Content = box;
                    }
                    catch
                    {
                        // On failure, the dialog is closed and the page is still returned without
                        // the copy.
                        FactoryInstanceContainer.ProgressDialog.Close();
                    }
                }

                // show the Output
                visuals.Add(element);
            }

            // Close the "global" progress dialog. The progress dialog was shown before creating the visual. 
            // Most likely this will be a time consuming operation, so that a progress dialog is of advantage for the user.
            FactoryInstanceContainer.ProgressDialog.Close();

            return visuals;
        }

    #endregion

    #region IDriveViewModel Interface Implementation

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDriveViewModel.AttachToBluetoothDrive(int channe, int node)
    {
        // Bluetooth attachment is not supported by this view model.
        throw new NotSupportedException();
    }

    #endregion

    #region IdisposableInterface implementation
    // Dispose() calls Dispose(true)
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
        Dispose(true);
    }

    // The bulk of the clean-up code is implemented in Dispose(bool)
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose(bool disposing)
    {
        // A second call returns immediately.
        if (_Disposed)
        {
            return;
        }
        // Only an explicit Dispose detaches the drive and parameter source.
        if (disposing)
        {
            DetachDrive();
        }
        _Disposed = true;
    }

    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetLocalizedString(int id)
    {
        // Maps a numeric id to a string through FontResources.FontCache; the file name, line
        // markers and property keys above all come from here.
        return FontResources.FontCache.fewsQD4pPJ(id);
    }
}
}
