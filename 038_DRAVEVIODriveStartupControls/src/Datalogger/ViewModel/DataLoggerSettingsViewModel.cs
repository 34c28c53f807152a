/*
 * Holds one data logger's settings for a property grid: the board, logger index, trigger
 * collection, post-trigger time, sampling interval and status. Connectivity comes from the parent
 * DataLoggerViewModel, and IsIndexBrowsable and IsBoardBrowsable allow index and board editing
 * only while a device is connected and the parent does not do logger selection itself. Setters
 * ignore unchanged values and raise PropertyChanged. Changes inside subscribed triggers are
 * re-raised under a "Triggers"-prefixed name. UpdateStatus refreshes the kept status object and
 * the derived Status and TriggeredBy texts, and Dispose detaches handlers and releases triggers,
 * status and parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Datalogger.Converters;
using DRAVEVIO.DriveStartup.Controls.DataLogger;
using DRAVEVIO.DriveStartup.Controls.DataLogger.Converters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using Core.Lib.BaseClass;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
    [TypeConverter(typeof(DataLoggerSettingsViewModelConverter))]
    public class DataLoggerSettingsViewModel : IDataLoggerSettingsViewModel, IDriveConnectivityProvider,
        INotifyPropertyChanged, IDisposable
    {
        #region Private fields
        /// <summary>
        /// Starting interval for new instances; the Interval setter takes any uint, including zero,
        /// because IsIntervalValid returns true for every value.
        /// </summary>
        private const uint DefaultInterval = 1;

        private Board _board;
        /// <summary>
        /// Starts as an empty string, not null, so it stays a string until a board with a channel
        /// is assigned.
        /// </summary>
        private string _boardIdentifier = string.Empty;
        private uint _interval = DefaultInterval;
        /// <summary>
        /// Only link to the owning view model; Dispose sets it to null, after which Parent and
        /// DriveConnectivityService both return null.
        /// </summary>
        private DataLoggerViewModel _parent;
        private uint _postTriggerTime;
        /// <summary>
        /// Created up front so UpdateStatus can copy into it; it is replaced only when UpdateStatus
        /// gets null, and set to null by Dispose.
        /// </summary>
        private DataLoggerStatusModel _status = new DataLoggerStatusModel();
        /// <summary>
        /// Only triggers added through AddTriggerSettings are subscribed to
        /// OnTriggerPropertyChanged by this class; a collection assigned through the Triggers
        /// setter gets no subscription here.
        /// </summary>
        private TriggerSettingsViewModelCollection _triggers = new TriggerSettingsViewModelCollection();
        private ushort _index;

        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataLoggerSettingsViewModel" /> class.
        /// </summary>
        public DataLoggerSettingsViewModel(DataLoggerViewModel parent)
        {
            _parent = parent;
            // Starting at ushort.MaxValue (65535) rather than 0 means a first assignment of 0
            // counts as a change and raises PropertyChanged.
            _index = ushort.MaxValue;
        }

        #endregion

        #region Event related code

        /// <inheritdoc />
        public virtual event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        /// <inheritdoc />
        [Browsable(false)]
        public virtual IDriveConnectivityService DriveConnectivityService
        {
            get
            {
                // Parent is read once so the null check and the later use see the same reference.
                var parent = Parent;
                if (parent == null)
                {
                    return null;
                }

                return parent.DriveConnectivityService;
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public virtual DataLoggerViewModel Parent => _parent;

        /// <inheritdoc />
        [TypeConverter(typeof(IndexToDataLoggerConverter))]
        [PropertyOrder(1)]
        [LocalizedDisplayName("DataLogger.Title")]
        [LocalizedCategory("DS.DataLogger.Control")]
        [Editor(typeof(DataLoggersCountEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [Browsable(true)]
        public virtual ushort Index
        {
            get => _index;
            set
            {
                if (_index == value)
                {
                    return;
                }

                _index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        /// <inheritdoc />
        public virtual bool IsIndexBrowsable()
        {
            // Example: with a parent and service but IsConnectedToDevice false, this returns
            // false, so the index cannot be edited while offline.
            return (Parent != null) && DriveConnectivityService != null &&
                   DriveConnectivityService.IsConnectedToDevice &&
                   !Parent.DataloggerSelectionOutsideModel;
        }

        /// <inheritdoc />
        [TypeConverter(typeof(BoardToBoardIdentyfierConverter))]
        [PropertyOrder(0)]
        [LocalizedDisplayName("Global.Board")]
        [LocalizedCategory("DS.DataLogger.Control")]
        [Editor(typeof(BoardEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [Browsable(true)]
        public virtual Board Board
        {
            get => _board;
            set
            {
                if (_board == value)
                {
                    return;
                }

                _board = value;
                // A board without a channel, or a null board, leaves BoardIdentifier at its
                // previous value.
                if (_board?.Channel != null)
                {
                    // BoardIdentifier raises its own notification here, before the Board
                    // notification below, so listeners see the identifier change first.
                    BoardIdentifier = _board?.Channel?.ToBoardIdentifier() ?? string.Empty;
                }

                OnPropertyChanged(nameof(Board));
            }
        }

        /// <inheritdoc />
        public virtual bool IsBoardBrowsable()
        {
            return Parent != null && DriveConnectivityService != null &&
                   DriveConnectivityService.IsConnectedToDevice &&
                   !Parent.DataloggerSelectionOutsideModel;
        }

        /// <inheritdoc />
        [Browsable(false)]
        public virtual string BoardIdentifier
        {
            get => _boardIdentifier;
            set
            {
                // Ordinal comparison, so a value differing only in letter case counts as a change
                // and is stored.
                if (string.Equals(_boardIdentifier, value, StringComparison.Ordinal))
                {
                    return;
                }

                // IsValid returns true for every input, so any differing value, null included, is
                // stored and announced.
                if (!IsValid(value))
                {
                    return;
                }

                _boardIdentifier = value;
                OnPropertyChanged(nameof(BoardIdentifier));
            }
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Bug in Resharper")]
        private bool IsValid(string value)
        {
            return true;
        }

        /// <inheritdoc />
        [ReadOnly(true)]
        [Browsable(true)]
        [PropertyOrder(11)]
        [LocalizedDisplayName("DS.DataLogger.Status.TriggeredBy")]
        [LocalizedCategory("DS.DataLogger.Settings.Title")]
        public virtual string TriggeredBy
        {
            get
            {
                // With no status, or a status that is not triggered, the text is empty whatever id
                // the status holds.
                if (_status == null || !_status.Triggered)
                {
                    return string.Empty;
                }

                // The status carries only a trigger id; if a trigger with that id is found, its
                // type's translation is shown. Otherwise the translated Global.Id label is
                // followed by a space and the raw id, for example the label then "7".
                var trigger = _triggers.FindByTriggerId(_status.TriggeredBy);
                if (trigger != null)
                {
                    return TriggerTypeConverter.GetTranslation(trigger.Type);
                }

                return $"{Translator.Translate(Global.Id)} {_status.TriggeredBy}";
            }
        }

        /// <inheritdoc />
        public virtual bool IsTriggeredByBrowsable()
        {
            return true;
        }

        /// <inheritdoc />
        [PropertyOrder(15)]
        [LocalizedDisplayName("Global.Triggers")]
        [LocalizedCategory("DS.DataLogger.Settings.Title")]
        [TypeConverter(typeof(TriggerSettingsViewModelCollectionConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(NoneUITypeEditor), typeof(UITypeEditor))]
        [ReadOnly(false)]
        [Browsable(true)]
        public virtual TriggerSettingsViewModelCollection Triggers
        {
            get => _triggers;
            set
            {
                if (_triggers == value)
                {
                    return;
                }

                _triggers = value;
                // TriggeredBy is raised as well because its text comes from looking the status id
                // up in the collection that was just replaced.
                OnPropertyChanged(nameof(TriggeredBy));
                OnPropertyChanged(nameof(Triggers));
            }
        }

        /// <inheritdoc />
        public virtual ITriggerSettingsViewModel AddTriggerSettings(ushort triggerIndex)
        {
            TriggerSettingsViewModel trigger;

            // The candidate is built first so FindByName can compare it with existing entries; on
            // a match it is dropped without subscribing and null is returned.
            trigger = new TriggerSettingsViewModel(triggerIndex, this);
            if (_triggers.FindByName(trigger) == null)
            {
                // Subscribing before adding means the trigger forwards its property changes as
                // soon as it is in the collection.
                UpdateTriggerSubscription(trigger, true);
                _triggers.Add(trigger);
                return trigger;
            }

            return null;
        }

        /// <inheritdoc />
        public virtual void ClearTriggers()
        {
            // Each trigger is unsubscribed and disposed before the collection is cleared, so
            // removed triggers no longer forward notifications into this view model.
            foreach (var triggerSettings in _triggers)
            {
                triggerSettings.PropertyChanged -= OnTriggerPropertyChanged;
                triggerSettings.Dispose();
            }

            _triggers.Clear();
        }

        /// <inheritdoc />
        public virtual IEnumerable<ITriggerSettingsViewModel> GetTriggers()
        {
            // ToList takes a snapshot, so later AddTriggerSettings or ClearTriggers calls do not
            // change a sequence already returned.
            return _triggers.Cast<ITriggerSettingsViewModel>().ToList();
        }

        private void UpdateTriggerSubscription(TriggerSettingsViewModel trigger, bool subscribe)
        {
            if (trigger == null)
            {
                return;
            }

            if (subscribe)
            {
                trigger.PropertyChanged += OnTriggerPropertyChanged;
            }
            else
            {
                trigger.PropertyChanged -= OnTriggerPropertyChanged;
            }
        }

        private void OnTriggerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // For example, a trigger raising "Type" reaches this object's listeners as
            // "TriggersType", so they can tell nested trigger changes from the Triggers property
            // itself.
            var name = nameof(Triggers) + e.PropertyName;
            OnPropertyChanged(name);
        }

        /// <inheritdoc />
        [PropertyOrder(13)]
        [LocalizedDisplayName("DS.DataLogger.Settings.PostTrigTime")]
        [LocalizedCategory("DS.DataLogger.Settings.Title")]
        [TypeConverter(typeof(UInt32Converter))]
        [ReadOnly(false)]
        [Browsable(true)]
        public virtual uint PostTriggerTime
        {
            get => _postTriggerTime;
            set
            {
                if (_postTriggerTime == value)
                {
                    return;
                }

                // IsPostTriggerTimeValid accepts every value, so any differing uint, zero
                // included, is stored.
                if (!IsPostTriggerTimeValid(value))
                {
                    return;
                }

                _postTriggerTime = value;
                OnPropertyChanged(nameof(PostTriggerTime));
            }
        }

        private bool IsPostTriggerTimeValid(uint value)
        {
            return true;
        }

        /// <inheritdoc />
        [PropertyOrder(12)]
        [LocalizedDisplayName("DS.DataLogger.Settings.IntervalAndUnit")]
        [LocalizedCategory("DS.DataLogger.Settings.Title")]
        [TypeConverter(typeof(UInt32Converter))]
        [ReadOnly(false)]
        [Browsable(true)]
        public virtual uint Interval
        {
            get => _interval;
            set
            {
                if (_interval == value)
                {
                    return;
                }

                if (!IsIntervalValid(value))
                {
                    return;
                }

                _interval = value;
                OnPropertyChanged(nameof(Interval));
            }
        }

        /// <inheritdoc />
        public virtual bool IsIntervalReadonly()
        {
            // Always false, so the interval is never shown read-only through this check.
            return false;
        }

        private bool IsIntervalValid(uint value)
        {
            return true;
        }

        /// <inheritdoc />
        [PropertyOrder(10)]
        [LocalizedCategory("DS.DataLogger.Settings.Title")]
        [Browsable(true)]
        [ReadOnly(true)]
        public virtual string Status => _status?.ToString() ?? string.Empty;

        /// <inheritdoc />
        [Browsable(false)]
        public virtual DataLoggerStatusModel StatusData => _status;

        /// <inheritdoc />
        public virtual bool IsStatusBrowsable()
        {
            // _status is set to null only by Dispose, so this stays true until the object is
            // disposed.
            return _status != null;
        }

        /// <inheritdoc />
        public virtual void UpdateStatus(DataLoggerStatusModel newStatus)
        {
            if (newStatus == null)
            {
                // A null input resets to a fresh default status. Otherwise the existing instance
                // is updated in place, so a reference taken earlier from StatusData sees the new
                // values.
                _status = new DataLoggerStatusModel();
            }
            else
            {
                _status.CopyFrom(newStatus);
            }

            // Both texts are raised because Status and TriggeredBy are computed from _status on
            // every read.
            OnPropertyChanged(nameof(TriggeredBy));
            OnPropertyChanged(nameof(Status));
        }

        /// <inheritdoc />
        public virtual void Dispose()
        {
            // Subscribers are dropped first, so the steps that follow send no notifications to
            // outside listeners.
            PropertyChanged = null;
            // This unsubscribes and disposes every trigger before the parent and status references
            // are released.
            ClearTriggers();
            _parent = null;
            _status?.Dispose();
            // After this, Status returns an empty string, TriggeredBy returns empty text, and
            // IsStatusBrowsable returns false.
            _status = null;
            _board = null;
        }

        /// <inheritdoc />
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Every notification in this class goes through here, including the forwarded
            // "Triggers"-prefixed names, so an override sees all of them.
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
