/*
 * Lets a user edit an integer parameter as decimal, binary or hex text while the original view
 * model stays unchanged until asked. The constructor has the original's parameter source create a
 * working view model over a new DriveParameter built from the original's parameter. Value,
 * ValueBin and ValueHex all read and write that working model, while the Original* properties read
 * the original. Refresh reloads the original and copies its value into the working model, and
 * UseEditedValue writes the working value back.
 */
using Core.Lib.BaseClass;
using Core.Lib.Converters;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.UserControls.Dialogs;
using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class BinaryParameterViewModel : PropertyNotifyingViewModel
    {
        /// <summary>
        /// The view model passed in: the Original* properties read it, and only Refresh and
        /// UseEditedValue touch it.
        /// </summary>
        private readonly ParameterViewModel originalParameterViewModel;
        private IDriveParameterSource driveParameterSource;
        private ParameterViewModel parameterViewModel;

        public BinaryParameterViewModel(ParameterViewModel parameterViewModel)
        {
            this.originalParameterViewModel = parameterViewModel;
            var parameter = new DriveParameter(parameterViewModel.Parameter);
            DriveParameterSource = parameterViewModel.ParentParameterSource;
            this.ParameterViewModel = DriveParameterSource.NewParameterViewModel(parameter);
        }

        public List<PointerEditorViewModel.BitValue> BitNames
        {
            // A new BitPointerParameter is built on each read, and its bit list is cut down to the
            // bits that the parameter's maximum can reach.
            get
            {
                var bitParameter = new BitPointerParameter(this.ParameterViewModel.Parameter, this.DriveParameterSource);
                var max = Core.Lib.Utils.ExtensionMethods.ConvertToUInt(bitParameter.Max, bitParameter.NativeDataType);
                var bitValues = bitParameter.BitValues;
                // Scans from bit 31 down to bit 1 for the highest set bit of max, and stops at 0
                // if none is set. Example: max 0x3F stops at 5, so the first six entries stay, and
                // a 32-entry list loses 26 entries from index 6.
                int highestBitIndex = 31;
                for (; highestBitIndex > 0; highestBitIndex--)
                {
                    if ((max & (1 << highestBitIndex)) != 0) break;
                }
                var removeCount = bitValues.Count - highestBitIndex - 1;
                var startIndex = highestBitIndex + 1;
                if (removeCount > 0)
                    bitValues.RemoveRange(startIndex, removeCount);
                return bitValues;
            }
            set
            {

            }
        }

        public string OriginalValue
        {
            get
            {
                return originalParameterViewModel.ValueAsObject.ToString();
            }
        }
        public string OriginalValueBin
        {
            get
            {
                return (string)ParameterValueDisplayConverter.ConvertNumericToString(originalParameterViewModel.ValueAsObject, CustomDisplayFormatType.Binary, true);
            }
        }
        public string OriginalValueHex
        {
            get
            {
                return StringExtensions.FormatHex(originalParameterViewModel.ValueAsObject);
            }
        }

        public string Value
        {
            get
            {
                return ParameterViewModel.ValueAsObject.ToString();
            }
            set
            {
                ParameterViewModel.Value = value;
                // Each setter raises all four names, because one value backs the three text forms
                // and the bit list.
                FirePropertyChanged("Value", "ValueBin", "ValueHex", "BitNames");
            }
        }

        public string ValueBin
        {
            get
            {
                try
                {
                    // The value is converted to UInt32 and written in base 2 after a 0B prefix, so
                    // 10 gives 0B1010. If the conversion throws, the raw Value string is shown
                    // instead.
                    return @"0B" + Convert.ToString((long)DriveUserConverter.ConvertToUInt32(ParameterViewModel.ValueAsObject), 2);
                }
                catch
                {
                    return this.ParameterViewModel.Value;
                }
            }
            set
            {
                ParameterViewModel.Value = value;
                FirePropertyChanged("Value", "ValueBin", "ValueHex", "BitNames");
            }
        }
        public string ValueHex
        {
            get
            {
                return StringExtensions.FormatHex(ParameterViewModel.ValueAsObject);
            }
            set
            {
                ParameterViewModel.Value = value;
                FirePropertyChanged("Value", "ValueBin", "ValueHex", "BitNames");
            }
        }

        private IDriveParameterSource DriveParameterSource
        {
            get
            {
                return driveParameterSource;
            }
            set
            {
                driveParameterSource = value;
            }
        }
        private ParameterViewModel ParameterViewModel
        {
            get
            {
                return parameterViewModel;
            }
            set
            {
                parameterViewModel = value;
            }
        }
        public void Refresh()
        {
            //update value of original value 
            this.originalParameterViewModel.Parameter.Refresh();
            // This runs after the original's parameter is reloaded, so the working model takes the
            // fresh value. If copying throws, no value or notification changes.
            try
            {
                this.ParameterViewModel.Value = originalParameterViewModel.Parameter.Value.ToString();
                FirePropertyChanged("Value", "ValueBin", "ValueHex", "BitNames");
            }
            catch { }
        }
        public void UseEditedValue()
        {
            // Commits the edit by handing the working model's value to the original as an object,
            // not as text.
            this.originalParameterViewModel.ValueAsObject = ParameterViewModel.ValueAsObject;
        }
    }
}
