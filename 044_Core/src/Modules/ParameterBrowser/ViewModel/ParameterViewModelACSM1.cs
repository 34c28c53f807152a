using Core.Lib.BaseClass;
using System;
using System.Globalization;

namespace Core.Modules.ParameterBrowser.ViewModel
{
    /// <summary>
    /// Represents a view model for ACSM1 drive parameters.
    /// </summary>
    public class ParameterViewModelACSM1 : ParameterViewModel
    {
        /// <summary>
        /// Constructor for the view model.
        /// </summary>
        /// <param name="parentParameterSource">The parent parameter source.</param>
        public ParameterViewModelACSM1(Lib.Interface.IDriveParameterSource parentParameterSource) : 
            base (parentParameterSource)
        {
        }

        /// <summary>
        /// Constructor for the view model.
        /// </summary>
        /// <param name="parameter">The drive parameter.</param>
        public ParameterViewModelACSM1(Lib.Interface.IDriveParameter parameter) : 
            base(parameter)
        {
        }

        /// <summary>
        /// Converts a string value to a specific value based on the drive parameter.
        /// </summary>
        /// <param name="valueString">The string value to convert.</param>
        /// <param name="driveParameter">The drive parameter.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertToValue(string valueString, Lib.Interface.IDriveParameter driveParameter)
        {
            var result = 0.0;
            // Every "##" pair is removed first, so the prefix checks below see the text without
            // it.
            valueString = valueString.Replace("##", string.Empty);

            // Hex text parses as a signed 32-bit int, so "#h1F" gives 31 and "#hFFFFFFFF" gives -1
            // before widening to double.
            if (valueString.StartsWith("#h", StringComparison.InvariantCultureIgnoreCase))
                result = int.Parse(valueString.Substring(2), NumberStyles.HexNumber);
            else if (valueString.StartsWith("#b", StringComparison.InvariantCultureIgnoreCase))
                result = Convert.ToInt32(valueString.Substring(2), 2);
            else if (valueString.Equals("True", StringComparison.InvariantCultureIgnoreCase))
            {
                // The pointer type follows the parameter type, so the same "True" text encodes
                // differently for Bit and Number parameters.
                var pointer1 = NewParameterPointer();
                pointer1.SetParameterBooleanValue(true);
                result = pointer1.Value;
            }
            else if (valueString.Equals("Def", StringComparison.InvariantCultureIgnoreCase))
            {
                var pointer2 = NewParameterPointer();
                pointer2.SetParameterBooleanValue(false);
                result = pointer2.Value;
            }
            else if (valueString.StartsWith("P.", StringComparison.InvariantCultureIgnoreCase))
                result = ConvertToBitPointer(valueString).Value;
            else
                result = double.Parse(valueString, System.Globalization.CultureInfo.CurrentCulture);

            return result;
        }

        /// <summary>
        /// Creates a new parameter pointer.
        /// </summary>
        /// <returns>The new parameter pointer.</returns>
        public override BitPointer NewParameterPointer()
        {
            // Only Bit and Number parameters get a pointer. Every other type returns null, and
            // callers must handle that.
            if (Parameter.Type == DriveParameterType.Binary)
                return new BitPointerACSM1();
            else if (Parameter.Type == DriveParameterType.Decimal)
                return new ValuePointerACSM1();

            return null;
        }

        /// <summary>
        /// Creates a new parameter pointer with a specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The new parameter pointer.</returns>
        public override BitPointer NewParameterPointer(uint value)
        {
            if (Parameter.Type == DriveParameterType.Binary)
                return new BitPointerACSM1(value);
            else if (Parameter.Type == DriveParameterType.Decimal)
                return new ValuePointerACSM1(value);

            return null;
        }

        /// <summary>
        /// Converts a string value to a BitPointer object.
        /// </summary>
        /// <param name="value">The string value to convert.</param>
        /// <returns>The converted BitPointer object.</returns>
        protected override BitPointer ConvertToBitPointer(string value)
        {
            // Example: "P.01.02.3" splits into "P", "01", "02", "3", giving group 1, parameter 2,
            // bit 3. Segments after the fourth are ignored, and non-numeric segments make
            // Convert.ToInt32 throw.
            var items = value.Split('.');
            if (items.Length >= 4)
            {
                var group = Convert.ToInt32(items[1]);
                var parameter = Convert.ToInt32(items[2]);
                var bit = Convert.ToInt32(items[3]);
                var pointer = NewParameterPointer();
                pointer.SetBitPointerValue(group, parameter, bit);

                return pointer;
            }
            else
                throw new FormatException("String formatting of bit pointer is invalid");
        }

        /// <summary>
        /// Formats the value of a bit pointer.
        /// </summary>
        /// <param name="value">The value to format.</param>
        /// <returns>The formatted value.</returns>
        protected override string FormatBitPointer(uint value)
        {
            var result = string.Empty;
            var pointer = NewParameterPointer(value);

            // The group is padded to two digits, so group 1 shows as "01". Parameter and bit show
            // their names when known, otherwise their indices.
            if (pointer.PointerType == BitPointerType.ParameterPointer)
                result =
                    $"{pointer.GroupIndex:00}.{NormalizeBitIndex(pointer.GroupIndex, pointer.ParameterIndex)}.{GetParameterBitNames(pointer.GroupIndex, pointer.ParameterIndex, pointer.BitIndex)}";

            else if (pointer.PointerType == BitPointerType.BooleanType)
            {
                result = string.Format(
                    "{0}",
                    pointer.BooleanValue ? "true" : "false");
            }

            // Pointer types other than Pointer and BooleanValue are returned as an empty string.
            return result;
        }

        /// <summary>
        /// Formats the value of a value pointer.
        /// </summary>
        /// <param name="value">The value to be formatted.</param>
        /// <returns>The formatted value.</returns>
        protected override string FormatValuePointer(uint value)
        {
            var result = string.Empty;
            var pointer = NewParameterPointer(value);

            // A null pointer means the parameter is neither Bit nor Number. It is shown the same
            // way as an unavailable pointer.
            if (pointer == null)
                return "-";
            else if (pointer.PointerType == BitPointerType.ConstantType)
                result = $"{pointer.GroupIndex:00}.{pointer.ParameterIndex}";
            else if (pointer.PointerType == BitPointerType.Undefined)
                result = "-";

            return result;
        }

        /// <summary>
        /// Retrieves the name of a parameter bit based on the specified indices.
        /// </summary>
        /// <param name="groupIndex">The parameter group index.</param>
        /// <param name="parameterIndex">The parameter index.</param>
        /// <param name="bitIndex">The bit index.</param>
        /// <returns>The name of the bit, or the bit index when no name is known.</returns>
        private string GetParameterBitNames(int groupIndex, int parameterIndex, int bitIndex)
        {
            var names = GetParameterBitNames(groupIndex, parameterIndex);
            // A bit beyond the known names, or a parameter with no name list, falls back to the
            // bit number.
            if (names != null && bitIndex < names.Count)
                return names[bitIndex];
            return bitIndex.ToString();
        }

        /// <summary>
        /// Retrieves the name of a parameter based on the provided indices.
        /// </summary>
        /// <param name="groupIndex">The group index.</param>
        /// <param name="parameterIndex">The parameter index.</param>
        /// <returns>The name of the parameter, or the parameter index when no name is known.</returns>
        private string NormalizeBitIndex(int groupIndex, int parameterIndex)
        {
            // A missing name falls back to the parameter index, so the formatted pointer always
            // has a middle segment.
            return GetParameterName(groupIndex, parameterIndex) ?? parameterIndex.ToString();
        }
    }
}
