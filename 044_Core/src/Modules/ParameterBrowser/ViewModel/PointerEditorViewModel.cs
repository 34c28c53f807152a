/*
 * Edits a pointer-valued drive parameter on a separate working view model and writes the result
 * back to the original view model only when asked. None of the pointer state is cached:
 * GetBitPointer decodes the working parameter's current numeric value into a fresh BitPointer on
 * every call. Each setter therefore changes that decoded object, stores its Value back into the
 * working view model's ValueAsObject, and raises change notifications so the bound properties
 * decode again. GroupList is filled once in the constructor from the drive parameter source, and
 * GetSupportedTypesForPar looks up target parameters in it. ShowBitPointerEditorDialog binds a
 * dialog to this instance and calls UseEditedValue only when the dialog's CreateCustomWindow
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using Core.Utils;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class PointerEditorViewModel : PropertyNotifyingViewModel
    {
        /// <summary>
        /// One row of the bit list built by BitValues; BitNumber is the bit position and Name is
        /// the text shown for it.
        /// </summary>
        public class BitValue
        {
            public int BitNumber { get; set; }

            public string Name { get; set; }

            public string Value { get; set; }
        }

        public const int VT_I2 = 0;

        public const int VT_U2 = 1;

        public const int VT_I4 = 2;

        public const int VT_U4 = 3;

        public const int VT_R4 = 4;

        /// <summary>
        /// These three labels match the literals returned by DatatypeList, GetDatatypeStr,
        /// GetDefaultDataType and GetSupportedTypesForPar, so a label changed here must also be
        /// changed there.
        /// </summary>
        public const string Type16Bits = "16 bit";

        public const string Type32Bits = "32 bit";

        public const string TypeFloatBits = "Float";

        /// <summary>
        /// Receives the edited value only in UseEditedValue; OriginalValue and
        /// OriginalValueAsObject read from it.
        /// </summary>
        private readonly ParameterViewModel originalValueParameterViewModel;

        /// <summary>
        /// The working view model; every pointer property decodes its state from this view model's
        /// Parameter.Value.
        /// </summary>
        private ParameterViewModel paraVm;

        private IDriveParameterSource driveParSource;

        private ObservableCollection<BitPointerGroup> groupList;

        /// <summary>
        /// Edits go to a copy of the parameter; UseEditedValue commits them to the original.
        /// </summary>
        public PointerEditorViewModel(ParameterViewModel parameterViewModel)
        {
            // DriveParameterSource must be assigned before the next line and before LoadGroupList,
            // because both of them use it.
            originalValueParameterViewModel = parameterViewModel;
            DriveParameterSource = parameterViewModel.ParentParameterSource;
            // Builds a separate view model through the source, so edits made in the editor land
            // there and not on the original.
            ParameterViewModel = DriveParameterSource.NewParameterViewModel(new DriveParameter(parameterViewModel.Parameter));
            GroupList = new ObservableCollection<BitPointerGroup>();
            LoadGroupList();
        }

        /// <summary>
        /// The getter and the setter each decode a new BitPointer from the working value.
        /// </summary>
        public int BitIndex
        {
            get
            {
                return GetBitPointer().BitIndex;
            }

            set
            {
                // Values outside 0–254 are ignored without any notification; for example, 300
                // leaves the pointer unchanged. SetBitPointerBitNumber has no such check.
                if (value >= 0 && value < 255)
                {
                    BitPointer bitPointer = GetBitPointer();
                    bitPointer.BitIndex = value;
                    ParameterViewModel.ValueAsObject = bitPointer.Value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        /// <summary>
        /// Returns the name of a WPF Visibility value as a string, and shows the bit list only for
        /// the BitPointer type.
        /// </summary>
        public string BitListVisibility => GetBitPointer().PointerType != BitPointerType.BitPointer
            ? "Collapsed"
            : "Visible";

        /// <summary>
        /// Rebuilt on every read with one entry for each bit from 0 to 31, named by its number.
        /// </summary>
        public List<BitValue> BitValues
        {
            get
            {
                List<BitValue> list = new List<BitValue>();
                for (int i = 0; i < 32; i++)
                {
                    BitValue item = new BitValue
                    {
                        BitNumber = i,
                        Name = i.ToString()
                    };

                    list.Add(item);
                }

                if (IsBitPointer)
                {
                    BitPointer bitPointer = GetBitPointer();
                    int groupIndex = bitPointer.GroupIndex;
                    int parameterIndex = bitPointer.ParameterIndex;
                    List<string> bitNames = GetBitNames(groupIndex, parameterIndex);
                    if (bitNames != null)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            // Target bits that have no name, or an empty name, keep the plain
                            // number, and names beyond index 31 are ignored; if bit 3 is named
                            // "Ready", its entry reads "3 -> Ready".
                            if (j < bitNames.Count && !string.IsNullOrEmpty(bitNames[j]))
                            {
                                BitValue bitValue = list[j];
                                bitValue.Name = bitValue.Name + " -> " + bitNames[j];
                            }
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Uses the same condition as BitListVisibility.
        /// </summary>
        public string ConstantBooleanSelectionVisibility => GetBitPointer().PointerType != BitPointerType.BitPointer
            ? "Collapsed"
            : "Visible";

        /// <summary>
        /// Options are added in a fixed order: 32 bit when DataInfo bit 0 or bit 1 is set, 16 bit
        /// when bit 2 or bit 3 is set, and Float when bit 4 is set. For example, 0x14 has bits 2
        /// and 4 set, which gives ["16 bit", "Float"]. Returns null when the working view model has
        /// no Parameter.
        /// </summary>
        public List<string> DatatypeList
        {
            get
            {
                if (ParameterViewModel.Parameter != null)
                {
                    List<string> list = new List<string>();
                    uint dataInfo = ParameterViewModel.Parameter.DataInfo;
                    if ((dataInfo & 1) != 0 || (dataInfo >> 1 & 1) != 0)
                    {
                        list.Add("32 bit");
                    }

                    if ((dataInfo >> 2 & 1) != 0 || (dataInfo >> 3 & 1) != 0)
                    {
                        list.Add("16 bit");
                    }

                    if ((dataInfo >> 4 & 1) != 0)
                    {
                        list.Add("Float");
                    }

                    return list;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a Visibility name as a string, like the other *Visibility properties.
        /// </summary>
        public string DatatypeSelectionVisible
        {
            get
            {
                return GetBitPointer().SupportDatatypeSelection
                    ? "Visible"
                    : "Collapsed";
            }
        }

        /// <summary>
        /// The datatype value can be edited only for IndexDatatypePointer, while its visibility
        /// depends on SupportDatatypeSelection.
        /// </summary>
        public bool DatatypeValueEnabled => GetBitPointer().PointerType == BitPointerType.IndexDatatypePointer;

        public IDriveParameterSource DriveParameterSource
        {
            get
            {
                return driveParSource;
            }

            set
            {
                driveParSource = value;
            }
        }

        public ObservableCollection<BitPointerGroup> GroupList
        {
            get
            {
                return groupList;
            }

            set
            {
                groupList = value;
            }
        }

        public string InvertSelectionVisibility => GetBitPointer().SupportsInvertBit
            ? "Visible"
            : "Collapsed";

        /// <summary>
        /// Inverting is enabled for BitPointer and ParameterPointer, while
        /// InvertSelectionVisibility depends on SupportsInvertBit.
        /// </summary>
        public bool InvertValueEnabled
        {
            get
            {
                BitPointer bitPointer = GetBitPointer();
                return bitPointer.PointerType == BitPointerType.BitPointer || 
                       bitPointer.PointerType == BitPointerType.ParameterPointer;
            }
        }

        /// <summary>
        /// The null-conditional operator makes a null GetBitPointer result read as false, both here
        /// and in IsValuePointer.
        /// </summary>
        public bool IsBitPointer => GetBitPointer()?.PointerType == BitPointerType.BitPointer;

        /// <summary>
        /// Both IsBooleanFalse and IsBooleanTrue are false when the pointer is not BooleanType, so
        /// neither boolean choice is selected in that case.
        /// </summary>
        public bool IsBooleanFalse
        {
            get
            {
                BitPointer bitPointer = GetBitPointer();
                return bitPointer.PointerType == BitPointerType.BooleanType && !bitPointer.BooleanValue;
            }
        }

        public bool IsBooleanTrue
        {
            get
            {
                BitPointer bitPointer = GetBitPointer();
                return bitPointer.PointerType == BitPointerType.BooleanType && bitPointer.BooleanValue;
            }
        }

        public bool IsParameterPointer => IsBitPointer || IsValuePointer;

        public bool IsValuePointer => GetBitPointer()?.PointerType == BitPointerType.ParameterPointer;

        /// <summary>
        /// The cast requires the original view model's Value to be a string.
        /// </summary>
        public string OriginalValue => (string)originalValueParameterViewModel.Value;

        public object OriginalValueAsObject => originalValueParameterViewModel.ValueAsObject;

        public ParameterViewModel ParameterViewModel
        {
            get
            {
                return paraVm;
            }

            set
            {
                paraVm = value;
            }
        }

        /// <summary>
        /// The getter returns 0 unless the type is IndexDatatypePointer. The setter instead checks
        /// SupportDatatypeSelection and ignores the value when that is false.
        /// </summary>
        public int SelectedDatatype
        {
            get
            {
                BitPointer bitPointer = GetBitPointer();
                if (bitPointer.PointerType == BitPointerType.IndexDatatypePointer)
                {
                    return bitPointer.SelectedDatatype;
                }

                return 0;
            }

            set
            {
                BitPointer bitPointer = GetBitPointer();
                if (bitPointer.SupportDatatypeSelection)
                {
                    bitPointer.SelectedDatatype = value;
                    ParameterViewModel.ValueAsObject = bitPointer.Value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public string Value
        {
            get
            {
                return (string)ParameterViewModel.Value;
            }

            // A FormatException while parsing shows the localized message followed by the rejected
            // text, and any other exception propagates. The notifications that follow are raised
            // in either case, so the bound fields read the working value again.
            set
            {
                try
                {
                    ParameterViewModel.Value = value;
                }
                catch (FormatException)
                {
                    MessageBox.Show(string.Concat(InstanceContainer.Localization.GetTranslation("LocVarDlgMessageBox.4.03.Text"), value));
                }

                OnPropertyChanged(nameof(ValueIsInverted));
                OnPropertyChanged(nameof(InvertValueEnabled));
                OnPropertyChanged(nameof(SelectedDatatype));
                OnPropertyChanged(nameof(Value));
            }
        }

        public bool ValueIsInverted
        {
            get
            {
                return GetBitPointer().ValueIsInverted;
            }

            set
            {
                BitPointer bitPointer = GetBitPointer();
                bitPointer.ValueIsInverted = value;
                ParameterViewModel.ValueAsObject = bitPointer.Value;
                OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Reads the same DataInfo bits as DatatypeList but returns a single label, with 32 bit
        /// taking priority over 16 bit, and 16 bit over Float. For example, 0x14 gives "16 bit",
        /// and a value with none of bits 0–4 set gives "".
        /// </summary>
        public string GetDatatypeStr(uint datainfo)
        {
            string result = "";
            int dataBits = (int)datainfo;
            if ((dataBits & 1) != 0 || (dataBits >> 1 & 1) != 0)
            {
                result = "32 bit";
            }
            else if ((dataBits >> 2 & 1) != 0 || (dataBits >> 3 & 1) != 0)
            {
                result = "16 bit";
            }
            else if ((dataBits >> 4 & 1) != 0)
            {
                result = "Float";
            }

            return result;
        }

        /// <summary>
        /// A null parameter falls back to "32 bit".
        /// </summary>
        public string GetDefaultDataType(IDriveParameter parameter)
        {
            if (parameter == null)
            {
                return "32 bit";
            }

            ParameterNativeDataType parameterNativeDataType;
            // An EDSDataType of -1 means the native data type is used instead.
            if (parameter.EDSDataType == -1)
            {
                parameterNativeDataType = parameter.NativeDataType;
            }
            else if (parameter.EDSDataType == 32768)
            {
                // 32768 / 4096 = 8, so this branch always casts 8.
                parameterNativeDataType = (ParameterNativeDataType)(parameter.EDSDataType / 4096);
            }
            else
            {
                parameterNativeDataType = (ParameterNativeDataType)parameter.EDSDataType;
            }

            switch (parameterNativeDataType)
            {
                case ParameterNativeDataType.Int16:
                case ParameterNativeDataType.UInt16:
                    return "16 bit";
                case ParameterNativeDataType.Float:
                    return "Float";
                // Any type other than Int16, UInt16 or Float reports "32 bit".
                default:
                    return "32 bit";
            }
        }

        /// <summary>
        /// The low byte of the value is the parameter index and the next byte is the group index;
        /// bits above 15 are ignored. For example, 0x0203 gives group 2 and parameter 3. If either
        /// index is 0, or no match is found, an empty list is returned.
        /// </summary>
        public List<string> GetSupportedTypesForPar(uint parvalue)
        {
            uint parameterIndex = parvalue & 0xFF;
            uint groupIndex = (parvalue & 0xFF00) >> 8;
            List<string> supportedTypes = new List<string>();
            bool found = false;
            if (groupIndex != 0 && parameterIndex != 0)
            {
                foreach (BitPointerGroup group in GroupList)
                {
                    if (group.Index != groupIndex)
                    {
                        continue;
                    }

                    // Parameters are loaded only for the group whose index matches, before that
                    // group is searched.
                    group.LoadParameters();
                    foreach (BitPointerParameter parameter in group.ParameterList)
                    {
                        if (parameter.Index != parameterIndex)
                        {
                            continue;
                        }

                        uint dataInfo = parameter.DataInfo;
                        // The DataInfo flags map to labels the same way as in DatatypeList.
                        if ((dataInfo & 1) != 0 || (dataInfo >> 1 & 1) != 0)
                        {
                            supportedTypes.Add("32 bit");
                        }

                        if ((dataInfo >> 2 & 1) != 0 || (dataInfo >> 3 & 1) != 0)
                        {
                            supportedTypes.Add("16 bit");
                        }

                        if ((dataInfo >> 4 & 1) != 0)
                        {
                            supportedTypes.Add("Float");
                        }

                        // Stops at the first matching parameter, and the outer loop then stops as
                        // well.
                        found = true;
                        break;
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }

            return supportedTypes;
        }

        /// <summary>
        /// Unlike the BitIndex setter, this has no range check. It raises the full set of
        /// notifications, including BitIndex.
        /// </summary>
        public void SetBitPointerBitNumber(int bitIndex)
        {
            BitPointer bitPointer = GetBitPointer();
            bitPointer.BitIndex = bitIndex;
            ParameterViewModel.ValueAsObject = bitPointer.Value;
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(BitIndex));
            OnPropertyChanged(nameof(IsBitPointer));
            OnPropertyChanged(nameof(ValueIsInverted));
            OnPropertyChanged(nameof(SelectedDatatype));
            OnPropertyChanged(nameof(InvertValueEnabled));
        }

        public void SetBitPointerSelectionListType()
        {
            // Type code 0 goes through SetPointer into bits 29–31, so those bits become 000.
            uint value = 0u;
            SetPointer(value);
        }

        public void SetBitPointerType()
        {
            // Type code 2 is shifted left by 29, which sets 0x40000000 in the pointer.
            uint value = 2u;
            SetPointer(value);
        }

        /// <summary>
        /// Stores a BitPointer that was built elsewhere into the working value and refreshes every
        /// dependent binding.
        /// </summary>
        public void SetBitPointerValue(BitPointer bitPointer)
        {
            ParameterViewModel.ValueAsObject = bitPointer.Value;
            OnPropertyChanged(nameof(Value));
            OnPropertyChanged(nameof(BitIndex));
            OnPropertyChanged(nameof(IsBitPointer));
            OnPropertyChanged(nameof(ValueIsInverted));
            OnPropertyChanged(nameof(SelectedDatatype));
            OnPropertyChanged(nameof(InvertValueEnabled));
        }

        /// <summary>
        /// The BitPointer computes its own encoded value; this method then writes it back and
        /// refreshes Value.
        /// </summary>
        public void SetParameterBooleanValue(bool value)
        {
            BitPointer bitPointer = GetBitPointer();
            bitPointer.SetParameterBooleanValue(value);
            ParameterViewModel.ValueAsObject = bitPointer.Value;
            OnPropertyChanged(nameof(Value));
        }

        public void ShowBitPointerEditorDialog(Window element)
        {
            // DataContext is this instance, so the dialog binds directly to these properties. Init
            // runs before the window is created.
            BitPointerEditorDialog bitPointerEditorDialog = new BitPointerEditorDialog();
            bitPointerEditorDialog.ParentWindow = element;
            bitPointerEditorDialog.DataContext = this;
            bitPointerEditorDialog.Init();
            if (bitPointerEditorDialog.CreateCustomWindow(null, true, true))
            {
                UseEditedValue();
            }
        }

        /// <summary>
        /// Commits the working value to the original parameter.
        /// </summary>
        public void UseEditedValue()
        {
            try
            {
                // Numeric values are committed as a double. A string that is not numeric raises
                // FormatException, which is not caught here.
                double value = Convert.ToDouble(paraVm.ValueAsObject);
                originalValueParameterViewModel.ValueAsObject = value;
            }
            catch (InvalidCastException)
            {
                // Values that cannot be converted to a number are passed through unchanged.
                originalValueParameterViewModel.ValueAsObject = paraVm.ValueAsObject;
            }
        }

        /// <summary>
        /// The mask 0x1FFFFFFF keeps the low 29 bits and puts the type into bits 29–31. For
        /// example, type 2 with pointer 0x00000203 gives 0x40000203. Type bits above the third are
        /// shifted out of the uint.
        /// </summary>
        private uint ApplyPointerType(uint type, uint pointer)
        {
            uint mask = 536870911u;
            pointer &= mask;
            pointer |= type << 29;
            return pointer;
        }

        /// <summary>
        /// Decodes again on every call, so edits never reach a cached pointer. The working
        /// Parameter.Value must convert to a uint, and an empty string makes Convert.ToUInt32
        /// throw.
        /// </summary>
        private BitPointer GetBitPointer()
        {
            uint pointer = Convert.ToUInt32(ParameterViewModel.Parameter.Value);
            return (BitPointer)paraVm.NewParameterPointer(pointer);
        }

        /// <summary>
        /// Returns null when the source has no view model for that group and parameter index, and
        /// BitValues then keeps plain numbers.
        /// </summary>
        private List<string> GetBitNames(int groupIndex, int parameterIndex)
        {
            ParameterViewModel parameterViewModel = DriveParameterSource.GetParameterViewModel(groupIndex, parameterIndex);
            if (parameterViewModel != null)
            {
                return parameterViewModel.Parameter.BitNames;
            }

            return null;
        }

        /// <summary>
        /// Wraps each group of the source once; this is called only from the constructor.
        /// </summary>
        private void LoadGroupList()
        {
            foreach (IDriveParameterGroup group in DriveParameterSource.GroupList)
            {
                GroupList.Add(new BitPointerGroup(group, DriveParameterSource));
            }
        }

        private void SetPointer(uint type)
        {
            // A null or empty working value starts from 0, so only the type bits end up set.
            uint pointer = 0u;
            if (paraVm.Parameter.Value != null && !ParameterViewModel.Parameter.Value.Equals(""))
            {
                pointer = Convert.ToUInt32(ParameterViewModel.Parameter.Value);
            }

            pointer = ApplyPointerType(type, pointer);
            // The BitPointer that is returned is written back, and the dependent bindings are refreshed.
            SetBitPointerValue((BitPointer)paraVm.NewParameterPointer(pointer));
        }
    }
}
