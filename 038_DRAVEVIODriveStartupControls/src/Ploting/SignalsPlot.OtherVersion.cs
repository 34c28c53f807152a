/*
 * Adds plot-specific behaviour to a monitoring plot control: a context menu for adding signals,
 * clearing the plot and editing properties; saving and loading plot files with the sampling
 * interval, buffer size and X-axis length kept as custom metadata; and reacting to device
 * connection changes. Initialize must run with a parameters selector before device events update
 * the menu, and Destroy undoes those hooks and releases the subscription. Monitoring start and
 * stop events drive the subscription manager and switch signal adding off while running and back
 * on afterwards. Loading first stops monitoring and clears the plot, then restores items, title,
 * comments, stamp, custom properties and viewport, marshalling UI changes to the GUI thread.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public partial class SignalsPlot : PlotWithMonitoring, INotifyPropertyChanged, ISignalsPlot, IPlotView, IMaskControl
    {
        /// <summary>
        /// These translation ids are used both when the menu items are built and when
        /// InitializeComponentText retranslates them after a language change.
        /// </summary>
        private const string AddSignalTranslationId = "SignalPlot_ContextMenu_AddSignal";
        private const string ClearPlotTranslationId = "SignalPlot_ContextMenu_ClearPlot";
        private const string PropertiesTranslationId = "SignalPlot_ContextMenu_Properties";
        /// <summary>
        /// Serves as both the metadata key in saved files and a property name raised on change; the
        /// three metadata keys must match between SerializeTo and ApplyCustomProperties, or saved
        /// values are ignored on load.
        /// </summary>
        private const string SamplingIntervalKey = "SamplingInterval";
        private const string SamplingIntervalChangedPropertyName = "SamplingIntervalChanged";
        private const string PlotBufferSizeKey = "PlotBufferSize";
        private const string XAxisLengthKey = "XAxisLength";
        private const string ParameterAddressWithDescriptionFormat = "{0} - {1}";
        private const string ParameterLoadFailedFormat = "Loading of the parameter description failed: {0} ({1})";

        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Write-only; it only toggles the add-signal menu item, so it needs the item created by
        /// SpecificMenuItems to exist.
        /// </summary>
        public virtual bool AddingSignalsEnabled
        {
            set { m_modifySignalContextMenuItem.Enabled = value; }
        }

        public virtual bool IsRunning
        {
            get { return MonitoringEnabled; }
        }

        /// <summary>
        /// Equal values return early, so assigning the current interval raises no notifications and
        /// leaves the subscription alone. While monitoring runs, the subscription manager gets the
        /// new interval at once; otherwise the value takes effect at the next start, because
        /// OnMonitoringStarted passes SamplingInterval.
        /// </summary>
        public virtual int SamplingInterval
        {
            get { return m_samplingInterval; }
            set
            {
                if (m_samplingInterval == value)
                {
                    return;
                }

                m_samplingInterval = value;
                OnPropertyChanged(SamplingIntervalChangedPropertyName);
                OnPropertyChanged(SamplingIntervalKey);

                if (IsRunning)
                {
                    m_plotSubscriptionManager.UpdateSubscription(value);
                }

                EventsExtensions.Raise<PropertyChangedEventArgs>(PropertyChanged, this, new PropertyChangedEventArgs(SamplingIntervalKey));
            }
        }

        /// <summary>
        /// Each read creates new item instances and stores them in the fields that the rest of the
        /// class toggles, retranslates and disposes.
        /// </summary>
        private IEnumerable<ToolStripItem> SpecificMenuItems
        {
            get
            {
                m_modifySignalContextMenuItem = new ToolStripMenuItem() {Text = Translator.Translate(AddSignalTranslationId)};
                m_modifySignalContextMenuItem.Click += OnAddSignalClick;

                m_clearPlotContextMenuItem = new ToolStripMenuItem() {Text = Translator.Translate(ClearPlotTranslationId), Image = Properties.Resources.clear};
                m_clearPlotContextMenuItem.Click += OnClearPlotClick;

                m_propertiesContextMenuItem = new ToolStripMenuItem() {Text = Translator.Translate(PropertiesTranslationId)};
                m_propertiesContextMenuItem.Click += OnPropertyChangeActionPerformed;

                return new ToolStripItem[] {m_modifySignalContextMenuItem, m_clearPlotContextMenuItem, new ToolStripSeparator(), m_propertiesContextMenuItem};
            }
        }

        /// <summary>
        /// Hands LoadPlot a delegate rather than a result, so DeserializeFrom runs only after
        /// LoadPlot has stopped monitoring and cleared the plot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DeserializePlot(string dataFilePath)
        {
            LoadPlot(
                () => (PlotDeserializationResult)DeserializeFrom(dataFilePath));
        }

        /// <summary>
        /// Stops monitoring before unhooking device events and releasing the subscription, then
        /// removes all data items; the null checks let it run even if Initialize never did.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Destroy()
        {
            MonitoringEnabled = false;

            if (m_deviceConnectivityService != null)
            {
                m_deviceConnectivityService.ConnectionStatusChanged -= OnDeviceConnectionStatusChanged;
                m_deviceConnectivityService.Disconnecting -= OnDeviceDisconnecting;
            }

            if (m_plotSubscriptionManager != null)
            {
                m_plotSubscriptionManager.ReleaseSubscribtion();
            }

            ClearDataItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Initialize(IParametersSelector parametersSelector)
        {
            // Removing each handler before adding it keeps exactly one subscription when
            // Initialize is called more than once.
            m_deviceConnectivityService.ConnectionStatusChanged -= OnDeviceConnectionStatusChanged;
            m_deviceConnectivityService.ConnectionStatusChanged += OnDeviceConnectionStatusChanged;

            m_deviceConnectivityService.Disconnecting -= OnDeviceDisconnecting;
            m_deviceConnectivityService.Disconnecting += OnDeviceDisconnecting;

            // GuiManager is what AddSignalRequest later passes to the add-signal manager.
            GuiManager = parametersSelector;

            RefreshMenuItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InitializeComponentText()
        {
            // Menu items exist only after SpecificMenuItems has been read, and Dispose sets them
            // back to null, hence the null checks below.
            if (IsDisposed)
            {
                return;
            }

            base.InitializeComponentText();

            if (m_modifySignalContextMenuItem != null)
            {
                m_modifySignalContextMenuItem.Text = Translator.Translate(AddSignalTranslationId);
            }

            if (m_clearPlotContextMenuItem != null)
            {
                m_clearPlotContextMenuItem.Text = Translator.Translate(ClearPlotTranslationId);
            }

            if (m_propertiesContextMenuItem != null)
            {
                m_propertiesContextMenuItem.Text = Translator.Translate(PropertiesTranslationId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Mask(string message)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshTranslatedTexts()
        {
            base.RefreshTranslatedTexts();

            if (IsDisposed)
            {
                return;
            }

            // Descriptions come from the connected device, so without a connection every item
            // keeps its current name.
            if (!m_deviceConnectivityService.IsConnectedToDevice)
            {
                return;
            }

            foreach (var dataItem in ReadOnlyDataItems)
            {
                string translationPropertyName = dataItem.FetchSignalTranslationPropertyName();

                // Items already carrying a package translation for their signal property are left
                // as they are.
                if (dataItem.ConfigpkgTranslations.Any(q => string.Equals(q.TranslationId, translationPropertyName)))
                {
                    continue;
                }

                try
                {
                    // Item1 says whether the parameter exists on the device and Item2 holds its
                    // description; only when both are usable is the item renamed, e.g. unified
                    // address A with description D becomes "A - D".
                    var addressAndDescription = m_deviceConnectivityService.ParameterPresenceAndDescription(dataItem.ParameterAddress);

                    if (addressAndDescription != null && addressAndDescription.Item1 && !string.IsNullOrWhiteSpace(addressAndDescription.Item2))
                    {
                        dataItem.DisplayName = string.Format(ParameterAddressWithDescriptionFormat, dataItem.ParameterAddress.UnifiedForm, addressAndDescription.Item2);
                        dataItem.ResetTranslatedDisplayName();
                    }

                    dataItem.RefreshTranslatedTexts();
                }
                catch (ChannelNotFoundException)
                {
                    continue;
                }
                catch (Exception e)
                {
                    LoggerManager.LogInformation(string.Format(ParameterLoadFailedFormat, e.Message, dataItem.ParameterAddress.RelativeAddress));
                }
            }
        }

        /// <summary>
        /// Resumes only a pause flagged by FakeMonitoringPause. The finally clears the flag on
        /// every path past that check, including the empty-plot return and exceptions, so a second
        /// call does nothing. The interval is recomputed by the add-signal manager instead of
        /// reusing SamplingInterval.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RestorePlot()
        {
            if (IsDisposed)
            {
                return;
            }

            if (!FakeMonitoringPause)
            {
                return;
            }

            try
            {
                if (ReadOnlyDataItems.Count == 0)
                {
                    return;
                }

                int samplingInterval = m_addSignalManager.CalculateSamplingInterval();
                m_plotSubscriptionManager.RestartPlotMonitoring(ReadOnlyDataItems, samplingInterval);
                StartMonitoring(string.Empty);
                MonitoringEnabled = true;
            }
            finally
            {
                FakeMonitoringPause = false;
            }
        }

        /// <summary>
        /// The three settings are stored as strings; ApplyCustomProperties parses them back with
        /// Convert.ToInt32 when a file is loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SerializeTo(string dataFilePath)
        {
            var customMetaData = new Dictionary<string, string>
            {
                {SamplingIntervalKey, SamplingInterval.ToString()},
                {PlotBufferSizeKey, this.GetBufferSize().ToString()},
                {XAxisLengthKey, XAxisLength.ToString()}
            };

            SerializeTo(dataFilePath, customMetaData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void UnMask()
        {
        }

        /// <summary>
        /// A file that does not exist is ignored without error, and the current plot stays as it
        /// is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Deserialize(DRAVEVIO.DriveStartup.Controls.Api.Plotting.DeserializeArgument argument)
        {
            if (m_fileSystem.File.Exists(argument.Filename))
            {
                this.DeserializePlot(argument.Filename);
            }
        }

        /// <summary>
        /// Menu items are unhooked and disposed even when disposing is false, while unregistering
        /// from the add-signal manager happens only on explicit disposal; the finally makes the
        /// base dispose run even if this cleanup throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                if (m_modifySignalContextMenuItem != null)
                {
                    m_modifySignalContextMenuItem.Click -= OnAddSignalClick;
                    m_modifySignalContextMenuItem.Dispose();
                    m_modifySignalContextMenuItem = null;
                }

                if (m_clearPlotContextMenuItem != null)
                {
                    m_clearPlotContextMenuItem.Click -= OnClearPlotClick;
                    m_clearPlotContextMenuItem.Dispose();
                    m_clearPlotContextMenuItem = null;
                }

                if (m_propertiesContextMenuItem != null)
                {
                    m_propertiesContextMenuItem.Click -= OnPropertyChangeActionPerformed;
                    m_propertiesContextMenuItem.Dispose();
                    m_propertiesContextMenuItem = null;
                }

                if (disposing)
                {
                    m_addSignalManager.UnRegisterPlot(this);
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Serialize(DRAVEVIO.DriveStartup.Controls.Api.Plotting.SerializeArgument argument)
        {
            SerializeTo(argument.Filename);
        }

        /// <summary>
        /// Null custom properties mean there is nothing to apply. Lookups run on the GUI thread,
        /// and each value found is applied by a further queued GUI call, so these settings can land
        /// after LoadPlot returns; an absent key keeps the current value, and a non-numeric value
        /// makes Convert.ToInt32 throw inside that queued call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ApplyCustomProperties(SignalsPlot signalsPlot, PlotMetadata metadata)
        {
            if (metadata.CustomPropertiesAsString == null)
            {
                return;
            }

            signalsPlot.InvokeOnGui(() =>
            {
                string value;

                if (metadata.CustomPropertiesAsString.TryGetValue(SamplingIntervalKey, out value))
                {
                    // Copying into a local is required because the lambdas would otherwise capture
                    // value, which the next TryGetValue overwrites before the queued calls run.
                    var samplingInterval = value;
                    signalsPlot.BeginInvokeOnGui<SignalsPlot>(plot => plot.SamplingInterval = Convert.ToInt32(samplingInterval));
                }

                if (metadata.CustomPropertiesAsString.TryGetValue(PlotBufferSizeKey, out value))
                {
                    var bufferSize = value;
                    signalsPlot.BeginInvokeOnGui<SignalsPlot>(plot => plot.SetBufferSize(Convert.ToInt32(bufferSize)));
                }

                if (metadata.CustomPropertiesAsString.TryGetValue(XAxisLengthKey, out value))
                {
                    var xAxisLength = value;
                    signalsPlot.BeginInvokeOnGui<SignalsPlot>(plot => plot.XAxisLength = Convert.ToInt32(xAxisLength));
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAddSignalClick(object sender, EventArgs e)
        {
            AddSignalRequest();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSignalRequest()
        {
            m_addSignalManager.AddSignalToPlot(this, GuiManager);
        }

        /// <summary>
        /// Clearing counts as a user change to the view, so OnViewChangedByUser follows it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClearPlotClick(object sender, EventArgs e)
        {
            Clear();
            OnViewChangedByUser();
        }

        /// <summary>
        /// Wires start and stop handlers that keep the subscription and the add-signal menu item in
        /// step with monitoring.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SubscribeToMonitoringEvents()
        {
            MonitoringStarted += OnMonitoringStarted;
            MonitoringStoped += OnMonitoringStoped;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadPlot(Func<PlotDeserializationResult> deserialize)
        {
            // Monitoring is switched off on the GUI thread before the plot is cleared, so no new
            // samples arrive while items are replaced.
            if (MonitoringEnabled)
            {
                this.InvokeOnGui(() => { MonitoringEnabled = false; });
            }

            ClearWholePlot();

            var plotDeserializationResult = deserialize();
            // The Empty result leaves the plot cleared, with no items, title or settings restored.
            if (plotDeserializationResult == PlotDeserializationResult.Empty)
            {
                return;
            }

            if (plotDeserializationResult.Items != null)
            {
                ParameterAddress parameterAddress = null;
                // Items saved without a parameter address get one parsed from their live data
                // binding; if the binding does not parse, the address stays null. The cast expects
                // every such item to be a LiveDataItem.
                foreach (var dataItem in plotDeserializationResult.Items.Where(x => x.ParameterAddress == null))
                {
                    if (ParameterAddress.TryParse(((LiveDataItem)dataItem).DataBinding, ref parameterAddress))
                    {
                        dataItem.ParameterAddress = parameterAddress;
                    }
                }

                this.InvokeOnGui(() => AddRangeDataItems(plotDeserializationResult.Items));
            }

            this.InvokeOnGui(() => SetTitle(plotDeserializationResult.MetaData.Title));
            // Comments and Stamp are assigned on the calling thread, unlike the title and items.
            Comments = plotDeserializationResult.MetaData.Comments;
            Stamp = plotDeserializationResult.MetaData.Stamp;
            ApplyCustomProperties(this, plotDeserializationResult.MetaData);

            // Viewport settings are optional in the metadata; when present, both horizontal and
            // vertical ranges are restored on the GUI thread.
            if (plotDeserializationResult.MetaData.VieportSettings != null)
            {
                this.InvokeOnGui(() =>
                {
                    var vieportSettings = plotDeserializationResult.MetaData.VieportSettings;
                    ApplyHorizontalPlotView(vieportSettings.ViewXMin, vieportSettings.ViewXMax);
                    ApplyVerticalPlotView(vieportSettings.ViewYMin, vieportSettings.ViewYMax);
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeviceConnectionStatusChanged(object sender, EventArgs e)
        {
            RefreshMenuItems();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeviceDisconnecting(object sender, EventArgs e)
        {
            // A stopped plot has nothing to end; a running one is stopped through a call queued
            // onto the GUI thread rather than inline.
            if (IsRunning == false)
            {
                return;
            }

            this.BeginInvokeOnGui(Disconnect);
        }

        /// <summary>
        /// Other running plots are raised to at least the interval the add-signal manager computes.
        /// When the event flags a fake pause the subscription is not registered here, because
        /// RestorePlot restarts it itself via RestartPlotMonitoring before StartMonitoring.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMonitoringStarted(object sender, MonitoringEventArgs e)
        {
            int samplingInterval = m_addSignalManager.CalculateSamplingInterval();
            m_addSignalManager.ChangeSamplingIntervalForRunningPlotsToAtLeast(samplingInterval);

            if (e.FakeMonitoringPause == false)
            {
                m_plotSubscriptionManager.PlotMonitoringStarted(ReadOnlyDataItems, SamplingInterval, true);
            }

            AddingSignalsEnabled = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMonitoringStoped(object sender, MonitoringEventArgs e)
        {
            // The stamp records when monitoring stopped, and LoadPlot restores it from saved
            // metadata.
            Stamp = DateTime.Now;
            m_plotSubscriptionManager.ReleaseSubscribtion();
            AddingSignalsEnabled = true;
        }

        /// <summary>
        /// The dialog's minimum interval is computed for this plot; anything but OK leaves every
        /// setting unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPropertyChangeActionPerformed(object sender, EventArgs e)
        {
            using (var panel = new PlotPropertiesDialog())
            {
                panel.MinimalSamplingInterval = m_addSignalManager.CalculateSamplingInterval(this);
                panel.SamplingInterval = m_samplingInterval;
                panel.PlotBufferSize = this.GetBufferSize();
                panel.XAxisLenght = XAxisLength;

                if (panel.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Buffer size and X-axis length are applied before SamplingInterval, so the
                // setter's notifications and subscription update come after the other values are
                // in place.
                this.SetBufferSize(panel.PlotBufferSize);
                XAxisLength = panel.XAxisLenght;
                SamplingInterval = panel.SamplingInterval;
                OnViewChangedByUser();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshMenuItems()
        {
            // The menu state is updated through a call queued onto the GUI thread, both at
            // Initialize and on every connection status change.
            this.BeginInvokeOnGui(DownloadConnectedToNewDeviceValues);
        }

        string IPlotView.Name
        {
            get { return Name; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Disconnect()
        {
            MonitoringEnabled = false;
        }

        /// <summary>
        /// While monitoring runs, adding signals is always disabled; otherwise it is allowed only
        /// with a connected device.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DownloadConnectedToNewDeviceValues()
        {
            if (IsRunning)
            {
                AddingSignalsEnabled = false;
                return;
            }

            AddingSignalsEnabled = m_deviceConnectivityService.IsConnectedToDevice;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps an unsubscription between the null check and
            // the call from causing a null invocation.
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
