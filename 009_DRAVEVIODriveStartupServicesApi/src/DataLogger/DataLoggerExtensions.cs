/*
 * Reads and writes single fields in a semicolon-separated string, where each field's index is the
 * integer value of a PositionValues member.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Services.Api.DataLogger
{
    public static class DataLoggerExtensions
    {
        /// <summary>
        /// Missing input or an index past the last field gives an empty string rather than an
        /// exception.
        /// </summary>
        public static string GetValue(this string existingValue, PositionValues position)
        {
            if (String.IsNullOrEmpty(existingValue))
            {
                return String.Empty;
            }

            string[] values = existingValue.Split(';');
            if (values.Length <= (int)position)
            {
                return String.Empty;
            }

            return values[(int)position];
        }

        /// <summary>
        /// Rebuilds the whole string with exactly one field per enum member, in ascending value
        /// order. Fields at indexes that match no member are dropped, and missing fields are filled
        /// with empty strings.
        /// </summary>
        public static string SetValue(this string existingValue, string value, PositionValues position)
        {
            // A null string is treated as having no fields, so every position except the one being
            // set comes out empty.
            var values = existingValue?.Split(';') ?? new string[0];

            var update = new List<string>();

            foreach (var p in ((PositionValues[])Enum.GetValues(typeof(PositionValues))).OrderBy(x => x))
            {
                string newValue;
                if (p == position)
                {
                    // A null value is stored as an empty field, so it does not break the field
                    // count.
                    newValue = value ?? string.Empty;
                }
                else if ((int)p < values.Length)
                {
                    newValue = values[(int)p];
                }
                else
                {
                    newValue = string.Empty;
                }

                update.Add(newValue);
            }

            return string.Join(";", update);
        }
    }
}
