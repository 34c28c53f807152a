/*
 * Turns text entered for a drive parameter into a numeric value and creates ACS800 bit pointers
 * for pointer-type parameters. ConvertToValue picks a parser by prefix: hex, pointer, binary, or
 * decimal in the current culture. The pointer branch reads the id through GetMasterId and sets it
 * on a pointer from NewParameterPointer.
 */
using System;
using System.Globalization;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    public class ParameterViewModelACS800 : ParameterViewModel
    {
        public ParameterViewModelACS800(IDriveParameterSource parentParameterSource, IDriveParameter parameter) : base(parentParameterSource, parameter)
        {
            
        }

        public ParameterViewModelACS800(IDriveParameterSource parentParameterSource) : base(parentParameterSource)
        {
            
        }

        public ParameterViewModelACS800(IDriveParameter parameter) : base(parameter)
        {
            
        }

        public override object ConvertToValue(string valueString, IDriveParameter driveParameter)
        {
            double value;
            // The "0x" is removed anywhere in the string before the prefix checks, so "i:0xFF"
            // parses as hex "FF".
            valueString = valueString.Replace("0x", string.Empty);
            // Prefix checks ignore case, so "I:" and "@P" also match.
            if (valueString.StartsWith("i:", true, CultureInfo.InvariantCulture))
            {
                // For example, "i:1F" gives 31, returned as a double.
                value = Convert.ToUInt32(valueString.Substring(2), fromBase:16);
                return value;
            }
            else if (valueString.StartsWith("@p", true, CultureInfo.InvariantCulture))
            {
                // For "@p.12" the id is 12, which becomes the pointer's constant, and the
                // pointer's Value is returned.
                short id = GetMasterId(valueString);
                BitPointer pointer = NewParameterPointer();
                pointer.ConstantValue = id;
                value = pointer.Value;
                return value;
            }
            else if (valueString.StartsWith("@a", true, CultureInfo.InvariantCulture))
            {
                // The digits are read as binary, so "@a101" gives 5.
                value = Convert.ToUInt32(valueString.Substring(2), fromBase:2);
                return value;
            }
            else
            {
                // The decimal separator follows the current culture.
                value = double.Parse(valueString, CultureInfo.CurrentCulture);
                return value;
            }
        }

        public override BitPointer NewParameterPointer()
        {
            return new BitPointerACS800();
        }

        public override BitPointer NewParameterPointer(uint value)
        {
            return new BitPointerACS800(value);
        }

        protected override string FormatValuePointer(uint value)
        {
            return NewParameterPointer(value).ToString();
        }

        private short GetMasterId(string valueString)
        {
            string masterIdString = string.Empty;
            int index = valueString.IndexOf('.');
            // With no '.', or a '.' as the first character, masterIdString stays empty and
            // short.Parse throws FormatException.
            if (index > 0 && index < valueString.Length)
            {
                masterIdString = valueString.Substring(index + 1);
            }

            return short.Parse(masterIdString);
        }
    }
}
