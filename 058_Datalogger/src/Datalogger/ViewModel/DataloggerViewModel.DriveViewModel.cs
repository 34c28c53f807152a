/*
 * Connects a datalogger view to one drive, reached either through the repository and server or
 * through the active Bluetooth connection. It reads, writes and displays that drive's datalogger
 * and trigger settings. The attach methods set Channel, Node and DriveParameterSource and
 * subscribe to connection and authentication events. DataloggerProperties then fetches the
 * device's datalogger and fills loggerConfContainer; TriggerProperties adds trigger data to that
 * container, and the write, status and show methods read from it, so calls are expected in that
 * order. Most methods that use dataLogger return early while it is null, and disposing detaches
 * the event handlers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using Core.Bluetooth;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Events;
using Core.Lib.ViewModel.Events;
using Core.Lib.Utils;
using Datalogger.View;

namespace Datalogger.ViewModel
{
    public class DataloggerViewModel : IDriveViewModel
    {
        /// <summary>
        /// Replaced by each DataloggerProperties call that finds a device, and null until then.
        /// TriggerProperties clears and refills only its trigger entries, and the other methods
        /// read configurations and trigger settings from it.
        /// </summary>
        public DataloggerConfContainer loggerConfContainer;

        private readonly ICustomLogger logger;
        /// <summary>
        /// Obtained through device.GetDataLogger in DataloggerProperties and TriggerProperties; the
        /// read, write and show methods depend on it being set.
        /// </summary>
        private DataLogger dataLogger;
        private IBluetoothConnection bluetoothConnection;
        private DataloggerView view;

        /// <summary>
        /// Guards Dispose(bool) so its cleanup runs at most once.
        /// </summary>
        private bool disposed = false;
       
        private IEventAggregator eventAggregator;
        private IServer server;
        private IRepository repository;
        private IUnityContainer unityContainer;

        public DataloggerViewModel(DataloggerView view,
                                   ICustomLogger logger,
                                   IServer server, IRepository repository,
                                   IUnityContainer unityContainer,
                                   IEventAggregator eventAggregator,
                                   IBluetoothConnection bluetoothConnection)
        {
            this.repository = repository;
            this.unityContainer = unityContainer;
            // A null view leaves View null and skips the wiring. The SerializedState getter then
            // returns an empty string, and the attach methods skip all view setup.
            if (view != null)
            {
                this.view = view;
            }
            this.eventAggregator = eventAggregator;
            this.bluetoothConnection = bluetoothConnection;
            this.server = server;
            this.logger = logger;
            if (view != null)
            {
                ViewModelConnector.WireViewWithViewModel(view, this);
            }
        }

        /// <summary>
        /// Set only by the attach methods. The IServer overloads locate the drive through Channel
        /// and Node, so an attach call must come before them.
        /// </summary>
        public int Channel { get; private set; }

        public IDriveParameterSource DriveParameterSource { get; private set; }

        public bool IsBluetoothDrive { get; set; }

        /// <summary>
        /// Gets the node of the currently selected device
        /// </summary>
        public int Node { get; private set; }

        /// <summary>
        /// Gets or sets the serialized state of the datalogger view
        /// </summary>
        public string SerializedState
        {
            get
            {
                // Serializes only when the view is a DataloggerView; in every other case the
                // result is an empty string.
                DataloggerView view = this.View as DataloggerView;
                if ((view != null) && (this.View != null))
                {
                    DataloggerState state = new DataloggerState();
                    state.Channel = this.Channel;
                    state.DriveName = view.DriveName;
                    state.DriveNode = this.Node;
                    return ClassSerializer.Serialize(state);
                }
                return string.Empty;
            }

            set
            {
                // Only Channel and DriveNode are used to restore the view, and DriveName written
                // by the getter is not read back. A value that deserializes to null changes
                // nothing.
                DataloggerState state = ClassSerializer.Deserialize(value, new DataloggerState().GetType()) as DataloggerState;
                if (state != null)
                {
                    this.CreateView(state.Channel, state.DriveNode);
                }
            }
        }

        /// <summary>
        /// Gets the view! 
        /// </summary>
        public IView View
        {
            get { return this.view; }
        }

        /// <summary>
        /// Attaches o bluetooth drive
        /// </summary>
        /// <param name="channel">channel</param>
        /// <param name="node">node</param>
        public void AttachToBluetoothDrive(int channel, int node)
        {
            // Unhooks handlers from any earlier source first, so re-attaching does not leave that
            // source still raising events into this instance.
            this.DetachFromDrive();
            this.Channel = channel;
            this.Node = node;
            // Without an active Bluetooth drive there is no parameter source.
            this.DriveParameterSource = (IDriveParameterSource)this.bluetoothConnection.ActiveDrive?.GetParameterSource();
            DataloggerView dataloggerView = this.View as DataloggerView;
            if (this.View != null)
            {
                // The callback reads this.DriveParameterSource when it runs, not when it is
                // assigned, so it unhooks whichever source is current at that moment. It also
                // unregisters the view's language event and returns null.
                this.View.Dispose = () =>
                {
                    if (this.DriveParameterSource != null)
                    {
                        this.DriveParameterSource.ConnectionChanged -= this.ChangeConnectionStatus;
                    }

                    if (dataloggerView != null)
                    {
                        dataloggerView.UnregisterLanguageChangedEvent();
                    }

                    return null;
                };
            }

            if (this.DriveParameterSource != null)
            {
                this.DriveParameterSource.ConnectionChanged += this.ChangeConnectionStatus;
                ((IAuthenticatedDriveParameterSource)this.DriveParameterSource).UserAuthenticationStateChanged += new EventHandler<UserAuthenticationStateChangedEventArgs>(this.ChangeUserMode);
            }

            if (this.View != null)
            {
                // Reflects whether a Bluetooth drive is active at attach time;
                // ChangeConnectionStatus updates it afterwards.
                this.View.IsActive = this.bluetoothConnection.ActiveDrive != null;
            }
        }

        /// <summary>
        /// Attaches to drive
        /// </summary>
        /// <param name="channel">channel</param>
        /// <param name="node">node</param>
        public void AttachToDrive(int channel, int node)
        {
            this.DetachFromDrive();
            this.Channel = channel;
            this.Node = node;
            // The repository supplies the parameter source for this channel and node pair.
            this.DriveParameterSource = this.repository.Load(this.Channel, this.Node);
            DataloggerView dataloggerView = this.View as DataloggerView;
            if (this.View != null)
            {
                this.View.Dispose = () =>
                {
                    if (this.DriveParameterSource != null)
                    {
                        this.DriveParameterSource.ConnectionChanged -= this.ChangeConnectionStatus;
                    }

                    if (dataloggerView != null)
                    {
                        dataloggerView.UnregisterLanguageChangedEvent();
                    }

                    return null;
                };
            }

            this.DriveParameterSource.ConnectionChanged += this.ChangeConnectionStatus;
            ((IAuthenticatedDriveParameterSource)this.DriveParameterSource).UserAuthenticationStateChanged += new EventHandler<UserAuthenticationStateChangedEventArgs>(this.ChangeUserMode);
            if (this.View != null)
            {
                // The initial active state comes from the server's connection state for this
                // channel and node.
                this.View.IsActive = this.server.DriveConnected(Channel, Node);
            }
        }

        public void DataloggerConfigWrite(uint loggerId)
        {
            DataloggerConfiguration config;
            if (dataLogger != null)
            {
                config = null;
                // The configuration is looked up in loggerConfContainer by id, so
                // DataloggerProperties must have filled the container beforehand.
                loggerConfContainer.getConf(loggerId, ref config);
                // Ids are narrowed to ushort, so 65536 addresses logger 0. A nonzero result means
                // the write failed; the user sees a message, but the method returns nothing to its
                // caller.
                if (dataLogger.WriteDataLoggerConfiguration((ushort)loggerId, ref config) != 0)
                {
                    System.Windows.MessageBox.Show(Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Datalogger_WriteToDriveError"));
                }
            }
        }

        public void DataloggerProperties(IBluetoothConnection bluetoothConnection)
        {
            // When there is no connection or no active drive, the earlier container and dataLogger
            // are kept unchanged.
            IDeviceDrive device = bluetoothConnection != null ? bluetoothConnection.ActiveDrive : null;
            if (device != null)
            {
                uint loggers = device.Properties.NumberOfDataloggers;

                // The container is replaced before GetDataLogger is called, so a device without a
                // datalogger leaves an empty container and a null dataLogger.
                this.loggerConfContainer = new DataloggerConfContainer(loggers);
                this.dataLogger = device.GetDataLogger();
                if (this.dataLogger == null)
                {
                    return;
                }

                for (ushort idx = 0; idx < loggers; idx++)
                {
                    DataloggerProperties properties = new DataloggerProperties();
                    properties.TimeLevels = new List<uint>();
                    DataloggerConfiguration config = new DataloggerConfiguration();
                    this.dataLogger.ReadDataLoggerProperties(idx, ref properties);
                    this.dataLogger.ReadDataLoggerConfiguration(idx, ref config);

                    foreach (DataLoggerSignal signal in config.SignalTable)
                    {
                        ParameterDTO param = null;

                        if (bluetoothConnection != null)
                        {
                            // The signal id packs two values: the high part goes to sgcNr and the
                            // low byte to index. For example, id 4660 gives sgcNr 18 (4660 / 256)
                            // and index 52 (4660 & 255).
                            int sgcNr = (int)signal.Id / 256;
                            int index = (int)signal.Id & 255;

                            param = bluetoothConnection.TestParameter(Channel, Node, sgcNr, index);                                
                        }

                        // Signals that cannot be resolved are skipped, so SignalDTOTable can be
                        // shorter than SignalTable and need not line up with it by index.
                        if (param == null)
                        {
                            continue;
                        }

                        config.SignalDTOTable.Add(param);                            
                    }

                    // Copies the type into the configuration, so later code can branch on the
                    // configuration alone.
                    config.LoggerType = properties.LoggerType;

                    this.loggerConfContainer.addConfiguration(idx, properties, config);
                }

            }
            
        }

        public void DataloggerProperties(IServer server)
        {
            // The drive is located through the Channel and Node set by the last attach call.
            IDeviceDrive device = server.GetDrive(this.Channel, this.Node);
            DataloggerProperties properties;
            uint loggers;
            ushort idx;

            if (device != null)
            {
                loggers = device.Properties.NumberOfDataloggers;

                loggerConfContainer = new DataloggerConfContainer(loggers);
                dataLogger = device.GetDataLogger();
                if (this.dataLogger == null)
                {
                    return;
                }

                for (idx = 0; idx < loggers; idx++)
                {
                    properties = new DataloggerProperties();
                    properties.TimeLevels = new List<uint>();
                    DataloggerConfiguration config = new DataloggerConfiguration();
                    this.dataLogger.ReadDataLoggerProperties(idx, ref properties);
                    this.dataLogger.ReadDataLoggerConfiguration(idx, ref config);

                    foreach (DataLoggerSignal signal in config.SignalTable)
                    {
                        ParameterDTO param = null;

                        int sgcNr = (int)signal.Id / 256;
                        int index = (int)signal.Id & 255;

                        param = server.TestParameter(this.Channel, this.Node, sgcNr, index);

                        if (param == null)
                        {
                            continue;
                        }

                        config.SignalDTOTable.Add(param);
                    }

                    config.LoggerType = properties.LoggerType;

                    this.loggerConfContainer.addConfiguration(idx, properties, config);
                }
            }
        }

        public DataloggerStatus DataLoggerStatus(uint loggerId)
        {
            // Without a dataLogger a default status is returned. After a failed read the message
            // is shown, and whatever the read left in status is returned.
            DataloggerStatus status = new DataloggerStatus();

            if (this.dataLogger != null)
            {
                if (this.dataLogger.ReadDataLoggerStatus((ushort)loggerId, ref status) != 0)
                {
                    System.Windows.MessageBox.Show(Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Datalogger_ReadFromDeviceError"));
                }
            }

            return status;
        }

        public void DetachFromDrive()
        {
            if (this.DriveParameterSource != null)
            {
                ((IAuthenticatedDriveParameterSource)this.DriveParameterSource).UserAuthenticationStateChanged -= new EventHandler<UserAuthenticationStateChangedEventArgs>(this.ChangeUserMode);
                this.DriveParameterSource.ConnectionChanged -= this.ChangeConnectionStatus;
                this.DriveParameterSource = null;
            }
        }

        /// <summary>
        /// Disposes the view
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Gets triggered triggers from all the dataloggers of the drive
        /// </summary>
        /// <returns>List of triggered triggers</returns>
        public List<uint> GetTriggeredTriggers()
        {
            // Each logger that reports a trigger adds one entry, in container order. Two loggers
            // triggered by the same trigger therefore add the same value twice.
            List<uint> triggeredTriggers = new List<uint>();
            DataloggerStatus status = new DataloggerStatus();

            if (dataLogger != null)
            {
                DataloggerProperties properties = new DataloggerProperties();
                DataloggerConfiguration config = new DataloggerConfiguration();
                // The same properties and config objects are refilled through ref on every pass.
                for (uint idx = 0; idx < this.loggerConfContainer.numLoggerConfigurations(); idx++)
                {
                    this.loggerConfContainer.getConfiguration(idx, ref properties, ref config);
                    // A failed status read shows a message for that logger, and its status is
                    // still tested.
                    status = this.DataLoggerStatus(config.LoggerID);

                    if (status.Triggered)
                    {
                        triggeredTriggers.Add(status.TriggeredBy);
                    }
                }
            }

            return triggeredTriggers;
        }

        public void ShowDatalogger(IServer server, ushort dataloggerID, DateTime startTime)
        {
            DataloggerProperties diceLoggerProp;
            DataloggerConfiguration config;
            string measuremnts;
            uint numOfSignals;
            DataloggerSampleSets sampleSets;
            uint timeLevel;

            // Without a dataLogger nothing is shown, and no progress dialog appears.
            if (dataLogger == null)
            {
                return;
            }

            diceLoggerProp = new DataloggerProperties();
            diceLoggerProp.TimeLevels = new List<uint>();
            config = new DataloggerConfiguration();

            // dataloggerID serves both as the container index here and as the device logger id in
            // the sample read below.
            this.loggerConfContainer.getConfiguration(dataloggerID, ref diceLoggerProp, ref config);

            measuremnts = Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("DataLogger_ShowDataloggerMeasurementCount");

            // The dialog stays open while samples are read and signals are resolved. Both the
            // failure return and the normal path close it.
            Core.Lib.Utils.FactoryInstanceContainer.ProgressDialog.CreateAndShowDialog(measuremnts, System.Windows.Visibility.Hidden, true);

            numOfSignals = diceLoggerProp.NumberOfSignals;

            sampleSets = new DataloggerSampleSets();
            // The array gets one sample set slot for each signal the logger properties report.
            sampleSets.SampleSet = new DataloggerSampleSet[(int)numOfSignals];

            if (dataLogger.ReadDataLoggerSamples(dataloggerID, numOfSignals, ref sampleSets) != 0)
            {
                Core.Lib.Utils.FactoryInstanceContainer.ProgressDialog.Close();
                System.Windows.MessageBox.Show(Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("DataLogger_SamplesReadError"));
                return;
            }

            // The list is cleared and rebuilt, so it reflects signal resolution at the moment of
            // display rather than the earlier DataloggerProperties pass.
            config.SignalDTOTable.Clear();

            foreach (var signal in config.SignalTable)
            {
                int sgcNr = 0;
                int index1 = 0;
                ParameterDTO param = null;

                sgcNr = (int)signal.Id / 256;
                index1 = (int)signal.Id & 255;

                // IsBluetoothDrive chooses the resolver. When it is true, the server argument is
                // not used.
                if (this.IsBluetoothDrive)
                {
                    param = this.bluetoothConnection.TestParameter(Channel, Node, sgcNr, index1);
                }
                else
                {
                    param = server.TestParameter(Channel, Node, sgcNr, index1);
                }
              
                if (param == null)
                {                      
                    continue;
                }

                config.SignalDTOTable.Add(param);
            }

            Core.Lib.Utils.FactoryInstanceContainer.ProgressDialog.Close();

            // The value is 1000 when config.TimeLevel is not a valid index. For example,
            // TimeLevels {10, 100} with TimeLevel 1 gives 100, and TimeLevel 5 keeps 1000.
            timeLevel = 1000;

            for (int index = 0; index < diceLoggerProp.TimeLevels.Count; index++)
            {
                if (index == config.TimeLevel)
                {
                    timeLevel = diceLoggerProp.TimeLevels[index];
                    break;
                }
            }

            // If the multiplication throws any exception, the result is uint.MaxValue. For
            // example, 100 with Multiplier 5 gives 500.
            try
            {
                timeLevel *= config.Multiplier;
            }
            catch (Exception)
            {
                timeLevel = uint.MaxValue;
            }

            Core.Utils.InstanceContainer.MonitorModuleInstance.ShowDataloggerData(timeLevel, ref config, ref sampleSets, startTime);
        }

        public bool TriggerConfigWrite(uint triggerId)
        {
            TriggerSettings settings = new TriggerSettings();
            // The settings come from the container, so TriggerProperties must have filled it for
            // this id beforehand.
            this.loggerConfContainer.getTriggerSettings(triggerId, ref settings);
            // A nonzero result is a failed write: the user sees a message and the method returns
            // false.
            if (dataLogger.WriteTriggerSettings((ushort)triggerId, ref settings) != 0)
            {
                System.Windows.MessageBox.Show(Core.Lib.Utils.FactoryInstanceContainer.Localization.GetTranslation("Datalogger_WriteToDriveError"));
                return false;
            }

            return true;
        }

        public void TriggerProperties(IBluetoothConnection bluetoothConnection)
        {
            TriggerProperties properties;
            TriggerSettings settings;

            // Nothing changes without a connection or an active drive, and the same applies when
            // no datalogger is found.
            IDeviceDrive device = bluetoothConnection != null ? bluetoothConnection.ActiveDrive : null;
            if (device != null)
            {
                this.dataLogger = device.GetDataLogger();
                if (this.dataLogger == null)
                {
                    return;
                }

                // Relies on the container that DataloggerProperties created. Both trigger lists
                // are cleared before refilling, so repeated calls do not add duplicates.
                this.loggerConfContainer.clearTriggerProperties();
                this.loggerConfContainer.clearTriggerSettings();
                // One properties entry and one settings entry are read for each trigger index the
                // device reports.
                uint triggers = device.Properties.NumberOfTrigger;
                for (ushort idx = 0; idx < triggers; idx++)
                {
                    properties = new TriggerProperties();
                    settings = new TriggerSettings();
                    this.dataLogger.ReadTriggerProperties(idx, ref properties);
                    this.dataLogger.ReadTriggerSettings(idx, ref settings);

                    this.loggerConfContainer.addTriggerProperties(idx, properties);
                    this.loggerConfContainer.addTriggerSettings(idx, settings);
                }                
            }         
        }

        public void TriggerProperties(IServer server)
        {
            IDeviceDrive device = server.GetDrive(this.Channel, this.Node);
            TriggerProperties properties;
            TriggerSettings settings;

            if (device != null)
            {
                dataLogger = device.GetDataLogger();
                if (this.dataLogger == null)
                {
                    return;
                }

                // Same clear-then-refill rule as the Bluetooth overload, using the drive found by
                // Channel and Node.
                loggerConfContainer.clearTriggerProperties();
                loggerConfContainer.clearTriggerSettings();
                uint triggers = device.Properties.NumberOfTrigger;
                for (ushort idx = 0; idx < triggers; idx++)
                {
                    properties = new TriggerProperties();
                    settings = new TriggerSettings();
                    this.dataLogger.ReadTriggerProperties(idx, ref properties);
                    this.dataLogger.ReadTriggerSettings(idx, ref settings);

                    loggerConfContainer.addTriggerProperties(idx, properties);
                    loggerConfContainer.addTriggerSettings(idx, settings);
                }
            }
        }

        public int WriteDataloggerCommand(uint ID, DataloggerCommand cmd)
        {
            DataloggerProperties properties;
            DataloggerConfiguration config;

            // -1 signals that no datalogger has been obtained yet.
            if (dataLogger == null)
            {
                return -1;
            }

            // For a DICO logger, a StopTriggering request first sends StartTriggering, and the
            // result of that first write is ignored. Only the result of the requested command is
            // returned.
            if (cmd == DataloggerCommand.StopTriggering)
            {
                properties = new DataloggerProperties();
                properties.TimeLevels = new List<uint>();
                config = new DataloggerConfiguration();
                loggerConfContainer.getConfiguration(ID, ref properties, ref config);

                //Dice datalogger 
                if (properties.LoggerType == DataloggerType.DICO)
                {
                    dataLogger.WriteDataLoggerCommand((ushort)ID, DataloggerCommand.StartTriggering);
                }
            }

            return dataLogger.WriteDataLoggerCommand((ushort)ID, cmd);  
        }

        /// <summary>
        /// Disposes the view
        /// </summary>
        /// <param name="disposing">Value which tells is disposing needed</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Unhooks both event handlers from the current parameter source.
                    this.DetachFromDrive();

                    if (this.view != null)
                    {
                        // Only the reference is dropped; the view itself is not disposed here.
                        this.view = null;
                    }
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Assigned as the view's ReconnectDataSource callback and returns null.
        /// </summary>
        private object ReconnectDataSource()
        {
            return null;
        }

        private void CreateView(int channel, int node)
        {
            // Views built from saved state are resolved from the container and then attached to
            // the saved channel and node.
            this.view = this.unityContainer.Resolve<DataloggerView>();
            // The IsActive and Dispose values set here are overwritten by AttachToDrive below,
            // which sets its own callback and the server's connection state.
            this.View.IsActive = true;
            this.View.ModuleName = "MODULE_NAME";
            this.View.ReconnectDataSource = () => this.ReconnectDataSource();
            this.View.Dispose = () => null;
            this.View.DataContext = this;
            this.AttachToDrive(channel, node);
        }

        private void ChangeConnectionStatus(object sender, ConnectionChangedEventArgs e)
        {
            // Only ConnectedStatusChanged events change IsActive; every other event type is
            // ignored.
            if ((e.EventType != ConnectionEventType.BluetoothConnection) && (e.EventType == ConnectionEventType.ConnectedStatusChanged) && (this.View != null))
            {
                this.View.IsActive = e.IsConnected;
            }
        }

        private void ChangeUserMode(object sender, UserAuthenticationStateChangedEventArgs e)
        {
            // Null arguments and events without a defined drive are ignored.
            if (e == null)
            {
                return;
            }

            if (!e.IsDriveDefined)
            {
                return;
            }

            // When the user is no longer authenticated, a close request is published for this view
            // model type and drive. Authentication gained does nothing here.
            if (!e.IsUserAuthenticated)
            {
                this.eventAggregator.GetEvent<DriveViewModelCloseRequestedEvent>().Publish(new DriveViewModelCloseRequestedEventArgs(typeof(DataloggerViewModel), e.Drive));
            }
        }
    }
}
