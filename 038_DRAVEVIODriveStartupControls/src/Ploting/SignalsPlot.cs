/*
 * A Windows Forms plot control that extends PlotWithMonitoring with a context menu for adding
 * signals, clearing the plot and editing plot properties. It registers itself with an add-signal
 * manager on construction and unregisters on dispose. After Initialize hooks the device
 * connectivity events, the connection state and the monitoring state together decide whether
 * signals can be added. Sampling interval, buffer size and X-axis length are saved as string
 * custom properties and read back after deserialization. Deserialization stops monitoring, clears
 * the plot, fills in parameter addresses that older items lack, and sends UI updates to the GUI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class SignalsPlot : PlotWithMonitoring, INotifyPropertyChanged, ISignalsPlot, IPlotView, IMaskControl
    {
        /// <summary>
        /// The three menu items are created by the SpecificMenuItems getter. They are null for a
        /// plot built with the parameterless constructor and again after Dispose, so the members
        /// that use them null-check first.
        /// </summary>
        private ToolStripMenuItem mi_addSignal;
        private ToolStripMenuItem mi_clear;
        private ToolStripMenuItem mi_plotProperties;
        /// <summary>
        /// Starts at 0 and is changed only through the SamplingInterval setter or by restoring a
        /// saved value.
        /// </summary>
        private int _samplingInterval;
        private IAddSignalManager _signalManager;
        /// <summary>
        /// Stays null until Initialize runs; it is passed unchanged to the signal manager when the
        /// user adds a signal.
        /// </summary>
        private IParametersSelector _parametersSelector;

        public virtual event PropertyChangedEventHandler PropertyChanged;

        // For the designer and the components that create plots generically (new()).
        public SignalsPlot()
        {
        }

        /// <summary>
        /// Every dependency is stored before the menu is built and the plot is registered. By the
        /// time the manager can see this plot, its fields are all set.
        /// </summary>
        public SignalsPlot(IAddSignalManager addSignalManager, System.IO.Abstractions.IFileSystem fileSystem, ISignalsPlotSubscriptionManager plotSubscriptionManager, DRAVEVIO.DriveStartup.WizardEngine.IUIService uiService, IDeviceConnectivityService deviceConnectivityService, DRAVEVIO.DriveStartup.IMemoryInterruptManager memoryInterruptManager, IPlotSerializationManager plotSerializationManager, DRAVEVIO.DriveStartup.IMemoryUtils memoryUtils, IDSLoggerManager loggerManager)
        {
            _signalManager = addSignalManager;
            m_fileSystem = fileSystem;
            m_plotSubscriptionManager = plotSubscriptionManager;
            m_uiService = uiService;
            m_deviceConnectivityService = deviceConnectivityService;
            m_memoryInterruptManager = memoryInterruptManager;
            m_serializationManager = plotSerializationManager;
            m_memoryUtils = memoryUtils;
            LoggerManager = loggerManager;
            // SpecificMenuItems is read only once, here. A second read would create new items and
            // orphan the first set with their Click handlers.
            AddMenuItems(SpecificMenuItems);
            _signalManager.RegisterPlot(this);
        }


        /// <summary>
        /// Write-only, and it goes straight to the Add Signals menu item. It therefore needs the
        /// menu built by the full constructor.
        /// </summary>
        public virtual bool AddingSignalsEnabled
        {
            set { mi_addSignal.Enabled = value; }
        }

        /// <summary>
        /// Has no change event of its own. The SamplingInterval setter raises "IsRunning" so that
        /// bindings re-read it.
        /// </summary>
        public virtual bool IsRunning
        {
            get
            {
                return MonitoringEnabled;
            }
        }

        public virtual int SamplingInterval
        {
            get { return _samplingInterval; }
            set
            {
                // Setting the current value again does nothing: no notifications are raised and
                // the subscription is not touched.
                if (_samplingInterval != value)
                {
                    _samplingInterval = value;
                    OnPropertyChanged("IsRunning");
                    OnPropertyChanged("SamplingInterval");
                    // The subscription is updated only while monitoring runs. When stopped, the
                    // new interval is simply used the next time monitoring starts.
                    if (IsRunning)
                    {
                        m_plotSubscriptionManager.UpdateSubscription(value);
                    }
                    PropertyChanged.Raise(this, new PropertyChangedEventArgs("SamplingInterval"));
                }
            }
        }

        /// <summary>
        /// Each read builds new items, overwrites the three fields and attaches the Click handlers.
        /// </summary>
        private IEnumerable<ToolStripItem> SpecificMenuItems
        {
            get
            {
                mi_addSignal = new ToolStripMenuItem {Text = Translator.Translate("FormAddSignals_Title")};
                mi_addSignal.Click += mi_addSignal_Click;

                mi_clear = new ToolStripMenuItem {Text = Translator.Translate("Controls_PlotSignal_MenuItemClear"), Image = Properties.Resources.clear};
                mi_clear.Click += mi_clear_Click;
                                    
                mi_plotProperties = new ToolStripMenuItem{Text = Translator.Translate("Controls_PlotSignal_MenuItemProperties")};
                mi_plotProperties.Click += mi_plotProperties_Click;

                return new ToolStripItem[] { mi_addSignal, mi_clear, new ToolStripSeparator(), mi_plotProperties };
            }
        }

        public virtual void DeserializePlot(string dataFilePath)
        {
            // DeserializeFrom is passed as a deferred call, so DeserializeWith can stop and clear
            // the plot before the file is read.
            DeserializeWith(() => DeserializeFrom(dataFilePath));
        }

        /// <summary>
        /// Monitoring is switched off before the events are detached and the subscription is
        /// released. The null checks let a plot that was never given services be destroyed without
        /// failing.
        /// </summary>
        public virtual void Destroy()
        {
            MonitoringEnabled = false;

            var deviceConnectivityService = m_deviceConnectivityService;
            if (deviceConnectivityService != null)
            {
                deviceConnectivityService.ConnectionStatusChanged -= DeviceConnectivityService_OnConnectionStatusChanged;
                deviceConnectivityService.Disconnecting -= DeviceConnectivityService_OnDisconnecting;
            }

            if (m_plotSubscriptionManager != null)
            {
                m_plotSubscriptionManager.ReleaseSubscribtion();
            }
            ClearDataItems();
        }

        public virtual void Initialize(IParametersSelector parametersSelector)
        {
            // Removing each handler before adding it means repeated Initialize calls leave exactly
            // one subscription per event.
            m_deviceConnectivityService.ConnectionStatusChanged -= DeviceConnectivityService_OnConnectionStatusChanged;
            m_deviceConnectivityService.ConnectionStatusChanged += DeviceConnectivityService_OnConnectionStatusChanged;

            m_deviceConnectivityService.Disconnecting -= DeviceConnectivityService_OnDisconnecting;
            m_deviceConnectivityService.Disconnecting += DeviceConnectivityService_OnDisconnecting;

            _parametersSelector = parametersSelector;

            // Runs after the selector is stored so that the menu state matches the current
            // connection right away.
            UpdateAddingSignalsEnabled();
        }

        public override void InitializeComponentText()
        {
            // Dispose nulls the menu items, and a disposed control must not be touched, so this
            // returns early.
            if (IsDisposed) return;

            base.InitializeComponentText();

            if (mi_addSignal != null)
                mi_addSignal.Text = Translator.Translate("FormAddSignals_Title");

            if (mi_clear != null)
                mi_clear.Text = Translator.Translate("Controls_PlotSignal_MenuItemClear");

            if (mi_plotProperties != null)
                mi_plotProperties.Text = Translator.Translate("Controls_PlotSignal_MenuItemProperties");
        }

        public virtual void Mask(string message)
        {
        }

        /// <summary>
        /// The base texts are refreshed even when the plot is disposed or disconnected. Per-item
        /// device lookups only happen while connected.
        /// </summary>
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();
            if (IsDisposed)
                return;

            if (!m_deviceConnectivityService.IsConnectedToDevice)
                return;
            
            foreach (var dataItem in ReadOnlyDataItems)
            {
                var dataItemTranslationEntry = dataItem.FetchSignalTranslationPropertyName();

                // Items that already have a config-package translation for their signal entry keep
                // it and are not queried on the device.
                if (
                    dataItem.ConfigpkgTranslations.Any(
                        x => string.Equals(x.TranslationId, dataItemTranslationEntry)))
                {
                    continue;
                }

                try
                {
                    var parameterPresence = m_deviceConnectivityService.ParameterPresenceAndDescription(dataItem.ParameterAddress);
                    
                    // The display name is replaced only when the device reports the parameter as
                    // present and gives a non-blank description. For example, a unified address
                    // "P1.2" with description "Speed" gives "P1.2 (Speed)".
                    if (parameterPresence != null &&
                        parameterPresence.Item1 &&
                        !string.IsNullOrWhiteSpace(parameterPresence.Item2))
                    {
                        dataItem.DisplayName =
                            string.Format("{0} ({1})", dataItem.ParameterAddress.UnifiedForm, parameterPresence.Item2);

                        // Clears the cached translated name so the new DisplayName is used on the
                        // next refresh.
                        dataItem.ResetTranslatedDisplayName();
                    }

                    dataItem.RefreshTranslatedTexts();
                }
                catch (Exception exception)
                {
                    //  exception could remains from not loaded extension. Just log it and continue 
                    if (exception is ChannelNotFoundException)
                        continue;

                    // Any other exception is logged with the parameter's relative address, and the
                    // loop moves on to the next item.
                    LoggerManager.LogInformation(string.Format("{0}. Prameter is {1}", exception.Message, dataItem.ParameterAddress.RelativeAddress));
                }
            }
        }

        /// <summary>
        /// Resumes monitoring only after a fake pause. The finally block clears the flag on every
        /// path, including an empty plot or an exception, so a second call does nothing.
        /// </summary>
        public virtual void RestorePlot()
        {
            if (IsDisposed)
                return;

            if (!FakeMonitoringPause)
                return;

            try
            {
                if (ReadOnlyDataItems.Count == 0)
                    return;

                // The interval comes from the signal manager, not from this plot's
                // SamplingInterval property.
                var samplingInterval = _signalManager.CalculateSamplingInterval();
                m_plotSubscriptionManager.RestartPlotMonitoring(ReadOnlyDataItems, samplingInterval);
                StartMonitoring(string.Empty);
                MonitoringEnabled = true;
            }
            finally
            {
                FakeMonitoringPause = false;
            }
        }
        
        public override void SerializeTo(string dataFilePath)
        {
            // These three keys are the ones AddSerializationValues looks for after loading. Values
            // are written with ToString and parsed back with Convert.ToInt32.
            var serializeArgument = new Dictionary<string, string>
            {
                { XSerializationNameProvider.SamplingInterval, SamplingInterval.ToString() },
                { XSerializationNameProvider.BufferSize, this.GetBufferSize().ToString() },
                { XSerializationNameProvider.XRange, XAxisLength.ToString() }

            };

            SerializeTo(dataFilePath, serializeArgument);
        }

        public virtual void UnMask()
        {
        }

        protected override void Deserialize(DeserializeArgument argument)
        {
            // A missing file is ignored silently, and the plot keeps its current content.
            if (!m_fileSystem.File.Exists(argument.Filename))
            {
                return;
            }
            DeserializePlot(argument.Filename);
        }

        protected override void Dispose(bool disposing)
        {
            // A guard against repeated disposal, because the menu items are nulled after the first
            // pass.
            if (IsDisposed) return;

            try
            {
                if (mi_addSignal != null)
                {
                    mi_addSignal.Click -= mi_addSignal_Click;
                    mi_addSignal.Dispose();
                    mi_addSignal = null;
                }
                if (mi_clear != null)
                {
                    mi_clear.Click -= mi_clear_Click;
                    mi_clear.Dispose();
                    mi_clear = null;
                }
                if (mi_plotProperties != null)
                {
                    mi_plotProperties.Click -= mi_plotProperties_Click;
                    mi_plotProperties.Dispose();
                    mi_plotProperties = null;
                }

                // The menu items are released whatever the value of disposing. Unregistering from
                // the signal manager happens only on an explicit dispose.
                if (disposing)
                {
                    _signalManager.UnRegisterPlot(this);
                }
            }
            finally
            {
                // Runs in finally so that base cleanup still happens if detaching or disposing a
                // menu item throws.
                base.Dispose(disposing);
            }
        }

        protected override void Serialize(SerializeArgument argument)
        {
            SerializeTo(argument.Filename);
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first so that an unsubscribe between the null check and the
            // call cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        //---------------------------------------------SerializationImplement
        private void DeserializeWith(Func<PlotDeserializationResult> deserialize)
        {
            // Monitoring is stopped and the plot emptied before anything is read. If the result is
            // Empty, the plot stays cleared.
            if (MonitoringEnabled)
            {
                this.InvokeOnGui(() => MonitoringEnabled = false);
            }

            ClearWholePlot();

            PlotDeserializationResult result = deserialize();

            if (result == PlotDeserializationResult.Empty) return;

            if (result.Items != null)
            {
                // Items saved without a ParameterAddress are treated as LiveDataItem, and the
                // address is parsed from DataBinding. Items whose binding does not parse are still
                // added, just without an address.
                foreach (var dataItem in result.Items.Where(d => d.ParameterAddress == null))
                {
                    //--previous releases>3.0 it was bindding Value with DataItem
                    ParameterAddress parameterAddress;
                    if (!ParameterAddress.TryParse(((LiveDataItem)dataItem).DataBinding, out parameterAddress)) continue;
                    dataItem.ParameterAddress = parameterAddress;
                }

                this.InvokeOnGui(() => AddRangeDataItems(result.Items));
            }

            this.InvokeOnGui(() => SetTitle(result.MetaData.Title));

            // Comments and Stamp are assigned on the calling thread, while the title, items and
            // viewport go through InvokeOnGui.
            Comments = result.MetaData.Comments;
            Stamp = result.MetaData.Stamp;
            AddSerializationValues(this, result.MetaData);

            // The viewport is restored only when the file contains it; otherwise the default view
            // from adding the items remains.
            if (result.MetaData.VieportSettings != null)
            {
                this.InvokeOnGui(() =>
                {
                    var vieportSettings = result.MetaData.VieportSettings;
                    ApplyHorizontalPlotView(vieportSettings.ViewXMin, vieportSettings.ViewXMax);
                    ApplyVerticalPlotView(vieportSettings.ViewYMin, vieportSettings.ViewYMax);
                });
            }
        }

        private void DeviceConnectivityService_OnConnectionStatusChanged(object sender, EventArgs e)
        {
            UpdateAddingSignalsEnabled();
        }

        private void DeviceConnectivityService_OnDisconnecting(object sender, EventArgs e)
        {
            // The shutdown is queued with BeginInvokeOnGui rather than run inline in the
            // disconnect handler.
            if (MonitoringEnabled)
            {
                this.BeginInvokeOnGui(DisableMonitoring);
            }
        }

        private void DisableMonitoring()
        {
            MonitoringEnabled = false;
        }

        private void UpdateAddingSignalsEnabled()
        {
            this.BeginInvokeOnGui(RefreshAddingSignalsEnabled);
        }

        /// <summary>
        /// Monitoring takes priority: while it runs, adding stays disabled even when connected.
        /// Otherwise the menu follows the connection state.
        /// </summary>
        private void RefreshAddingSignalsEnabled()
        {
            if (MonitoringEnabled)
            {
                AddingSignalsEnabled = false;
                return;
            }

            AddingSignalsEnabled = m_deviceConnectivityService.IsConnectedToDevice;
        }

        private void SubscribeToMonitoringEvents()
        {
            MonitoringStarted += PlotWithMonitoring_OnMonitoringStarted;
            MonitoringStoped += PlotWithMonitoring_OnMonitoringStoped;
        }

        private void mi_addSignal_Click(object sender, EventArgs e)
        {
            AddSignalToPlot();
        }

        private void AddSignalToPlot()
        {
            _signalManager.AddSignalToPlot(this, _parametersSelector);
        }

        private void mi_clear_Click(object sender, EventArgs e)
        {
            Clear();
            // Clearing counts as a user view change, so listeners of OnViewChangedByUser hear
            // about it as they would for a dialog edit.
            OnViewChangedByUser();
        }

        private void PlotWithMonitoring_OnMonitoringStarted(object sender, MonitoringEventArgs e)
        {
            // Makes the plots that are already running sample at least as slowly as the interval
            // the manager now requires.
            var samplingInterval = _signalManager.CalculateSamplingInterval();
            _signalManager.ChangeSamplingIntervalForRunningPlotsToAtLeast(samplingInterval);
            // After a fake pause, the subscription is not started here, because RestorePlot has
            // already restarted it with RestartPlotMonitoring.
            if (!e.FakeMonitoringPause)
            {
                m_plotSubscriptionManager.PlotMonitoringStarted(ReadOnlyDataItems, SamplingInterval, true);
            }
            AddingSignalsEnabled = false;
        }

        private void PlotWithMonitoring_OnMonitoringStoped(object sender, MonitoringEventArgs e)
        {
            // Records when monitoring stopped; this Stamp is also saved with the plot metadata.
            Stamp = DateTime.Now;
            m_plotSubscriptionManager.ReleaseSubscribtion();
            AddingSignalsEnabled = true;
        }
        
        private void mi_plotProperties_Click(object sender, EventArgs e)
        {
            using (var plotForm = new PlotPropertiesDialog())
            {
                // The dialog's lower limit is the interval the manager computes for this
                // particular plot.
                plotForm.MinimalSamplingInterval = _signalManager.CalculateSamplingInterval(this);
                plotForm.SamplingInterval = SamplingInterval;
                plotForm.PlotBufferSize = this.GetBufferSize();
                plotForm.XAxisLenght = XAxisLength;

                // Nothing is applied unless the dialog returns OK.
                if (plotForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                this.SetBufferSize(plotForm.PlotBufferSize);
                XAxisLength = plotForm.XAxisLenght;
                // Assigned last, through the setter, so a changed value raises notifications and
                // updates a running subscription.
                SamplingInterval = plotForm.SamplingInterval;

                OnViewChangedByUser();
            }
        }

        /// <summary>
        /// Takes a Plot but casts it to SignalsPlot. If metadata has no custom properties, every
        /// setting keeps its current value.
        /// </summary>
        private static void AddSerializationValues(Plot plot, PlotMetadata metadata)
        {
            var signalsPlot = (SignalsPlot)plot;

            if (metadata.CustomPropertiesAsString == null)
            {
                return;
            }

            signalsPlot.InvokeOnGui(() =>
            {
                string samplingInterval;
                // Each key is optional and applied on its own. A saved "200" becomes
                // SamplingInterval 200 through the setter, with its change notifications.
                if (metadata.CustomPropertiesAsString.TryGetValue(XSerializationNameProvider.SamplingInterval, out samplingInterval))
                {
                    // Each setting is queued separately with BeginInvokeOnGui instead of being set
                    // inside the enclosing InvokeOnGui call.
                    signalsPlot.BeginInvokeOnGui(p => p.SamplingInterval = Convert.ToInt32(samplingInterval));
                }

                string bufferSize;
                if (metadata.CustomPropertiesAsString.TryGetValue(XSerializationNameProvider.BufferSize, out bufferSize))
                {
                    signalsPlot.BeginInvokeOnGui(p => p.SetBufferSize(Convert.ToInt32(bufferSize)));
                }

                string xRange;
                if (metadata.CustomPropertiesAsString.TryGetValue(XSerializationNameProvider.XRange, out xRange))
                {
                    signalsPlot.BeginInvokeOnGui(p => p.XAxisLength = Convert.ToInt32(xRange));
                }
            });
        }

        #region Implementation of IPlotView

        /// <summary>
        /// Explicit interface implementation that exposes the control's Name to IPlotView callers.
        /// </summary>
        string IPlotView.Name
        {
            get { return Name; }
        }

        #endregion

    }
 }
