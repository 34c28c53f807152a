/*
 * Turns a raw operand value into display text, with a numeric display format code choosing the
 * text form; the class cannot be instantiated and exposes one static method. Most branches convert
 * the value to a double, uint or int and build text from it, in some cases prefixed with a base
 * marker such as 2# or 16#. A null value, a code that matches no branch, or any exception during
 * conversion or formatting gives an empty string.
 */
namespace Core.Lib.BaseClass
{
	using System;
	using System.Collections.Concurrent;
	using System.Text;

	/// <summary>
	/// Class to associate Format to display type
	/// </summary>
	public sealed class ASCX80DisplayConverter
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ASCX80DisplayConverter" /> class.
		/// </summary>
		private ASCX80DisplayConverter() { }

		#endregion Constructors

		#region Methods
		 
		/// <summary>
		/// Format the value according to the display type
		/// </summary>
		/// <param name="value">The output value of the operand</param>
		/// <param name="displayFormat">The output display format</param>
		/// <param name="usePrefix">Indicator for prefixing number with base format</param>
		/// <param name="leadingZeros">The output value of the leading zeros of the parameter</param>
		/// <returns>The value as a formatted display string</returns>
		public static string FormatToString(object value, ushort displayFormat, bool usePrefix, uint? leadingZeros = null)
		{
			// Stays empty for any display format that no branch below handles.
			string formatted = string.Empty;
			if (value == null)
			{
				return formatted;
			}

			try
			{
				// Codes 0 to 9 treat the value as a fixed-point integer with that many decimals:
				// 12345 with code 2 becomes 123.45 and prints as "123.45", using the current
				// culture's separator.
				if (displayFormat >= 0 && displayFormat < 10)
				{
					string format = string.Format("F{0}", displayFormat);
					double doubleValue = Convert.ToDouble(value);
					doubleValue = doubleValue / Math.Pow(10, displayFormat);
					formatted = doubleValue.ToString(format);
				}
				else if (displayFormat == 20 || displayFormat == 22)
				{
					// Convert.ToUInt32 throws for negative or out-of-range values, and the catch
					// below turns that into an empty result.
					uint val = Convert.ToUInt32(value);
					if (usePrefix)
					{
						formatted = "2#";
					}
					
					// Binary digits with no padding: 5 gives "101", or "2#101" with the prefix.
					formatted += Convert.ToString(val, 2);
				}
				else if (displayFormat == 23 || displayFormat == 21)
				{
					uint val = Convert.ToUInt32(value);
					if (usePrefix)
					{
						formatted += "16#";
					}

					if (leadingZeros.HasValue)
					{
						string leadingZeroFormat = "X" + leadingZeros.ToString() + "";
						formatted += string.Format(leadingZeroFormat, val);
					}
					else
					{
						// Uppercase hex with no padding: 255 gives "FF".
						formatted += string.Format("{0:X}", val);
					}
				}
				else if (displayFormat == 26)
				{
					// BitConverter.GetBytes follows the machine's byte order, so on little-endian
					// hosts bytes[0] is the lowest byte.
					byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
					if (usePrefix)
					{
						formatted += "16#";
					}

					string ext = "";

					uint second = bytes[2];
					// The third byte picks a suffix, tested in this order: bit 0 or 1 gives DW,
					// bit 2 or 3 gives W, bit 4 gives B, and anything else gives none.
					if (second != 0)
					{
						if ((second & 1) != 0 || (second >> 1 & 1) != 0)
						{
							ext = "DW";
						}
						else if ((second >> 2 & 1) != 0 || (second >> 3 & 1) != 0)
						{
							ext = "W";
						}
						else if ((second >> 4 & 1) != 0)
						{
							ext = "B";
						}
					}

					// On a little-endian host, 0x00020A05 has bytes 05, 0A, 02; the third byte has
					// bit 1 set, so the result is "10.5.DW".
					formatted = string.Format("{0}.{1}.{2}", bytes[1], bytes[0], ext);
				}
				else if (displayFormat == 27)
				{
					byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
					if (usePrefix)
					{
						formatted += "16#";
					}

					formatted += string.Format("{0}.{1}.{2:X}", bytes[1], bytes[0], bytes[2]);
				}
				else if (displayFormat == 29 || displayFormat == 28)
				{
					byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
					if (usePrefix)
					{
						formatted += "16#";
					}

					formatted += string.Format("{0}.{1:X}", bytes[1], bytes[0]);
				}
				else if (displayFormat == 30)
				{
					// 17#FF.FF.FF.FF
					byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
					// Prints the bytes from most to least significant as unpadded hex: 0x01020A0B
					// gives "17#1.2.A.B".
					formatted = string.Format("17#{0:X}.{1:X}.{2:X}.{3:X}", bytes[3], bytes[2], bytes[1], bytes[0]);
				}
				else if (displayFormat == 31)
				{
					// 03B50330 4D39110B00
					byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
					// Bytes are unpadded hex followed by four zeros: 0x03B50330 gives
					// "3B53300000".
					formatted = string.Format("{0:X}{1:X}{2:X}{3:X}0000", bytes[3], bytes[2], bytes[1], bytes[0]);
				}
				else if (displayFormat == 32)
				{
					// TIME#2D2H4M20S35.551MS
					formatted = "TIME#2D2H4M20S35.551MS";
				}
				else if (displayFormat == 34) // String
				{
					formatted = value.ToString();
				}
				else if (displayFormat == 35) // String Binary
				{
					formatted = value.ToString();
				}
				else if (displayFormat == 36) // String BCD
				{
					formatted = value.ToString();
				}
				else if (displayFormat == 37) // Floating point 2b
				{
					byte[] bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
					formatted = string.Format("17#{0:X}.{1:X}.{2:X}.{3:X}", bytes[3], bytes[2], bytes[1], bytes[0]);
				}
				else if (displayFormat == 38) // 4B BitNumber
				{
					formatted = value.ToString();
				}
				else if (displayFormat == 39) // 4B Axis
				{
					uint fourByte = Convert.ToUInt32(value);
					if ((fourByte >> 31) != 1)
					{
						formatted = string.Empty;
					}

					if ((fourByte & (uint)1) != (uint)0)
					{
						formatted = string.Empty;
					}

					char[] chars = new char[5];
					// Drops bit 0, then reads five 6-bit fields from bits 1 to 30, from the lowest
					// field up, and fills the array from the end. Each field plus 47 becomes one
					// character, so field value 2 becomes '1'.
					fourByte = fourByte >> 1;
					for (uint i = 5; i > 0; --i)
					{
						char tempChar = ' ';
						tempChar = Convert.ToChar((fourByte & 0b111111) + 47);
						chars[i - 1] = tempChar;
						fourByte = fourByte >> 6;
					}

					formatted = new string(chars);
				}
				else if (displayFormat == 40)
				{
					// Julian Date
					double julianDate = Convert.ToDouble(value);
					// Counts days from 1980-01-01, where value 1 or less means that date: 32 gives
					// 1980-02-01. The date prints with the current culture's short date pattern.
					DateTime calendarDate = new DateTime(1980, 1, 1);
					if (julianDate > 0)
					{
						calendarDate = calendarDate.AddDays(julianDate - 1);
					}

					formatted = string.Format("DATEDWORD#{0:d}", calendarDate);
				}
				else if (displayFormat == 41)
				{
					// Julian Day
					int julianDay = Convert.ToInt32(value);
					if (julianDay > 0 && julianDay < 7949)
					{
						// The upper byte is added as days and the lower byte as months: 0x0203
						// gives 1980-01-02, then plus 2 months 1980-03-02, printed "2.3".
						int julianYear = (julianDay & 0xFF00) >> 8;
						int julianMonth = (julianDay & 0xFF);
						DateTime calendarDate = new DateTime(1980, 1, 1);
						calendarDate = calendarDate.AddDays(julianYear - 1).AddMonths((julianMonth - 1));
						formatted = string.Format("{0}.{1}", calendarDate.Day, calendarDate.Month);
					}
					else
					{
						formatted = "01.01";
					}
				}
				else if (displayFormat == 42)
				{
					// Time Since midnight
					uint msSinceMidnight = Convert.ToUInt32(value);
					if (msSinceMidnight >= 0 && msSinceMidnight < 86401)
					{
						// Each unit is one second (10,000,000 ticks): 3661 gives TOD#01:01:01.000.
						// Because hh is a 12-hour clock, 46800 shows 01:00:00.000.
						DateTime dt = new DateTime(msSinceMidnight * 10000000L);
						formatted = string.Format("TOD#{0:hh:mm:ss.fff}", dt);
					}
					else
					{
						formatted = "01.01";
					}
				}
				else if (displayFormat == 43)
				{
					// Time In Minutes
					uint minutes = Convert.ToUInt32(value);
					// 1500 minutes gives 1 day, 1 hour and 0 minutes, printed "T#1D01H00M".
					uint days = minutes / 1440;
					uint hour = (minutes - (days * 1440)) / 60;
					uint min = (minutes - (days * 1440)) - (hour * 60);
					formatted = string.Format("T#{0}D{1:00}H{2:00}M", days, hour, min);
				}
			}
			catch
			{
				// Any conversion or format exception, such as a string that does not parse or a
				// value that overflows, gives an empty string instead of reaching the caller.
				formatted = string.Empty;
			}

			return formatted;
		}
		#endregion Methods
	}
}
