/*
 * Drives one datalogger on a connected drive and keeps an editable copy of its settings, signals
 * and plot data in sync with it. Edits to signals or settings mark the copy unsynchronized.
 * Configure writes the copy to the drive, then ConfigureViewModel reads it back and sets
 * Synchronized only if that read succeeds. Start, Stop, Trigger, Clear and Upload each check a
 * matching Can method, which reads Synchronized, the current manager and the status held in
 * Settings. Changes are shared with other instances through the global datalogger event, and the
 * _suspendNotification flag mutes change notices while a whole model is being loaded.
 */
using DRAVEVIO.DriveStartup.Controls.Api;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.Model;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Core.Lib.Interface;
using Core.Lib.BaseClass;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    public class DataLoggerViewModel : IDataLoggerViewModel, IDriveConnectivityProvider, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Each event starts with an empty delegate, so raising it never finds a null list even
        /// when nothing is subscribed.
        /// </summary>
        public virtual event EventHandler<ModelConfiguredEventArgs> ModelConfigured = delegate { };
        public virtual event EventHandler<DataloggerChangedEventArgs> PropertiesChanged = delegate { };
        public virtual event PropertyChangedEventHandler PropertyChanged = delegate { };
        public virtual event EventHandler<EventArgs> SynchronizationChanged = delegate { };

        /// <summary>
        /// Public limit for callers; this class never reads it.
        /// </summary>
        public const int MaxTriggersCount = 8;
        public const string Prefix = "DL";

        private readonly IBoardProspector _boardProspector;
        private readonly bool _dataloggerSelectionOutsideModel;
        private readonly IDriveConnectivityService _driveConnectivityService;
        private readonly IDSLoggerManager _loggerManager;
        private readonly IParametersSelectorForChannel _parametersSelector;
        /// <summary>
        /// Edited signal definitions; CanAddNewSignalDefinition caps their number at
        /// _availableSignalsCount.
        /// </summary>
        private readonly ObservableCollection<DataItem> _signalsCollection = new ObservableCollection<DataItem>();
        private readonly bool _synchronizeWithCurrentDrive;
        private readonly IUIService _uiService;
        private readonly IDataLoggerViewModelConverter _viewModelConverter;

        /// <summary>
        /// Starts at 8; when Signals.Count reaches this value, AddNewSignalDefinition refuses new
        /// entries.
        /// </summary>
        private uint _availableSignalsCount = 8;

        /// <summary>
        /// Shared event used to tell other instances about changes to the same datalogger; set to
        /// null in Dispose.
        /// </summary>
        private DataLoggerChangedGlobalEvent _dataLoggerChangedGlobalEvent;

        /// <summary>
        /// Live manager for the selected datalogger, set by IBoardDrive during ConfigureViewModel;
        /// every control command goes through it, and a null value disables them all.
        /// </summary>
        private IDataLoggerManager _dataloggerManager;

        private IDataLoggersManager _dataloggersManager;

        /// <summary>
        /// Last plot built from the model or loaded from a file; RefreshPlotData rebuilds it.
        /// </summary>
        private PlotDeserializationResult _plotDeserializationResult = PlotDeserializationResult.Empty;

        private DataLoggerSettingsViewModel _settings;
        /// <summary>
        /// While true, OnPropertyChanged and Settings_PropertyChanged do nothing; the
        /// ConfigureViewModel overloads set it to true while they fill the model in bulk.
        /// </summary>
        private bool _suspendNotification;
        /// <summary>
        /// True only after ConfigureViewModel has read the datalogger back from the drive; any edit
        /// or channel status change sets it to false again.
        /// </summary>
        private bool _synchronized;

        /// <summary>
        /// The global event and the connectivity service may be null, and each is subscribed only
        /// when present; Dispose undoes both subscriptions.
        /// </summary>
        public DataLoggerViewModel(IDriveConnectivityService driveConnectivityService,
            IParametersSelectorForChannel parametersSelector, IUIService uiService,
            IDataLoggerViewModelConverter serializer, IDataLoggersManager dataLoggersManager,
            IBoardProspector boardProspector, DataLoggerChangedGlobalEvent dataLoggerChangedGlobalEvent, IDSLoggerManager loggerManager, bool dataloggerSelectionOutsideModel,
            bool synchronizeWithCurrentDrive)
        {
            _loggerManager = loggerManager;
            _dataLoggerChangedGlobalEvent = dataLoggerChangedGlobalEvent;

            if (_dataLoggerChangedGlobalEvent != null)
            {
                _dataLoggerChangedGlobalEvent.Subscribe(DataloggerChangedEvent);
            }

            _dataloggerSelectionOutsideModel = dataloggerSelectionOutsideModel;
            _synchronizeWithCurrentDrive = synchronizeWithCurrentDrive;
            _boardProspector = boardProspector;
            _dataloggersManager = dataLoggersManager;
            _viewModelConverter = serializer;
            _parametersSelector = parametersSelector;
            _uiService = uiService;
            _driveConnectivityService = driveConnectivityService;

            if (_driveConnectivityService != null)
            {
                _driveConnectivityService.ChannelStatusChanged += DriveConnectivityServiceChannelStatusChanged;
            }

            // Settings holds a back reference to this view model, and its PropertyChanged is
            // routed through Settings_PropertyChanged.
            _settings = new DataLoggerSettingsViewModel(this);
            AttachSettingsEvents(_settings, true);
        }

        public virtual uint AvailableSignalsCount
        {
            get
            {
                return _availableSignalsCount;
            }
            set
            {
                if (_availableSignalsCount == value)
                {
                    return;
                }
                _availableSignalsCount = value;
                OnPropertyChanged(nameof(AvailableSignalsCount));
            }
        }

        public virtual bool DataloggerSelectionOutsideModel { get { return _dataloggerSelectionOutsideModel; } }

        public virtual IDriveConnectivityService DriveConnectivityService
        {
            get { return _driveConnectivityService; }
        }

        public virtual IDSLoggerManager LoggerManager
        {
            get { return _loggerManager; }
        }

        /// <summary>
        /// UInt16.MaxValue in Settings.Index means no datalogger is selected; otherwise the
        /// zero-based index is shown one-based, so index 0 gives "DL 1".
        /// </summary>
        public virtual string Name
        {
            get
            {
                // With no settings the index counts as 0, so the name falls back to "DL 1".
                ushort index = (Settings != null ? Settings.Index : (ushort)0);
                return index != UInt16.MaxValue
                    ? GetDataLoggerName(index + 1)
                    : Translator.Translate(DataLoggerResources.noDatalogger);
            }
        }

        public virtual PlotDeserializationResult PlotData
        {
            get { return _plotDeserializationResult; }
        }

        public virtual IDataLoggerSettingsViewModel Settings
        {
            get { return _settings; }
        }

        public virtual ObservableCollection<DataItem> Signals
        {
            get { return _signalsCollection; }
        }

        public virtual bool Synchronized
        {
            get { return _synchronized; }
            // Raises both PropertyChanged and SynchronizationChanged; PropertyChanged is dropped
            // while notifications are suspended, SynchronizationChanged is not.
            private set
            {
                if (_synchronized == value)
                {
                    return;
                }

                _synchronized = value;
                OnPropertyChanged(nameof(Synchronized));

                SynchronizationChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual IUIService UiService
        {
            get { return _uiService; }
        }

        /// <summary>
        /// Opens the parameter dialog and appends the first chosen parameter as a live signal bound
        /// to its OPC address.
        /// </summary>
        public virtual void AddNewSignalDefinition()
        {
            if (!CanAddNewSignalDefinition())
            {
                return;
            }

            // Multi-selection is turned off inside SelectParameters, so at most one choice is
            // expected; extra entries are ignored.
            IParameter[] availabelParameters = SelectParameters();
            IParameter parameter = availabelParameters != null ? availabelParameters.FirstOrDefault() : null;

            if (parameter == null || parameter.Address == null || parameter.Channel == null)
            {
                return;
            }

            // When a board is already assigned, a parameter from another board is dropped without
            // notice, so every signal comes from the same board.
            string boardIdentifier = Settings != null ? Settings.BoardIdentifier : null;
            if (!String.IsNullOrEmpty(boardIdentifier) && parameter.Address.BoardIdentyfier != boardIdentifier)
            {
                return;
            }

            var signal = new LiveDataItem(parameter.ToString(BindingConstants.ParameterDisplayFormat), parameter.Address)
            {
                DataBinding = parameter.Address.ToOpcFormat(parameter.Channel).GetFullAddress()
            };
            _signalsCollection.Add(signal);

            // The drive no longer matches the model until Configure runs again.
            Synchronized = false;
        }

        /// <summary>
        /// New signals need a selector, a live device connection, a free slot below
        /// _availableSignalsCount, and a known status that is not running.
        /// </summary>
        public virtual bool CanAddNewSignalDefinition()
        {
            if (_parametersSelector == null)
            {
                return false;
            }

            if (DriveConnectivityService == null || !DriveConnectivityService.IsConnectedToDevice)
            {
                return false;
            }

            if (_availableSignalsCount <= _signalsCollection.Count)
            {
                return false;
            }

            if ((Settings == null) || (Settings.StatusData == null))
            {
                return false;
            }

            return !Settings.StatusData.Running;
        }

        /// <summary>
        /// Same checks as CanAddNewSignalDefinition, except index must address an existing signal
        /// instead of a free slot.
        /// </summary>
        public virtual bool CanChangeSignalDefinition(int index)
        {
            if (_parametersSelector == null)
            {
                return false;
            }

            if (DriveConnectivityService == null || !DriveConnectivityService.IsConnectedToDevice)
            {
                return false;
            }

            if ((index < 0) || (index >= _signalsCollection.Count))
            {
                return false;
            }

            if ((Settings == null) || (Settings.StatusData == null))
            {
                return false;
            }

            return !Settings.StatusData.Running;
        }

        /// <summary>
        /// Clear needs a synchronized model, a manager, and a status that is online and
        /// initialized; the running state is not checked here.
        /// </summary>
        public virtual bool CanClear()
        {
            if (!Synchronized)
            {
                return false;
            }

            if (_dataloggerManager == null)
            {
                return false;
            }

            if (Settings == null || Settings.StatusData == null)
            {
                return false;
            }

            if (Settings.StatusData.Offline)
            {
                return false;
            }

            return Settings.StatusData.Initialized;
        }

        /// <summary>
        /// Returns a failure with a translated reason, or true, which converts to a successful
        /// DataLoggerResult.
        /// </summary>
        public virtual DataLoggerResult CanConfigure()
        {
            if (Settings == null)
            {
                return new DataLoggerResult(false, Translator.Translate("canconfigureError"));
            }

            if (Settings.Index == UInt16.MaxValue)
            {
                return new DataLoggerResult(false, Translator.Translate("noDatalogger"));
            }

            var board = Settings.Board;

            // An assigned board with both drive and channel is enough; otherwise the board must
            // still be found by its identifier.
            if (board != null && board.Drive != null && board.Channel != null)
            {
                return true;
            }

            if (String.IsNullOrEmpty(Settings.BoardIdentifier))
            {
                return new DataLoggerResult(false, Translator.Translate("noDatalogger"));
            }

            if (_boardProspector.Find(Settings.BoardIdentifier) == null)
            {
                return new DataLoggerResult(false, Translator.Translate("noDatalogger"));
            }

            return true;
        }

        /// <summary>
        /// Removal does not need a drive connection; only the index and a non-running status are
        /// checked.
        /// </summary>
        public virtual bool CanRemoveSignalDefinition(int index)
        {
            if ((index < 0) || (index >= _signalsCollection.Count))
            {
                return false;
            }

            if (Settings == null || Settings.StatusData == null)
            {
                return false;
            }

            return !Settings.StatusData.Running;
        }

        /// <summary>
        /// Start is allowed only on a synchronized, online, initialized logger that is not already
        /// running.
        /// </summary>
        public virtual bool CanStart()
        {
            if (!Synchronized)
            {
                return false;
            }

            if (_dataloggerManager == null)
            {
                return false;
            }

            if (Settings == null || Settings.StatusData == null)
            {
                return false;
            }

            if (Settings.StatusData.Offline || !Settings.StatusData.Initialized)
            {
                return false;
            }

            return !Settings.StatusData.Running;
        }

        /// <summary>
        /// Unlike the other commands, Stop does not require Synchronized, so a running logger can
        /// still be stopped after local edits.
        /// </summary>
        public virtual bool CanStop()
        {
            if (_dataloggerManager == null)
            {
                return false;
            }

            if (Settings == null || Settings.StatusData == null)
            {
                return false;
            }

            if (Settings.StatusData.Offline || !Settings.StatusData.Initialized)
            {
                return false;
            }

            return Settings.StatusData.Running;
        }

        public virtual bool CanTrigger()
        {
            if (!Synchronized)
            {
                return false;
            }

            if (_dataloggerManager == null)
            {
                return false;
            }

            if (Settings == null || Settings.StatusData == null)
            {
                return false;
            }

            if (Settings.StatusData.Offline || !Settings.StatusData.Initialized)
            {
                return false;
            }

            return Settings.StatusData.Running;
        }

        /// <summary>
        /// Upload needs a stopped, initialized, online logger whose status reports filled data.
        /// </summary>
        public virtual bool CanUpload()
        {
            if (!Synchronized)
            {
                return false;
            }

            if (_dataloggerManager == null)
            {
                return false;
            }

            if (Settings == null || Settings.StatusData == null)
            {
                return false;
            }

            if (Settings.StatusData.Offline || !Settings.StatusData.Initialized || Settings.StatusData.Running)
            {
                return false;
            }

            return Settings.StatusData.Filled;
        }

        /// <summary>
        /// Replaces the signal at index with a newly chosen parameter, using the same board check
        /// as AddNewSignalDefinition.
        /// </summary>
        public virtual void ChangeSignalDefinition(int index)
        {
            if (!CanChangeSignalDefinition(index))
            {
                return;
            }

            IParameter[] availabelParameters = SelectParameters();
            IParameter parameter = availabelParameters != null ? availabelParameters.FirstOrDefault() : null;

            if (parameter == null || parameter.Address == null || parameter.Channel == null)
            {
                return;
            }

            string boardIdentifier = Settings != null ? Settings.BoardIdentifier : null;
            if (!String.IsNullOrEmpty(boardIdentifier) && parameter.Address.BoardIdentyfier != boardIdentifier)
            {
                return;
            }

            var signal = new LiveDataItem(parameter.ToString(BindingConstants.ParameterDisplayFormat), parameter.Address)
            {
                DataBinding = parameter.Address.ToOpcFormat(parameter.Channel).GetFullAddress()
            };
            _signalsCollection[index] = signal;

            Synchronized = false;
        }

        public virtual void Clear()
        {
            if (CanClear())
            {
                _dataloggerManager.Clear();
            }
        }

        /// <summary>
        /// Writes the model to the drive, then reads it back so that Synchronized reflects the
        /// outcome.
        /// </summary>
        public virtual void Configure()
        {
            DataLoggerResult result = CanConfigure();
            if (!(bool)result)
            {
                _uiService.ShowError(result.Reason);
                return;
            }

            // The board comes from Settings or, failing that, from a lookup by identifier; the
            // lookup result is stored in Settings only after the write succeeds.
            Board board = Settings.Board ?? _boardProspector.Find(Settings.BoardIdentifier);
            ushort identifier = _dataloggersManager.FindIdentifierByIndex(Settings.Board != null ? Settings.Board.Drive : null, Settings.Index, false);
            // A temporary manager, used only for this write and disposed in the finally block;
            // GetDataloggerManager returns null if the logger cannot be read or has no data.
            IDataLoggerManager dataloggerManager = GetDataloggerManager(identifier, board != null ? board.Drive : null);

            if (dataloggerManager == null)
            {
                // The message shows identifier + 1, so identifier 0 appears as 1.
                _loggerManager.LogError(String.Format(Translator.ToDefaultLanguage(DataLoggerResources.boardNotFound), identifier + 1));
                _uiService.ShowError(String.Format(Translator.Translate(DataLoggerResources.boardNotFound), identifier + 1));
                return;
            }

            try
            {
                // A running logger must be stopped before new settings are written. The loop polls
                // up to five times at 500 ms, about 2.5 seconds, and stops early once Running
                // clears.
                if (dataloggerManager.Status.Running)
                {
                    dataloggerManager.Stop();

                    int i = 0;
                    while (i < 5)
                    {
                        Thread.Sleep(500);
                        if (!dataloggerManager.Status.Running)
                        {
                            break;
                        }
                        i++;
                    }

                    // If the logger still runs after polling, the write is abandoned with an
                    // error; the finally block still disposes the manager.
                    if (dataloggerManager.Status.Running)
                    {
                        _loggerManager.LogError(Translator.ToDefaultLanguage(DataLoggerResources.dataNotUploaded));
                        _uiService.ShowError(Translator.Translate(DataLoggerResources.dataNotUploaded));
                        return;
                    }
                }

                // Converts this model into the manager's settings, then sends them to the drive.
                _viewModelConverter.CopyModelToDataLogger(this, dataloggerManager);
                dataloggerManager.SetDataToDrive();
            }
            finally
            {
                dataloggerManager.Dispose();
            }

            if (Settings.Board == null)
            {
                Settings.Board = _boardProspector.Find(Settings.BoardIdentifier);
            }

            // Reads the written settings back; its result sets Synchronized, which picks the
            // message shown below.
            ConfigureViewModel();

            DataLoggerChangedGlobalEvent localEvent = _dataLoggerChangedGlobalEvent;
            // Other instances that show the same board and index react to MODEL_CONFIGURE in
            // DataloggerChangedEvent.
            localEvent?.Publish(new DataloggerChangedEventArgs(this, true, "MODEL_CONFIGURE"));

            if (Synchronized)
            {
                _uiService.ShowMessage(Translator.Translate(DataLoggerResources.configureComplete));
            }
            else
            {
                _uiService.ShowMessage(Translator.Translate(DataLoggerResources.unableSetData));
            }
        }

        /// <summary>
        /// Resets the model, swaps in a fresh manager for the selected logger, and copies the
        /// drive's settings into the model. It returns true and sets Synchronized only when the
        /// drive data was read.
        /// </summary>
        public virtual bool ConfigureViewModel()
        {
            bool value = false;

            try
            {
                // Clears status, timing, triggers and signals first, so a failed read leaves an
                // empty model rather than stale data.
                InitImageResource();
                PropertiesChanged?.Invoke(this, new DataloggerChangedEventArgs(this, true, "MODEL_CONFIGURE"));

                // Suspension starts after the reset, so the reset's own notices still go out.
                _suspendNotification = true;

                if (_dataloggerManager != null && _dataloggerManager.Status != null)
                {
                    // The old manager is unhooked before replacement so its status changes no
                    // longer reach this instance.
                    _dataloggerManager.PropertyChanged -= DataloggerManagerPropertyChanged;
                    _dataloggerManager.Dispose();
                }

                ushort identifier = _dataloggersManager.FindIdentifierByIndex(Settings.Board != null ? Settings.Board.Drive : null, Settings.Index, false);
                // Replaces _dataloggerManager, which may become null when the identifier is
                // MaxValue or the read fails.
                IBoardDrive(identifier);

                if (_dataloggerManager == null || _dataloggerManager.Status == null)
                {
                    return false;
                }

                // Hooked to the new manager so later status changes flow to Settings and to the
                // global event.
                _dataloggerManager.PropertyChanged += DataloggerManagerPropertyChanged;
                _viewModelConverter.CopyDataLoggerToModel(_dataloggerManager, this);
                RefreshPlotData();

                PropertiesChanged?.Invoke(this, new DataloggerChangedEventArgs(this, true, "MODEL_CONFIGURE"));
                ModelConfigured?.Invoke(this, new ModelConfiguredEventArgs(ModelConfiguredEventArgs.ConfiguredMode.Drive));

                value = true;
                return true;
            }
            finally
            {
                // Notifications resume before Synchronized is assigned, so its PropertyChanged is
                // raised.
                _suspendNotification = false;
                Synchronized = value;
            }
        }

        /// <summary>
        /// Loads a saved configuration into the model without touching the drive; the result is
        /// always left unsynchronized.
        /// </summary>
        public virtual void ConfigureViewModel(IDataLoggerConfig config)
        {
            try
            {
                _suspendNotification = true;

                _viewModelConverter.CopyConfigToModel(config, this);
                // Settings.Board is set while notifications are suspended, so
                // Settings_PropertyChanged does not update the selector's predefined channel here.
                Settings.Board = GetPlcBoard(config);

                if (Settings.Board != null && Settings.Index == UInt16.MaxValue)
                {
                    // With a board but no index, the last logger is picked: a count of 3 gives
                    // index 2, and a count of 0 keeps 0xffff for no datalogger.
                    int loggerCount = Count();
                    Settings.Index = (ushort)(loggerCount == 0 ? 0xffff : loggerCount - 1);
                }

                // Reads the live status of the chosen logger into Settings without changing
                // _dataloggerManager.
                UpdateStatus();
                RefreshPlotData();
            }
            finally
            {
                _suspendNotification = false;
                Synchronized = false;
                // For Configure Plots Data
                ModelConfigured?.Invoke(this, new ModelConfiguredEventArgs(ModelConfiguredEventArgs.ConfiguredMode.Deserialization));
                // Trigger Signal Change
                PropertiesChanged?.Invoke(this, new DataloggerChangedEventArgs(this, true, "MODEL_CONFIGURE"));
            }
        }

        /// <summary>
        /// Loads a deserialized plot as the model, treating it as cloud platform data; the result
        /// is always left unsynchronized.
        /// </summary>
        public virtual void ConfigureViewModel(PlotDeserializationResult value)
        {
            try
            {
                _suspendNotification = true;

                _plotDeserializationResult = value;
                _viewModelConverter.CopyPlotToModel(value, this, BoardPlatformType.cloud);

                // Only the identifier already stored in Settings is looked up here; there is no
                // fallback to the signals' boards as in GetPlcBoard.
                Settings.Board = _boardProspector.Find(Settings != null ? Settings.BoardIdentifier : null);

                if (Settings.Board != null && Settings.Index == UInt16.MaxValue)
                {
                    int loggerCount = Count();
                    Settings.Index = (ushort)(loggerCount == 0 ? 0xffff : loggerCount - 1);
                }

                UpdateStatus();
            }
            finally
            {
                _suspendNotification = false;
                Synchronized = false;
                // For Configure Plots Data
                ModelConfigured?.Invoke(this, new ModelConfiguredEventArgs(ModelConfiguredEventArgs.ConfiguredMode.Deserialization));
                // Trigger Signal Change
                PropertiesChanged?.Invoke(this, new DataloggerChangedEventArgs(this, true, "MODEL_CONFIGURE"));
            }
        }

        /// <summary>
        /// Counts DataLogger-type loggers on the selected board's drive, or with a null drive when
        /// no board is set; returns 0 without a manager.
        /// </summary>
        public virtual int Count()
        {
            int dataLoggerCount = 0;
            IDataLoggersManager manager = _dataloggersManager;
            if (manager != null)
            {
                Board board = Settings == null ? null : Settings.Board;
                IDeviceDrive device = board != null ? board.Drive : null;
                dataLoggerCount = manager.GetDataloggersCount(device, DataloggerType.DataLogger);
            }

            return dataLoggerCount;
        }

        /// <summary>
        /// Detaches every handler this instance registered and drops the settings, after which most
        /// members that read Settings or the managers can no longer be used.
        /// </summary>
        public virtual void Dispose()
        {
            AttachSettingsEvents(_settings, false);

            if (_parametersSelector != null)
            {
                _parametersSelector.PredefinedChannel = null;
            }

            if (_dataloggerManager != null)
            {
                _dataloggerManager.PropertyChanged -= DataloggerManagerPropertyChanged;
            }

            if (_driveConnectivityService != null)
            {
                _driveConnectivityService.ChannelStatusChanged -= DriveConnectivityServiceChannelStatusChanged;
            }

            _dataloggersManager = null;
            _dataLoggerChangedGlobalEvent?.Unsubscribe(DataloggerChangedEvent);
            _dataLoggerChangedGlobalEvent = null;

            if (_settings != null)
            {
                _settings.Dispose();
            }
            _settings = null;
        }

        /// <summary>
        /// The sixth flag is always true; the last one is the success of CanConfigure.
        /// </summary>
        public virtual DataLoggerControllerStatusEventArgs GetControllerStatus()
        {
            return new DataLoggerControllerStatusEventArgs(CanUpload(), CanStart(), CanStop(), CanTrigger(), CanClear(), true, (bool)CanConfigure());
        }

        /// <summary>
        /// Negative input gives an empty name, 0 gives just "DL", and 2 gives "DL 2".
        /// </summary>
        public virtual string GetDataLoggerName(int index)
        {
            if (index < 0)
            {
                return String.Empty;
            }

            return index < 1 ? Prefix : String.Format("{0} {1}", Prefix, index);
        }

        /// <summary>
        /// Rebuilds the plot from the current model and board identifier, so PlotData follows the
        /// latest edits.
        /// </summary>
        public virtual void RefreshPlotData()
        {
            _plotDeserializationResult =
                _viewModelConverter.CreatePlotFromModel(this, Settings == null ? null : Settings.BoardIdentifier, BoardPlatformType.cloud);
        }

        public virtual void RemoveSignalDefinition(int index)
        {
            if (CanRemoveSignalDefinition(index))
            {
                _signalsCollection.RemoveAt(index);
                Synchronized = false;
            }
        }

        /// <summary>
        /// Ignored while synchronized, so a model that matches the drive keeps its board and index.
        /// </summary>
        public virtual void SelectBoardAndIndex(IDataLoggerConfig config)
        {
            if (Synchronized)
            {
                return;
            }

            // save board identifier
            Settings.Board = GetPlcBoard(config);

            if (Settings.Board == null)
            {
                return;
            }

            // Picks the last logger on the board, as in ConfigureViewModel(IDataLoggerConfig): 0
            // loggers gives 0xffff, 4 gives index 3.
            int loggerCount = Count();

            // assign matching dataloger index
            Settings.Index = (ushort)(loggerCount == 0 ? 0xffff : loggerCount - 1);

            // refresh plot
            RefreshPlotData();
        }

        /// <summary>
        /// Returns an empty array when no selector or service exists, when the device is
        /// disconnected, or when the dialog is not confirmed with OK.
        /// </summary>
        public virtual IParameter[] SelectParameters()
        {
            if (_parametersSelector == null || _driveConnectivityService == null)
            {
                return Enumerable.Empty<IParameter>().ToArray();
            }

            if (_driveConnectivityService.IsConnectedToDevice)
            {
                // The caller's multi-selection setting is saved and restored in finally, so the
                // single-pick mode here never leaks to other users of the selector.
                bool multipleSelectionEnabled = _parametersSelector.EnableMultiSelection;
                try
                {
                    _parametersSelector.EnableMultiSelection = false;

                    if (_parametersSelector.ShowDialog() == DialogResult.OK)
                    {
                        return _parametersSelector.SelectedParameters;
                    }
                    return Enumerable.Empty<IParameter>().ToArray();
                }
                finally
                {
                    _parametersSelector.EnableMultiSelection = multipleSelectionEnabled;
                }
            }

            return Enumerable.Empty<IParameter>().ToArray();
        }

        public virtual void Start()
        {
            if (!CanStart())
            {
                return;
            }
            _dataloggerManager.Start();
        }

        public virtual void Stop()
        {
            if (!CanStop())
            {
                return;
            }
            _dataloggerManager.Stop();
        }

        public virtual void Trigger()
        {
            if (!CanTrigger())
            {
                return;
            }
            _dataloggerManager.Trigger();
        }

        /// <summary>
        /// Pulls recorded data from the logger into the model and plot; a failed check or a failed
        /// upload only shows a warning and returns false.
        /// </summary>
        public virtual bool Upload()
        {
            if (!CanUpload())
            {
                _uiService.ShowWarning(Translator.Translate(DataLoggerResources.manualUploadWarning));
                return false;
            }

            if (!_dataloggerManager.Upload())
            {
                _uiService.ShowWarning(Translator.Translate(DataLoggerResources.manualUploadWarning));
                return false;
            }

            // After a successful upload the model is refreshed from the manager, and
            // ModelConfigured in Drive mode tells listeners to redraw.
            _viewModelConverter.CopyDataLoggerToModel(_dataloggerManager, this);
            RefreshPlotData();

            ModelConfiguredEventArgs args = new ModelConfiguredEventArgs(ModelConfiguredEventArgs.ConfiguredMode.Drive);
            ModelConfigured?.Invoke(this, args);

            return true;
        }

        /// <summary>
        /// Sets _dataloggerManager for the given identifier on the selected board's drive; the
        /// result is null when none can be read.
        /// </summary>
        private void IBoardDrive(ushort identifier)
        {
            Board board = Settings != null ? Settings.Board : null;
            _dataloggerManager = GetDataloggerManager(identifier, board != null ? board.Drive : null);
        }

        /// <summary>
        /// Reacts to global notices from other instances about the same datalogger, meaning the
        /// same Index and BoardIdentifier.
        /// </summary>
        private void DataloggerChangedEvent(DataloggerChangedEventArgs dataloggerChangedEventArgs)
        {
            if (Settings == null)
            {
                return;
            }

            if (dataloggerChangedEventArgs == null || dataloggerChangedEventArgs.Model == null ||
                dataloggerChangedEventArgs.Model.Settings == null)
            {
                return;
            }

            // Own notices are skipped so that a publish from this instance does not feed back into
            // it.
            if (dataloggerChangedEventArgs.Model == this)
            {
                return;
            }

            // An instance with no datalogger or no board identifier matches nothing and ignores
            // all notices.
            if (Settings.Index == UInt16.MaxValue || String.IsNullOrEmpty(Settings.BoardIdentifier))
            {
                return;
            }

            IDataLoggerSettingsViewModel otherSettings = dataloggerChangedEventArgs.Model.Settings;
            if (otherSettings.Index != Settings.Index || otherSettings.BoardIdentifier != Settings.BoardIdentifier)
            {
                return;
            }

            if (dataloggerChangedEventArgs.PropertyName != "StatusData" &&
                dataloggerChangedEventArgs.PropertyName != "MODEL_CONFIGURE")
            {
                return;
            }

            // Depending on the constructor flag, the full model is reloaded from the drive or only
            // the status is refreshed. ConfigureViewModel does not publish on the global event
            // itself.
            if (_synchronizeWithCurrentDrive)
            {
                ConfigureViewModel();
            }
            else
            {
                UpdateStatus();
            }
        }

        /// <summary>
        /// Collects distinct board identifiers from the signals' data bindings; bindings that fail
        /// to parse or have no board are skipped, and a null configuration gives an empty set.
        /// </summary>
        private static HashSet<string> GetBoards(IDataLoggerConfig configuration)
        {
            var result = new HashSet<string>();

            if (configuration == null)
            {
                return result;
            }

            foreach (var signal in configuration.GetSignals())
            {
                ParameterAddress parameterAddress = null;
                if (ParameterAddress.TryParse(signal.DataBinding, out parameterAddress))
                {
                    if (!String.IsNullOrEmpty(parameterAddress.BoardIdentyfier))
                    {
                        result.Add(parameterAddress.BoardIdentyfier);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// UInt16.MaxValue means no datalogger and gives null. Otherwise a manager is returned only
        /// if reading from the drive succeeded and reported filled data, so callers treat null as
        /// not found.
        /// </summary>
        private IDataLoggerManager GetDataloggerManager(ushort index, IDeviceDrive drive)
        {
            IDataLoggerManager dataloggerManager = null;

            if (index != UInt16.MaxValue)
            {
                dataloggerManager = _dataloggersManager.CreateByIdentyfier(drive, index);
            }
            else
            {
                return null;
            }

            if (dataloggerManager != null && (bool)dataloggerManager.GetDataFromDrive() && dataloggerManager.IsDataFilled)
            {
                return dataloggerManager;
            }

            return null;
        }

        /// <summary>
        /// Prefers the board named in Settings; otherwise returns the first board found among those
        /// in the configuration's signals, in the HashSet's unspecified order.
        /// </summary>
        private Board GetPlcBoard(IDataLoggerConfig configuration)
        {
            Board board = _boardProspector.Find(Settings != null ? Settings.BoardIdentifier : null);

            if (board != null)
            {
                return board;
            }

            HashSet<string> boards = GetBoards(configuration);

            foreach (string boardId in boards)
            {
                board = _boardProspector.Find(boardId);

                if (board != null)
                {
                    return board;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds or removes the settings handler; the constructor passes true and Dispose passes
        /// false.
        /// </summary>
        private void AttachSettingsEvents(DataLoggerSettingsViewModel settings, bool attach)
        {
            if (settings == null)
            {
                return;
            }

            if (attach)
            {
                settings.PropertyChanged += Settings_PropertyChanged;
            }
            else
            {
                settings.PropertyChanged -= Settings_PropertyChanged;
            }
        }

        // service connection
        private void DriveConnectivityServiceChannelStatusChanged(object sender, ChannelStatusChangedEventArgs e)
        {
            // Any change in channel status may mean a different or lost drive, so the model is no
            // longer trusted to match it.
            Synchronized = false;
        }

        /// <summary>
        /// Copies the manager's status into Settings on every property change; only StatusData
        /// changes are published, so other views of the same logger can refresh.
        /// </summary>
        private void DataloggerManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Settings.UpdateStatus(_dataloggerManager != null ? _dataloggerManager.Status : null);

            if (e.PropertyName == "StatusData")
            {
                DataLoggerChangedGlobalEvent localEvent = _dataLoggerChangedGlobalEvent;
                localEvent?.Publish(new DataloggerChangedEventArgs(this, true, e.PropertyName));
            }
        }

        // support external change
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_suspendNotification)
            {
                return;
            }

            // Status updates go out as non-immediate and every other change as immediate, for
            // PropertiesChanged listeners.
            bool immediate = e.PropertyName != "StatusData";

            // StatusData, IsLoggerImmediately and Name changes keep the model synchronized; any
            // other setting means the drive needs reconfiguring.
            if (e.PropertyName != "StatusData" && e.PropertyName != "IsLoggerImmediately" && e.PropertyName != "Name")
            {
                Synchronized = false;
            }

            if (e.PropertyName == "Board")
            {
                Board board = Settings != null ? Settings.Board : null;
                if (_parametersSelector != null)
                {
                    // Points the parameter dialog at the new board's channel, or clears it when no
                    // board is set.
                    _parametersSelector.PredefinedChannel = board != null ? board.Channel : null;
                }
            }

            if (e.PropertyName == "Index")
            {
                // An index change raises PropertyChanged with the name "DataLoggerViewModel", not
                // a member name, so bindings may re-read the whole view model.
                OnPropertyChanged("DataLoggerViewModel");
            }

            PropertiesChanged?.Invoke(this, new DataloggerChangedEventArgs(this, immediate, e.PropertyName));
        }

        //---------------------------
        // Notification	
        //---------------------------

        private void OnPropertyChanged(string propertyName)
        {
            // Dropped while a ConfigureViewModel overload is loading data, so bindings see only
            // the final state.
            if (_suspendNotification)
            {
                return;
            }
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Blank state before a reload: empty status, interval 1, no post-trigger time, no
        /// triggers, no signals.
        /// </summary>
        private void InitImageResource()
        {
            _settings.UpdateStatus(new DataLoggerStatusModel());
            _settings.Interval = 1;
            _settings.PostTriggerTime = 0;
            _settings.ClearTriggers();
            _signalsCollection.Clear();
        }

        /// <summary>
        /// Opens a temporary manager for the selected logger, copies its status into Settings if
        /// there is one, and always disposes it; _dataloggerManager is not changed.
        /// </summary>
        private void UpdateStatus()
        {
            Board board = Settings.Board;
            ushort identifier = _dataloggersManager.FindIdentifierByIndex(board != null ? board.Drive : null, Settings.Index, false);

            Board currentBoard = Settings != null ? Settings.Board : null;
            IDataLoggerManager dataloggerManager = GetDataloggerManager(identifier, currentBoard != null ? currentBoard.Drive : null);

            try
            {
                DataLoggerStatusModel status = dataloggerManager != null ? dataloggerManager.Status : null;
                if (status != null)
                {
                    Settings.UpdateStatus(status);
                }
            }
            finally
            {
                if (dataloggerManager != null)
                {
                    dataloggerManager.Dispose();
                }
            }
        }
    }
}
