/*
 * Presents one drive parameter as a 32-bit field in a dialog by wrapping an IDriveParameter and
 * forwarding most members to it, so reads and writes of value, name, online state and bit names
 * reach the wrapped parameter. The dialog's own state stays here: visibility, bit index, mask,
 * list and compare flags, value names and the ParameterViewModel. BitValues reads the current
 * value from that ParameterViewModel, splits it with GetBit and labels each bit with BitNames. A
 * few members are fixed: ContChanging, IsAtDefault and IsReadOnlyWhenStartActive return false, the
 * Unit setter ignores its value, and Refresh and SetToDefault do nothing.
 */
using System;
using System.Collections.Generic;

using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.ViewModel;
using Core.Utils;

namespace Core.UserControls.Dialogs
{
    public class BitPointerParameter : PropertyNotifyingViewModel, IDriveParameter
    {
        #region Fields

        IDriveParameterSource driveInstance;
        IDriveParameter parameter;
        /// <summary>
        /// Starts false, so BitListVisibility reports the hidden value until Visible is set.
        /// </summary>
        private bool visible = false;
        private int bitIndex;
        private bool bitMask = false;
        private bool isList = false;
        private bool noCompare = false;
        /// <summary>
        /// Holds the value that BitValues splits into bits. It must be assigned before BitValues is
        /// read, because that getter uses it without a null check.
        /// </summary>
        private ParameterViewModel parameterViewModel;
        private List<ValueListItem> valueNames;

        #endregion

        /// <summary>
        /// Keeps the wrapped parameter that every forwarding member reads through.
        /// </summary>
        public BitPointerParameter(IDriveParameter parameter, IDriveParameterSource driveInstance)
        {
            this.parameter = parameter;
            this.driveInstance = driveInstance;
        }

        #region Properties

        public string OpcAddress
        {
            get { return this.parameter.OpcAddress; }
        }

        public int BitIndex
        {
            get { return this.bitIndex; }
            set { this.bitIndex = value; }
        }

        /// <summary>
        /// Derived from Visible, so only the Visible setter raises its change notification.
        /// </summary>
        public string BitListVisibility
        {
            get { return this.Visible ? Res.Visible : Res.Hidden; }
        }

        public bool BitMask
        {
            get { return this.bitMask; }
            set { this.bitMask = value; }
        }

        /// <summary>
        /// Both get and set go to the wrapped parameter, so assigning here changes that parameter's
        /// names.
        /// </summary>
        public List<string> BitNames
        {
            get { return parameter.BitNames; }
            set { parameter.BitNames = value; }
        }

        /// <summary>
        /// Builds a new list on every read, so each read reflects the current value.
        /// </summary>
        public List<PointerEditorViewModel.BitValue> BitValues
        {
            get
            {
                List<PointerEditorViewModel.BitValue> answer = new List<PointerEditorViewModel.BitValue>();

                // Bits 0 through 31 give 32 entries, covering every bit of the UInt32 that GetBit
                // converts the value to.
                for (int i = 0; i <= 31; i++)
                {
                    PointerEditorViewModel.BitValue bitValue = new PointerEditorViewModel.BitValue()
                    {
                        BitNumber = i,
                        Name = i.ToString(),
                        Value = GetBit(this.ParameterViewModel.ValueAsObject, i)
                    };

                    answer.Add(bitValue);
                }

                // Labels stay the bare bit number when there are no names. With names ["Run", "",
                // "Fault"], entry 0 becomes "0" plus Res.Separator plus "Run", entry 1 stays "1"
                // because its name is empty, and entries 3 to 31 keep their numbers.
                List<string> names = this.BitNames;

                if (names != null)
                {
                    for (int i = 0; i < answer.Count; i++)
                    {
                        // Names beyond the 32 bits are ignored, and a shorter list labels only the
                        // first bits.
                        if (i < names.Count)
                        {
                            string name = names[i];

                            if (!string.IsNullOrEmpty(name))
                            {
                                answer[i].Name += Res.Separator + name;
                            }
                        }
                    }
                }

                return answer;
            }
        }

        /// <summary>
        /// Always false, and not taken from the wrapped parameter.
        /// </summary>
        public bool ContChanging
        {
            get { return false; }
        }

        public uint DataInfo
        {
            get { return parameter.DataInfo; }
        }

        public object DefaultValue
        {
            get { return parameter.DefaultValue; }
        }

        public int DisplayDecimals
        {
            get { return parameter.DisplayDecimals; }
        }

        public int EDSDataType
        {
            get { return parameter.EDSDataType; }
        }

        public int Group
        {
            get { return parameter.Group; }
        }

        public int Index
        {
            get { return parameter.Index; }
        }

        public bool IsAtDefault
        {
            get { return false; }
        }

        public bool IsList
        {
            get { return isList; }
            set { isList = value; }
        }

        public bool IsLocked
        {
            get { return parameter.IsLocked; }
        }

        public bool IsReadOnlyWhenStartActive
        {
            get { return false; }
        }

        public bool IsSignal
        {
            get { return parameter.IsSignal; }
        }

        public bool IsSource
        {
            get { return parameter.IsSource; }
        }

        public object Max
        {
            get { return parameter.Max; }
        }

        public object Min
        {
            get { return parameter.Min; }
        }

        public string Name
        {
            get { return (string)parameter.Name; }
            set { parameter.Name = value; }
        }

        public ParameterNativeDataType NativeDataType
        {
            get { return parameter.NativeDataType; }
        }

        public bool NoCompare
        {
            get { return noCompare; }
            set { noCompare = value; }
        }

        public bool Online
        {
            get { return parameter.Online; }
            set { parameter.Online = value; }
        }

        public ParameterList ParameterList
        {
            get { return (ParameterList)parameter.ParameterList; }
        }

        public int ParameterSetIndex
        {
            get { return parameter.ParameterSetIndex; }
            set { parameter.ParameterSetIndex = value; }
        }

        public ParameterViewModel ParameterViewModel
        {
            get { return this.parameterViewModel; }
            set { this.parameterViewModel = value; }
        }

        public object RawDefaultValue
        {
            get { return parameter.RawDefaultValue; }
        }

        public object RawMax
        {
            get { return parameter.RawMax; }
        }

        public object RawMin
        {
            get { return parameter.RawMin; }
        }

        public object RawValue
        {
            get { return parameter.RawValue; }
            set { parameter.RawValue = value; }
        }

        public DriveParameterType Type
        {
            get { return parameter.Type; }
        }

        public string Unit
        {
            get { return (string)parameter.Unit; }
            // Assignments are discarded, so Unit always shows the wrapped parameter's unit.
            set { }
        }

        public int UnitId
        {
            get { return parameter.UnitId; }
        }

        public object Value
        {
            get { return (object)parameter.Value; }
            set { parameter.Value = value; }
        }

        public List<ValueListItem> ValueNames
        {
            get { return this.valueNames; }
            set { this.valueNames = value; }
        }

        public bool Visible
        {
            get { return this.visible; }
            set
            {
                this.visible = value;
                // Raises notifications for both the flag and the derived BitListVisibility, so
                // bindings on either refresh together.
                this.OnPropertyChanged(Res.Visible);
                this.OnPropertyChanged("BitListVisibility");
            }
        }

        public bool WriteOnlyToDefaultValue
        {
            get { return parameter.WriteOnlyToDefaultValue; }
        }

        public bool WriteResult
        {
            get { return parameter.WriteResult; }
        }

        #endregion

        #region IDriveParameter Members

        public void ClearWriteError()
        {
            parameter.ClearWriteError();
        }

        /// <summary>
        /// Does nothing here, so calls do not reach the wrapped parameter. SetToDefault below is
        /// the same.
        /// </summary>
        public void Refresh()
        {
        }

        public void SetToDefault()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns Res.True or Res.False for a single bit. For a value of 5, positions 0 and 2 give
        /// Res.True and position 1 gives Res.False.
        /// </summary>
        private string GetBit(object value, int position)
        {
            // Convert.ToUInt32 throws on values that cannot fit in an unsigned 32-bit integer.
            // Masking with 1 shifted left by position keeps only the requested bit.
            if ((Convert.ToUInt32(value) & (1 << position)) == 0)
            {
                return Res.False;
            }
            else
            {
                return Res.True;
            }
        }

        #endregion
    }
}
