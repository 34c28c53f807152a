/*
 * Turns a text value into an 8-byte constant record. ProcessData reads the text as a number or a
 * boolean, and SetDisplayFormat stores it as a scaled integer plus a count of decimal digits.
 * WriteToFile and Parse share one layout: four value bytes, then two 16-bit fields whose order
 * depends on host byte order, so the two methods must stay in step.
 */
using System;
using System.Globalization;
using System.IO;
using Dravevio.NextGenAP.Controls.Io.StateProvider.Entities;

namespace Dravevio.NextGenAP.Controls.Io.ProgramBinaryProvider.ProgramEntities.DataSection.DataItems
{
    public class Constant : IDataItem
    {
        /// <summary>
        /// Four bytes of a 32-bit integer from BitConverter, in host byte order; the decimal
        /// separator is dropped, so 12.5 is stored as 125.
        /// </summary>
        public byte[] Value { get; internal set; }
        /// <summary>
        /// Holds the number of decimal digits in the high byte, with a zero low byte; for 12.5 this
        /// is 1 &lt;&lt; 8 = 256.
        /// </summary>
        public ushort DisplayFormat { get; internal set; }
        public ushort Padding { get; internal set; }

        /// <summary>
        /// Tries a number first, in the current UI culture, then "true" or "false". Text that is
        /// neither leaves Value and DisplayFormat unchanged, but Padding is still reset.
        /// </summary>
        public void ProcessData(IoState input)
        {
            if (double.TryParse((string)input.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentUICulture, out var doubleValue))
            {
                SetDisplayFormat(doubleValue);
            }
            else if (bool.TryParse((string)input.Value, out var boolValue))
            {
                // A boolean becomes 1 or 0 with no decimal digits.
                int i = boolValue ? 1 : 0;
                SetDisplayFormat(i);
            }
            Padding = 0;
        }

        public void WriteToFile(BinaryWriter writer)
        {
            // Value must hold at least four bytes, which SetDisplayFormat or Parse supply.
            writer.Write(Value, 0, 4);

            // The two 16-bit fields trade places by host byte order, and Parse reads them in the
            // same order.
            if (BitConverter.IsLittleEndian)
            {
                writer.Write(DisplayFormat);  
                writer.Write(Padding);
                return;
            }

            writer.Write(Padding);
            writer.Write(DisplayFormat);
        }

        private void SetDisplayFormat(double b)
        {
            // The # placeholders print no leading or trailing zeros, so 0.25 becomes ".25" and
            // zero becomes an empty string.
            var s = b.ToString(@"#####.#######################################", CultureInfo.CurrentUICulture);
            var sSeparterLoc = s.IndexOf(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator, StringComparison.CurrentCulture);
            if (sSeparterLoc >= 0)
            {
                s = s.TrimEnd(new char[] { '0' });
            }
            int n = 0;
            // A value under 1 formats with no leading digit, so the separator can sit at index 0.
            if (sSeparterLoc >= 0)
            {
                // Counts the digits after the separator: for ".25" this is 3 - 0 - 1 = 2.
                n = s.Length - sSeparterLoc - 1;
            }
            s = s.Replace(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator, string.Empty);
            // Zero formats as an empty string, which would not parse.
            if (s.Length == 0)
            {
                s = "0";
            }
            // Scaled digits beyond the int range, such as 3000000000, fail here and throw.
            if (!int.TryParse(s, NumberStyles.Float, CultureInfo.CurrentUICulture, out var val))
            {
                throw new OverflowException("Unable to convert to int");
            }
            Value = BitConverter.GetBytes(val);
            if (!byte.TryParse(n.ToString(CultureInfo.CurrentUICulture), NumberStyles.Integer, CultureInfo.CurrentUICulture, out var digitsAfterComma))
            {
                throw new OverflowException("Unable to convert to int");
            }
            DisplayFormat = (ushort)((digitsAfterComma << 8) | (0 & 0xFF)); //Writes the digits after comma into the high byte
        }
        public uint CalculateSize()
        {
            // Adds up the 32-bit block count that BinaryHelper reports for each field.
            return (uint)(BinaryHelper.GetNumberOf32BitBlocks(Value) + BinaryHelper.GetNumberOf32BitBlocks(DisplayFormat) + BinaryHelper.GetNumberOf32BitBlocks(Padding));
        }
        public void Parse(BinaryReader reader)
        {
            // Reads the fields in the order WriteToFile writes them.
            Value = reader.ReadBytes(4);

            if (BitConverter.IsLittleEndian)
            {
                DisplayFormat = reader.ReadUInt16();
                Padding = reader.ReadUInt16();
                return;
            }
            Padding = reader.ReadUInt16();
            DisplayFormat = reader.ReadUInt16();
        }
    }
}
