/*
 * Wraps an IDriveParameter and keeps a locally edited value apart from a snapshot of the value
 * last read from the wrapped parameter, so edits can be staged and compared before they are
 * written. Most members pass straight through to the wrapped parameter; Value, IsAtDefault,
 * IsLocked, IsChanged and WriteResult are answered locally. A caller sets Value or calls
 * SetToDefault, checks IsChanged, and then calls ApplyChanges. ApplyChanges writes to the wrapped
 * parameter and re-reads it through RefreshValue, so the staged value and the snapshot agree
 * again. Each change to the staged value raises PropertyChanged for Value so that bindings update.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace DCS880_Assistant.ViewModel
{
    public class CachedDriveParameter : IDriveParameter, INotifyPropertyChanged
    {
        /// <summary>
        /// Staged value that the user sees and edits; IsChanged compares it with _valueInDrive.
        /// </summary>
        private object _value;
        /// <summary>
        /// Local lock flag, combined with the wrapped parameter's own lock in IsLocked.
        /// </summary>
        private bool _isLocked;
        /// <summary>
        /// Snapshot of the wrapped parameter's Value, taken at construction and on each
        /// RefreshValue.
        /// </summary>
        private object _valueInDrive;
        private IDriveParameter _parameter = null;


        /// <summary>
        /// Both the staged value and the snapshot start from the wrapped parameter's current Value,
        /// so a new instance reports IsChanged as false. A null parameter throws here.
        /// </summary>
        public CachedDriveParameter(IDriveParameter parameter)
        {
            _parameter = parameter;
            _value = _parameter.Value;
            _valueInDrive = _value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // Interface members
        public string OpcAddress
        {
            get { return _parameter.OpcAddress; }
        }

        public bool BitMask
        {
            get { return _parameter.BitMask; }
        }

        public List<string> BitNames
        {
            get { return _parameter.BitNames; }
            set { _parameter.BitNames = value; }
        }
        public bool ContChanging
        {
            get { return _parameter.ContChanging; }
        }
        public uint DataInfo
        {
            get { return _parameter.DataInfo; }
        }
        public object DefaultValue
        {
            get { return _parameter.DefaultValue; }
        }
        public int DisplayDecimals
        {
            get { return _parameter.DisplayDecimals; }
        }

        public int EDSDataType
        {
            get { return _parameter.EDSDataType; }
        }
        public int Group
        {
            get { return _parameter.Group; }
        }
        public int Index
        {
            get { return _parameter.Index; }
        }

        public bool IsAtDefault
        {
            // Checks the staged value, not the one in the drive, using object.Equals. A boxed int
            // 5 and a boxed uint 5 therefore count as different.
            get { return Equals(_value, DefaultValue); }
        }
        public bool IsList
        {
            get { return _parameter.IsList; }
        }

        public bool IsLocked
        {
            // Setting this to false cannot unlock a parameter that the wrapped object reports as
            // locked, because the getter returns true if either flag is set.
            get { return _isLocked || _parameter.IsLocked; }
            set { _isLocked = value; }
        }


        public bool IsReadOnlyWhenStartActive
        {
            get { return _parameter.IsReadOnlyWhenStartActive; }
        }
        public bool IsSignal
        {
            get { return _parameter.IsSignal; }
        }
        public bool IsSource
        {
            get { return _parameter.IsSource; }
        }
        public object Max
        {
            get { return _parameter.Max; }
        }
        public object Min
        {
            get { return _parameter.Min; }
        }
        public string Name
        {
            get { return _parameter.Name; }
            set { _parameter.Name = value; }
        }
        public ParameterNativeDataType NativeDataType
        {
            get { return _parameter.NativeDataType; }
        }
        public bool NoCompare
        {
            get { return _parameter.NoCompare; }
        }

        public bool Online
        {
            get { return _parameter.Online; }
            set { _parameter.Online = value; }
        }
        public ParameterList ParameterList
        {
            get { return _parameter.ParameterList; }
        }
        public int ParameterSetIndex
        {
            get { return _parameter.ParameterSetIndex; }
            set { _parameter.ParameterSetIndex = value; }
        }

        public object RawDefaultValue
        {
            get { return _parameter.RawDefaultValue; }
        }
        public object RawMax
        {
            get { return _parameter.RawMax; }
        }
        public object RawMin
        {
            get { return _parameter.RawMin; }
        }
        public object RawValue
        {
            get { return _parameter.RawValue; }
            set { _parameter.RawValue = value; }
        }
        public DriveParameterType Type
        {
            get { return _parameter.Type; }
        }
        public string Unit
        {
            get { return _parameter.Unit; }
            set { _parameter.Unit = value; }
        }
        public int UnitId
        {
            get { return _parameter.UnitId; }
        }
        public object Value
        {
            get { return _value; }
            set
            {
                // This setter raises PropertyChanged. SetToDefault and RefreshValue change
                // _value directly and raise it themselves.
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
        public List<ValueListItem> ValueNames
        {
            get { return _parameter.ValueNames; }
            set { _parameter.ValueNames = value; }
        }
        public bool WriteOnlyToDefaultValue
        {
            get { return _parameter.WriteOnlyToDefaultValue; }
        }

        /// <summary>
        /// The cache itself always reports success; ApplyChanges checks the wrapped parameter's
        /// WriteResult instead.
        /// </summary>
        public bool WriteResult => true;

        /// <summary>
        /// Clear write error value
        /// </summary>
        public void ClearWriteError()
        {
            _parameter.ClearWriteError();
        }

        /// <summary>
        /// Does nothing here; the cache is reloaded from the wrapped parameter by RefreshValue.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// Only stages the default without writing it to the drive. If the default differs from the
        /// snapshot, IsChanged stays true until ApplyChanges or RefreshValue runs.
        /// </summary>
        public void SetToDefault()
        {
            _value = DefaultValue;
            OnPropertyChanged(nameof(Value));
        }

        #region Value access

        public bool IsChanged
        {
            get
            {
                // Floating values are compared numerically, so a float 1.5 equals a double 1.5,
                // which object.Equals would treat as different. If the snapshot cannot be
                // converted, the value counts as changed.
                if (_value is float || _value is double)
                {
                    try
                    {
                        return Convert.ToDouble(_value) != Convert.ToDouble(_valueInDrive);
                    }
                    catch
                    {
                        return true;
                    }
                }
                // Both sides are converted to Int32, so uint 7 equals int 7. A uint above
                // Int32.MaxValue makes the conversion throw OverflowException, and the value is
                // then reported as changed.
                if (_value is int || _value is uint)
                {
                    try
                    {
                        return Convert.ToInt32(_value) != Convert.ToInt32(_valueInDrive);
                    }
                    catch
                    {
                        return true;
                    }
                }
                // Any other type falls back to object.Equals.
                return !Equals(_value, _valueInDrive);
            }
        }

        /// <summary>
        /// The write comes first, then Refresh, and only then is WriteResult read. If the write
        /// failed, the error is cleared and a message is shown in the background. In both cases
        /// RefreshValue reloads from the wrapped parameter, so after a rejected write the cache
        /// shows the drive's value and IsChanged is false.
        /// </summary>
        public void ApplyChanges()
        {
            _parameter.Value = _value;
            _parameter.Refresh();
            if (!_parameter.WriteResult)
            {
                _parameter.ClearWriteError();
                ReadParameterInfoQueued();
            }
            RefreshValue();
        }


        public void RefreshValue()
        {
            _value = _parameter.Value;
            _valueInDrive = _value;
            OnPropertyChanged(nameof(Value));
        }

        #endregion

        #region Private methods

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means that an unsubscribe between the null
            // check and the call cannot lead to a call on null.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ReadParameterInfoQueued()
        {
            // The provider is read here, before the worker starts, and the lambda captures it.
            LocalizationProvider localizationProvider = FactoryInstanceContainer.Localization;

            // The message box runs on a background worker, so ApplyChanges returns without waiting
            // for the user to close it.
            var worker = new System.ComponentModel.BackgroundWorker();
            worker.DoWork += (sender, e) =>
            {
                string comment = localizationProvider.Translate(new[] { "Mapping", "Done", "Comment" });
                string typeGuess = localizationProvider.Translate(new[] { "Mapping", "Done", "TypeGuess" });
                string instruction = localizationProvider.Translate(new[] { "Mapping", "Instructions" });

                // The translated comment text is the caption; the parameter name and the
                // translated instructions go in the body.
                MessageBox.Show(string.Format("No informative comments found in the NXP Parameter INFO source text.\n\n" +
                                            "Parameter: {0}\n\n" +
                                            "Instructions:\n{1}", Name, instruction),
                                comment);
            };
            worker.RunWorkerAsync();
        }
        #endregion
    }
}
