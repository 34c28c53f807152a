using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Timers;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.DataLoggers
{
    /// <summary>Class that represents single DataLogger in device, reads data from it.</summary>
    public class DataLoggerManager : IDataLoggerManager, IDisposable, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>Identifier of DataLogger on device.</summary>
        private readonly ushort _id;

        /// <summary>Object of element used for reading and writing data from DataLogger.</summary>
        private DataLogger _drive;

        /// <summary>Triggers data of DataLogger.</summary>
        private readonly Dictionary<ushort, DataLoggerTriggerModel> _triggers = new Dictionary<ushort, DataLoggerTriggerModel>();

        /// <summary>DataLogger configuration read from device.</summary>
        private DataloggerConfiguration _configuration;

        /// <summary>DataLogger present on device.</summary>
        private Core.Lib.Interface.IDeviceDrive _device;

        /// <summary>Currently in progress reading data from Drive.</summary>
        private volatile bool _isInProgress;

        /// <summary>DataLogger sample data read from device.</summary>
        private DataloggerSampleSets _sampleSet;

        /// <summary>현재 수집된 데이터로거의 상태</summary>
        private DataLoggerStatusModel _status = DataLoggerStatusModel.Empty();

        /// <summary>Polling timer</summary>
        private System.Timers.Timer _timer;

        /// <summary>Data has read from device.</summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>Indicationn that class has been disposed</summary>
        private bool _isDisposed;
        /// <summary>DataLogger model takin from device</summary>
        private DataloggerProperties? _properties;
        #endregion

        #region Constructors

        /// <summary>Normal constructor.</summary>
        /// <param name="drive">Object of element used for reading and writing data from DataLogger.</param>
        /// <param name="id">Identifier of DataLogger on device.</param>
        public DataLoggerManager(IDeviceDrive drive, ushort id)
        {
            _id = id;
            _device = drive;
            // A null drive, or a GetDataLogger result that is null, leaves the manager
            // uninitialized and every read returns false.
            _drive = (DataLogger)drive?.GetDataLogger();
        }

        #endregion

        /// <summary>Gets polling interval in milliseconds.</summary>
        protected virtual int TimerInterval => 1000;

        #region Implementations of IDataLoggerManager

        /// <summary>Gets DataLogger configuration read from device.</summary>
        public DataloggerConfiguration Configuration => _configuration;

        /// <summary>Gets identifier of DataLogger on device.</summary>
        public ushort Id => _id;

        /// <summary>Indicates that data has been taken from drive.</summary>
        public bool IsDataFilled => Properties.HasValue && _configuration != null && Status != null && Status != Api.Drive.Dataloggers.DataLoggerStatusModel.Empty();

        /// <summary>Indicates that data has been taken from drive.</summary>
        public bool IsDataUploaded => Samples.SampleSet != null;

        /// <summary>Indicates that class has been disposed</summary>
        public bool IsDisposed
        {
            get => _isDisposed;
            private set => _isDisposed = value;
        }

        /// <summary>Indicates that class was succesfully initialized</summary>
        public bool IsInitialized => _drive != null;


        /// <summary>Gets DataLogger property information taken from device.</summary>
        public DataloggerProperties? Properties
        {
            get => _properties;
            private set => _properties = value;
        }

        /// <summary>Gets samples taken from device.</summary>
        public DataloggerSampleSets Samples => _sampleSet;

        /// <summary>Gets status of whole DataLogger, determins running state and sample fill state.</summary>
        public DataLoggerStatusModel Status
        {
            get => _status;
            private set
            {
                // Change notification fires only when the status differs, so repeated polls of an
                // unchanged status raise no event.
                if (_status == value) return;

                _status = value;
                NotifyPropertyChanged("Status");
            }
        }

        /// <summary>Gets dictionary of triggers with indentifier as key.</summary>
        public Dictionary<ushort, DataLoggerTriggerModel> TriggersData => _triggers;

        /// <summary>Clears DataLogger for new measurement.</summary>
        public void Clear()
        {
            // While polling, Status is already fresh from the timer, so no extra read is made.
            if (!IsPolling())
            {
                TakeStatusFromDrive();
            }

            // Only a running recorder gets Stop; an idle one is left as it is.
            if (!Status.Running)
            {
                return;
            }

            _drive.WriteDataLoggerCommand(_id, DataloggerCommand.Stop);

            if (!IsPolling())
            {
                TakeStatusFromDrive();
            }
        }

        /// <summary>Releases internal resources.</summary>
        public void Dispose()
        {
            try
            {
                DisposeTimer();
                _triggers.Clear();
                _device = null;
                _drive = null;
            }
            finally
            {
                // Set in finally so the manager is marked disposed even if releasing the timer
                // throws.
                IsDisposed = true;
            }
        }

        /// <summary>Gets data from device.</summary>
        /// <returns>Operation result.</returns>
        public DataLoggerResult GetDataFromDrive()
        {
            // Order matters: configuration, properties, status, then triggers. Each step clears
            // its own cached data first, so a failure leaves that part empty and IsDataFilled
            // false.
            if (!CanAccessDriveProperties())
            {
                return false;
            }

            if (!TakeDataloggerDataFromDrive())
            {
               return false;
            }

            if (!TakeStatusFromDrive())
            {
                return false;
            }

            if (!TakeTriggerDataFromDrive())
            {
                return false;
            }

            // Polling follows the running state just read: it starts when running, stops
            // otherwise.
            if (Status.Running)
            {
                StartPolling();
            }
            else
            {
                StopPolling();
            }

            return true;
        }

        /// <summary>Sets dataLogger configuration and triggers to drive.</summary>
        /// <returns>Operation result.</returns>
        public DataLoggerResult SetDataToDrive()
        {
            // Configuration and triggers are written only while the recorder is idle.
            if (Status.Running)
            {
                return false;
            }

            // Passed by ref, so the drive may change the stored configuration during the write.
            _drive.WriteDataLoggerConfiguration(_id, ref _configuration);

            foreach (var trigger in _triggers)
            {
                if (trigger.Value == null)
                {
                    continue;
                }

                // Settings is copied to a local because a property cannot be passed by ref.
                var tmp = trigger.Value.Settings;

                _drive.WriteTriggerSettings(trigger.Key, ref tmp);
            }

            // FillAndStore is sent last, after configuration and all triggers have been written.
            _drive.WriteDataLoggerCommand(_id, DataloggerCommand.FillAndStore);

            return true;
        }

        /// <summary>Starts DataLogger on drive.</summary>
        public void Start()
        {
            try
            {
                TakeStatusFromDrive();

                if (Status.Running)
                {
                    return;
                }

                _drive.WriteDataLoggerCommand(_id, DataloggerCommand.Start);

                // Start may not take effect at once; status is read again to see whether the
                // recorder really runs.
                TakeStatusFromDrive();

                if (Status.Running)
                {
                    return;
                }

                // Start did not leave the recorder running, so Stop returns it to a known idle
                // state.
                _drive.WriteDataLoggerCommand(_id, DataloggerCommand.Stop);

                TakeStatusFromDrive();
            }
            finally
            {
                // Runs even if a drive call throws, so a recorder left running is always polled.
                if (Status.Running && !IsPolling())
                {
                    StartPolling();
                }
            }
        }

        /// <summary>Stops DataLogger on drive.</summary>
        public void Stop()
        {
            try
            {
                _drive.WriteDataLoggerCommand(_id, DataloggerCommand.Stop);

                TakeStatusFromDrive();

                // Stop alone did not halt recording; Abort is the fallback.
                if (Status.Running)
                {
                    _drive.WriteDataLoggerCommand(_id, DataloggerCommand.Abort);
                    TakeStatusFromDrive();
                }
            }
            finally
            {
                // Polling ends only once the drive reports not running; otherwise the timer keeps
                // tracking the state.
                if (!Status.Running && IsPolling())
                {
                    StopPolling();
                }
            }
        }

        /// <summary>Triggers DataLogger on drive.</summary>
        public void Trigger()
        {
            if (!Status.Running || _isInProgress)
            {
                return;
            }

            try
            {
                // Blocks timer ticks, Upload and a second Trigger while the drive is still
                // recording post-trigger samples.
                _isInProgress = true;

                // Sleep length is the post-trigger sample count scaled by the multiplier and the
                // tick value of the configured time level. Properties must already be read, or
                // Value throws, and TimeLevel must index inside TimeLevels.
                var interval = _configuration.PostTriggerCount * _configuration.Multiplier * Properties.Value.TimeLevels[(int)_configuration.TimeLevel];

                _drive.WriteDataLoggerCommand(_id, DataloggerCommand.Trigger);
                // Interval is multiplied by 10 to get TimeSpan ticks of 100 ns, so a time level
                // value counts as microseconds; one extra second is added. Example: 100 samples,
                // multiplier 2, level 50 gives 10000 us, sleep 0.01 s plus 1 s = 1.01 s.
                Thread.Sleep(new TimeSpan((interval * 10) + System.TimeSpan.TicksPerSecond));

                TakeStatusFromDrive();
            }
            finally
            {
                _isInProgress = false;

                if (!Status.Running && IsPolling())
                {
                    StopPolling();
                }
            }
        }

        /// <summary>Uploads samples taken from device.</summary>
        /// <returns>Operation result.</returns>
        public bool Upload()
        {
            if (!IsInitialized)
            {
                return false;
            }

            // With data already cached, only the status is refreshed; otherwise everything is read
            // first.
            if (IsDataFilled)
            {
                if (!TakeStatusFromDrive())
                {
                    return false;
                }
            }
            else if (!(bool)GetDataFromDrive())
            {
                return false;
            }

            // Samples can only be read from a stopped recorder whose buffer is filled.
            if (Status.Running || !Status.Filled)
            {
                return false;
            }

            if (_isInProgress)
            {
                return false;
            }

            try
            {
                _isInProgress = true;

                var newSets = default(DataloggerSampleSets);
                // One sample set is made ready for each signal the recorder reports.
                newSets.SampleSet = new DataloggerSampleSet[Properties.Value.NumberOfSignals];

                // Only a return value of 0 counts as success here, unlike the -1 check used by the
                // other reads.
                var result = _drive.ReadDataLoggerSamples(_id, Properties.Value.NumberOfSignals, ref newSets) == 0;

                if (result == false)
                {
                    // On failure the old samples are dropped, so IsDataUploaded gives false.
                    _sampleSet = default(DataloggerSampleSets);

                    return false;
                }

                _sampleSet = newSets;
            }
            finally
            {
                _isInProgress = false;
            }

            return true;
        }
        #endregion

        /// <summary>Creates polling timer.</summary>
        private void CreateTimer()
        {
            // Any existing timer is released first so its handler is never attached twice.
            if (_timer != null)
            {
                DisposeTimer();
            }

            _timer = new System.Timers.Timer { Interval = TimerInterval };
            _timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>Releases polling timer.</summary>
        private void DisposeTimer()
        {
            if (_timer == null)
            {
                return;
            }

            // The handler is detached before stopping so a late tick cannot reach this instance.
            _timer.Elapsed -= OnTimerElapsed;
            _timer.Stop();
            _timer.Close();
            _timer.Dispose();
            _timer = null;
        }

        /// <summary>Indicates that polling timer is running.</summary>
        /// <returns>True when polling is active.</returns>
        private bool IsPolling()
        {
            return _timer != null && _timer.Enabled;
        }

        /// <summary>Reads status from device on every timer tick.</summary>
        /// <param name="sender">Timer.</param>
        /// <param name="e">Event data.</param>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // A trigger or upload owns the drive link for now; this tick is skipped, and the next
            // tick polls again.
            if (_isInProgress)
            {
                return;
            }

            // The timer may fire once more after Dispose, because Elapsed runs on a thread-pool
            // thread.
            if (IsDisposed)
            {
                StopPolling();
                return;
            }

            TakeStatusFromDrive();

            // Disposal can happen during the status read, so it is checked again before polling
            // continues.
            if (IsDisposed || Status == null || !Status.Running)
            {
                StopPolling();
            }
        }

        /// <summary>Starts polling status from device.</summary>
        private void StartPolling()
        {
            if (_timer == null)
            {
                CreateTimer();
            }

            if (!_timer.Enabled)
            {
                _timer.Start();
            }
        }

        /// <summary>Stops polling status from device.</summary>
        private void StopPolling()
        {
            if (_timer != null && _timer.Enabled)
            {
                _timer.Stop();
            }
        }

        /// <summary>Notifies object subscribers about changes in property.</summary>
        /// <param name="propertyName">Name of property that has been changed.</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler == null) return;

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Reads DataLogger configuration from device.</summary>
        /// <returns>Operation result.</returns>
        private bool CanAccessDriveProperties()
        {
            // Cleared first, so a failed read never leaves an old configuration in place.
            _configuration = null;

            if (!IsInitialized)
            {
                return false;
            }

            var tmpConfiguration = new DataloggerConfiguration();

            if (_drive.ReadDataLoggerConfiguration(_id, ref tmpConfiguration) == -1)
            {
                return false;
            }

            _configuration = tmpConfiguration;

            return _configuration != null;
        }

        /// <summary>Reads DataLogger data from device.</summary>
        /// <returns>Operation result.</returns>
        private bool TakeDataloggerDataFromDrive()
        {
            Properties = null;

            if (!IsInitialized)
            {
                return false;
            }

            var tmpProps = default(DataloggerProperties);
            // TimeLevels gets a list before the read so the drive can fill it through ref.
            tmpProps.TimeLevels = new List<uint>();

            if (_drive.ReadDataLoggerProperties(_id, ref tmpProps) == -1)
            {
                return false;
            }

            Properties = new DataloggerProperties?(tmpProps);

            return Properties.HasValue;
        }

        /// <summary>Reads DataLogger status from device.</summary>
        /// <returns>Operation result.</returns>
        private bool TakeStatusFromDrive()
        {
            if (!IsInitialized)
            {
                // An unusable drive reports Empty, which also makes IsDataFilled false.
                Status = DataLoggerStatusModel.Empty();
                return false;
            }

            var tmpStatus = default(DataloggerStatus);

            if (_drive.ReadDataLoggerStatus(_id, ref tmpStatus) == -1)
            {
                Status = DataLoggerStatusModel.Empty();
                return false;
            }

            Status = new DataLoggerStatusModel(tmpStatus);

            // A read that gives back a status equal to Empty counts as a failure.
            return Status != DataLoggerStatusModel.Empty();
        }

        /// <summary>Reads triggers data from device.</summary>
        private bool TakeTriggerDataFromDrive()
        {
            _triggers.Clear();

            if (!IsInitialized)
            {
                return false;
            }

            // With no device or no device properties the count is 0 and no triggers are read.
            uint triggerAmount = _device?.Properties?.NumberOfTrigger ?? default(uint);
            ushort triggerStarted = 0;

            for (ushort j = 0; j < triggerAmount; j++)
            {
                var tmpProps = new TriggerProperties();
                var tmpSettings = new TriggerSettings();

                _drive.ReadTriggerProperties(j, ref tmpProps);

                // Only triggers that support the Scope recorder type are kept; the dictionary key
                // stays the drive trigger index.
                if (!tmpProps.DataloggerTypes.Contains(DataloggerType.Scope))
                {
                    continue;
                }

                _drive.ReadTriggerSettings(j, ref tmpSettings);
                // The second index counts only the kept triggers, so it runs 0, 1, 2 with no gaps.
                _triggers[j] = new DataLoggerTriggerModel(j, triggerStarted++, tmpProps, tmpSettings);
            }

            return true;
        }
    }
}
