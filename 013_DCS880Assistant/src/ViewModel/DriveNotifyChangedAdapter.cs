/*
 * Exposes one drive's fault state to views through property change notification. The constructor
 * subscribes to the drive's DriveInfoChanged event, and each such event raises PropertyChanged for
 * FaultAndAuxCode, FaultState and FaultStateColor, which the view then reads back. FaultAndAuxCode
 * builds its text from the drive's fault codes plus aux codes from fault log messages that
 * GetAuxCodes must load first; until then the message list is empty and no aux codes appear.
 * Dispose unsubscribes from the drive.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;
using Core.Lib.BaseClass;

namespace DCS880_Assistant.ViewModel
{
    /// <summary>
    /// Adapter class for the drive class and its INotifyChange interface that
    /// checks for fault codes in the drives and passes it to the views
    /// </summary>
    public sealed class DriveNotifyChangedAdapter : INotifyPropertyChanged, IDisposable
    {
        #region -- Private Members --

        /// <summary>
        /// The cached fault code and its text are kept per adapter, so per drive.
        /// </summary>
        private string _lastFaultCode = string.Empty;
        private string _resultString  = string.Empty;
       
        private IList<FaultLogMessage> _drFaultMessages;
        private IUiDrive _drive;

        #endregion


        #region -- Events --

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        #region -- Constructors --

        public DriveNotifyChangedAdapter(IUiDrive drive)
        {
            _drFaultMessages = new List<FaultLogMessage>();
            _drive = drive;
            if (drive != null)
                drive.DriveInfoChanged += OnDriveInfoChanged;
        }

        #endregion

        #region -- public functions/Properties --
        
        public string FaultAndAuxCode
        {
            get
            {
                var faultCode = _drive.FaultCode;

                // The text is rebuilt only when the fault code string differs from the last one
                // seen; since both cached strings start empty, an empty fault code returns an
                // empty string without any parsing.
                if (faultCode == _lastFaultCode)
                    return _resultString;

                _lastFaultCode = faultCode;

                // For example "F1//F2", with a message whose Fault is "F1" and AuxCode "A7", gives
                // F1, A7 and F2 on separate lines.
                var faultCodes = faultCode.Split(new[] { "//" }, StringSplitOptions.None);

                var s = string.Empty;

                for (int i = 0; i < faultCodes.Length; i++)
                {
                    var faultResult = faultCodes[i];
                    s += faultResult;
                    foreach (var item in _drFaultMessages)
                    {
                        // Messages without an aux code are skipped so they cannot end the search
                        // for a matching code.
                        if (string.IsNullOrWhiteSpace(item.AuxCode))
                        {
                            continue;
                        }
                        // This is a substring match, and only the first matching message per code
                        // adds its aux code.
                        if (faultResult.Contains(item.Fault))
                        {
                            s += Environment.NewLine + item.AuxCode;
                            break;
                        }
                    }

                    if (faultResult != faultCodes.Last())
                    {
                        s += Environment.NewLine;
                    }
                }

                _resultString = s;
                return s;
            }
        }

        public DriveFaultState FaultState
        {
            get
            {
                // Fault takes precedence over warning when both are set.
                if (_drive.IsFault)
                    return DriveFaultState.Fault;
                if(_drive.IsWarning)
                    return DriveFaultState.Warning;
                return DriveFaultState.Normal;
            }
        }

        public System.Windows.Media.Brush FaultStateColor
        {
            get
            {
                // Each read creates a new brush; fault and warning both give red, otherwise black.
                if (FaultState == DriveFaultState.Fault)
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                if (FaultState == DriveFaultState.Warning)
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
            }
        }
        public void Dispose()
        {
            _drive.DriveInfoChanged -= OnDriveInfoChanged;
        }
        public void GetAuxCodes()
        {
            // Replaces the message list but not the cached text, so newly loaded aux codes appear
            // only after the drive's fault code string changes.
            _drFaultMessages = _drive.GetFaultLogger().GetMessages();
        }

        #region -- private functions --

        /// <summary>
        /// The three names must match the property names for bindings to refresh.
        /// </summary>
        private void OnDriveInfoChanged(object sender, Core.Lib.Events.DriveItemChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("FaultAndAuxCode"));
            }
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("FaultState"));
            }
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("FaultStateColor"));
            }
        }

        #endregion
        #endregion

    }
}
