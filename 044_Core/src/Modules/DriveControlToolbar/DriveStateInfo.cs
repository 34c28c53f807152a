/*
 * Mirrors one drive's fault, warning, local-control, running and reference flags as properties
 * that raise change notifications, and derives an IsInValidState flag from four of them. The
 * constructor subscribes to the drive's DriveInfoChanged event and loads every flag once. Each
 * event after that runs the per-flag Update methods, which copy only the flags that differ and
 * then re-run the validity check. Dispose detaches the handler, after which every update is a
 * no-op.
 */
using System;
using System.Text;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.BaseClass;

namespace Core.Modules.DriveControlToolbar
{
    public class DriveStateInfo : NotifyPropertyBase, IDisposable
    {
        #region Constants

        /// <summary>
        /// These strings are what the setters pass to RaisePropertyChanged, so each must equal the
        /// name of the property it announces; GetStateConditionsText also uses them as labels.
        /// </summary>
        public const string FaultPropertyName = "IsInFault";
        public const string LocalControlPropertyName = "IsInLocalControl";
        public const string ReferenceActivePropertyName = "IsReferenceAllowed";
        public const string RunningPropertyName = "IsRunning";
        public const string StateValidPropertyName = "IsInValidState";
        public const string WarningPropertyName = "IsInWarning";

        #endregion

        #region fields

        /// <summary>
        /// Null when the constructor got no drive or after Dispose; every update method checks this
        /// before reading the drive.
        /// </summary>
        private IActiveDrive _activeDrive;
        private bool _isInFault;
        private bool _isInLocalControl;
        private bool _isInValidState;
        private bool _isInWarning;
        private bool _isReferenceAllowed;
        private bool _isRunning;
        private ICustomLogger _logger;

        #endregion

        #region Constructors

        /// <summary>
        /// With a null drive the instance keeps all flags false, subscribes to nothing and never
        /// updates, but the logger is still stored.
        /// </summary>
        public DriveStateInfo(IActiveDrive activeDrive, ICustomLogger logger)
        {
            _logger = logger;

            if (activeDrive == null)
                return;

            _activeDrive = activeDrive;
            _activeDrive.DriveInfoChanged += UpdateStatesEventHandler;
            UpdateAllStates();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setters raise a notification on every assignment, even for an unchanged value, and
        /// do not re-evaluate IsInValidState; the Update methods compare first and trigger the
        /// validity check themselves.
        /// </summary>
        public bool IsInFault
        {
            get { return _isInFault; }
            set
            {
                _isInFault = value;
                RaisePropertyChanged(FaultPropertyName);
            }
        }

        public bool IsInLocalControl
        {
            get { return _isInLocalControl; }
            set
            {
                _isInLocalControl = value;
                RaisePropertyChanged(LocalControlPropertyName);
            }
        }

        public bool IsInValidState
        {
            get { return _isInValidState; }
            set
            {
                _isInValidState = value;
                RaisePropertyChanged(StateValidPropertyName);
            }
        }

        public bool IsInWarning
        {
            get { return _isInWarning; }
            set
            {
                _isInWarning = value;
                RaisePropertyChanged(WarningPropertyName);
            }
        }

        public bool IsReferenceAllowed
        {
            get { return _isReferenceAllowed; }
            set
            {
                _isReferenceAllowed = value;
                RaisePropertyChanged(ReferenceActivePropertyName);
            }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
            set
            {
                _isRunning = value;
                // The literal equals RunningPropertyName, so bindings see the same name as the
                // other setters' constants would give.
                RaisePropertyChanged("IsRunning");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removing the handler stops the drive's event from reaching this instance; a second call
        /// finds _activeDrive null and only re-assigns null.
        /// </summary>
        public void Dispose()
        {
            if (_activeDrive != null)
                _activeDrive.DriveInfoChanged -= UpdateStatesEventHandler;

            _activeDrive = null;
        }

        /// <summary>
        /// Each flag is compared and copied on its own, so one event can trigger several validity
        /// checks, one per changed flag among fault, warning, local control and running.
        /// </summary>
        private void UpdateStatesEventHandler(object sender, DriveItemChangedEventArgs args)
        {
            // Fault, running, warning and local-control changes re-evaluate validity here, so a
            // change to any one of them alone updates IsInValidState.
            UpdateFault();
            UpdateWarning();
            UpdateLocalControl();
            UpdateRunning();
            UpdateReferenceAllowed();
        }

        /// <summary>
        /// Assigns every flag without comparing, so each one raises a notification once at
        /// construction, then computes validity from the full set.
        /// </summary>
        private void UpdateAllStates()
        {
            if (_activeDrive == null)
                return;

            IsInLocalControl = _activeDrive.IsLocal;
            IsInFault = _activeDrive.IsFault;
            IsInWarning = _activeDrive.IsWarning;
            IsRunning = _activeDrive.IsRunning;
            IsReferenceAllowed = _activeDrive.IsReferenceEnabled;
            UpdateStates();
        }

        /// <summary>
        /// Only a real change sets the property and re-checks validity, so repeated events with the
        /// same drive values raise nothing.
        /// </summary>
        private void UpdateFault()
        {
            if (_activeDrive != null)
            {
                if (IsInFault != _activeDrive.IsFault)
                {
                    IsInFault = _activeDrive.IsFault;

                    UpdateStates();
                }
            }
        }

        private void UpdateLocalControl()
        {
            if (_activeDrive != null)
            {
                if (IsInLocalControl != _activeDrive.IsLocal)
                {
                    IsInLocalControl = _activeDrive.IsLocal;

                    UpdateStates();
                }
            }
        }

        /// <summary>
        /// Reference enabling takes no part in EvaluateState, so a change here never calls
        /// UpdateStates.
        /// </summary>
        private void UpdateReferenceAllowed()
        {
            if (_activeDrive != null)
            {
                if (IsReferenceAllowed != _activeDrive.IsReferenceEnabled)
                {
                    IsReferenceAllowed = _activeDrive.IsReferenceEnabled;
                }
            }
        }

        private void UpdateRunning()
        {
            if (_activeDrive != null)
            {
                if (IsRunning != _activeDrive.IsRunning)
                {
                    IsRunning = _activeDrive.IsRunning;

                    UpdateStates();
                }
            }
        }

        /// <summary>
        /// IsInValidState starts false and is assigned only when the computed value differs, so
        /// listeners are notified only on an actual change.
        /// </summary>
        private void UpdateStates()
        {
            var isValidState = EvaluateState();
            if (IsInValidState != isValidState)
                IsInValidState = isValidState;
        }

        private void UpdateWarning()
        {
            if (_activeDrive != null)
            {
                if (IsInWarning != _activeDrive.IsWarning)
                {
                    IsInWarning = _activeDrive.IsWarning;

                    UpdateStates();
                }
            }
        }

        /// <summary>
        /// The sixteen branches cover every combination of warning, local control, fault and
        /// running; the result is false exactly when fault and running are both true, whatever the
        /// other two flags are, and only those four cases write the two log lines.
        /// </summary>
        private bool EvaluateState()
        {
            // Example: warning false, local true, fault true, running true matches the check at
            // 266 and returns false after logging; the same flags with running false match 273 and
            // return true.
            if (IsInWarning && IsInLocalControl && IsInFault && IsRunning)
            {
                _logger.Warn("Drive state is not valid");
                _logger.Warn(GetStateConditionsText());
                return false;
            }

            if (IsInWarning && IsInLocalControl && IsInFault && !IsRunning)
            {
                return true;
            }

            if (IsInWarning && IsInLocalControl && !IsInFault && IsRunning)
            {
                return true;
            }

            if (IsInWarning && IsInLocalControl && !IsInFault && !IsRunning)
            {
                return true;
            }

            if (IsInWarning && !IsInLocalControl && IsInFault && IsRunning)
            {
                _logger.Warn("Drive state is not valid");
                _logger.Warn(GetStateConditionsText());
                return false;
            }

            if (IsInWarning && !IsInLocalControl && IsInFault && !IsRunning)
            {
                return true;
            }

            if (IsInWarning && !IsInLocalControl && !IsInFault && IsRunning)
            {
                return true;
            }

            if (IsInWarning && !IsInLocalControl && !IsInFault && !IsRunning)
            {
                return true;
            }

            if (!IsInWarning && IsInLocalControl && IsInFault && IsRunning)
            {
                _logger.Warn("Drive state is not valid");
                _logger.Warn(GetStateConditionsText());
                return false;
            }

            if (!IsInWarning && IsInLocalControl && IsInFault && !IsRunning)
            {
                return true;
            }

            if (!IsInWarning && IsInLocalControl && !IsInFault && IsRunning)
            {
                return true;
            }

            if (!IsInWarning && IsInLocalControl && !IsInFault && !IsRunning)
            {
                return true;
            }

            if (!IsInWarning && !IsInLocalControl && IsInFault && IsRunning)
            {
                _logger.Warn("Drive state is not valid");
                _logger.Warn(GetStateConditionsText());
                return false;
            }

            if (!IsInWarning && !IsInLocalControl && IsInFault && !IsRunning)
            {
                return true;
            }

            if (!IsInWarning && !IsInLocalControl && !IsInFault && IsRunning)
            {
                return true;
            }

            if (!IsInWarning && !IsInLocalControl && !IsInFault && !IsRunning)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a multi-line dump of the drive name and all five flags for the log, each line
        /// formatted as label = value.
        /// </summary>
        private string GetStateConditionsText()
        {
            var stringBuilder = new StringBuilder();
            // The null-conditional read lets the text be built when _activeDrive is null;
            // string.Format then writes an empty name.
            stringBuilder.Append(string.Format("{0} = {1}{2}", "DriveStateInfo[DriveName]", _activeDrive?.Name, Environment.NewLine));
            stringBuilder.Append(string.Format("{0} = {1}{2}", LocalControlPropertyName, IsInLocalControl, Environment.NewLine));
            stringBuilder.Append(string.Format("{0} = {1}{2}", WarningPropertyName, IsInWarning, Environment.NewLine));
            stringBuilder.Append(string.Format("{0} = {1}{2}", FaultPropertyName, IsInFault, Environment.NewLine));
            stringBuilder.Append(string.Format("{0} = {1}{2}", RunningPropertyName, IsRunning, Environment.NewLine));
            stringBuilder.Append(string.Format("{0} = {1}{2}", ReferenceActivePropertyName, IsReferenceAllowed, Environment.NewLine));
            // The separator line marks the end of one dump, which helps when several appear in a
            // row in the log.
            stringBuilder.Append("============================================================" + Environment.NewLine);

            return stringBuilder.ToString();
        }

        #endregion
    }
}
