/*
 * Holds a fixed table from display format values to localized description strings and answers
 * lookups against it. The constructor creates the dictionary and then fills it, so the table is
 * complete before any lookup. GetDisplayFormatDescription reads a display unit's format and
 * returns the stored text, or a dash when the format has no entry.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat
{
    /// <summary>
    /// Description fetcher for Unicos service view.
    /// </summary>
    /// <seealso cref="IDisplayFormatDescriptionFetcher" />
    public class UnicosDisplayFormatDescriptionFetcher : IDisplayFormatDescriptionFetcher
    {
        /// <summary>
        /// Protected so derived fetchers can read or extend the table; this class fills it once in
        /// the constructor and never changes it afterwards.
        /// </summary>
        protected Dictionary<DisplayFormatEnum, string> mapping;
        /// <summary>
        /// Because this is const, the dash is copied into calling assemblies at compile time.
        /// </summary>
        public const string NoValueLable = "-";

        public UnicosDisplayFormatDescriptionFetcher()
        {
            mapping = new Dictionary<DisplayFormatEnum, string>();
            // Must follow the dictionary's creation, or Init would dereference a null field.
            Init();
        }

        private void Init()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so each format may be
            // listed only once or construction fails. The resource strings are read once here, so
            // later lookups return whatever text they held at construction.
            mapping.Add(DisplayFormatEnum.Int, Resources.Resources.DisplayFormatEnum_Int);
            mapping.Add(DisplayFormatEnum.Int16, Resources.Resources.DisplayFormatEnum_Int16);
            mapping.Add(DisplayFormatEnum.Int32, Resources.Resources.DisplayFormatEnum_Int32);
            mapping.Add(DisplayFormatEnum.Int64, Resources.Resources.DisplayFormatEnum_Int64);
            mapping.Add(DisplayFormatEnum.UInt, Resources.Resources.DisplayFormatEnum_UInt);
            mapping.Add(DisplayFormatEnum.UInt16, Resources.Resources.DisplayFormatEnum_UInt16);
            mapping.Add(DisplayFormatEnum.UInt32, Resources.Resources.DisplayFormatEnum_UInt32);
            mapping.Add(DisplayFormatEnum.UInt64, Resources.Resources.DisplayFormatEnum_UInt64);
            mapping.Add(DisplayFormatEnum.Decimal, Resources.Resources.DisplayFormatEnum_Decimal);
            mapping.Add(DisplayFormatEnum.Double, Resources.Resources.DisplayFormatEnum_Double);
            mapping.Add(DisplayFormatEnum.Float, Resources.Resources.DisplayFormatEnum_Float);
            mapping.Add(DisplayFormatEnum.Bool, Resources.Resources.DisplayFormatEnum_Bool);
            mapping.Add(DisplayFormatEnum.String, Resources.Resources.DisplayFormatEnum_String);
            mapping.Add(DisplayFormatEnum.DDMMYY, Resources.Resources.DisplayFormatEnum_DDMMYY);
            mapping.Add(DisplayFormatEnum.MMDDYY, Resources.Resources.DisplayFormatEnum_MMDDYY);
            mapping.Add(DisplayFormatEnum.YYMMDD, Resources.Resources.DisplayFormatEnum_YYMMDD);
            mapping.Add(DisplayFormatEnum.MIN_SEC_MSEC, Resources.Resources.DisplayFormatEnum_MIN_SEC_MSEC);
            mapping.Add(DisplayFormatEnum.HOUR_MIN_SEC, Resources.Resources.DisplayFormatEnum_HOUR_MIN_SEC);
            mapping.Add(DisplayFormatEnum.DayDateTime, Resources.Resources.DisplayFormatEnum_DayDateTime);
            mapping.Add(DisplayFormatEnum.DayDateTimeTz, Resources.Resources.DisplayFormatEnum_DayDateTimeTz);
            mapping.Add(DisplayFormatEnum.VersionNumberHex, Resources.Resources.DisplayFormatEnum_VersionNumberHex);
            mapping.Add(DisplayFormatEnum.VersionNumberBCD, Resources.Resources.DisplayFormatEnum_VersionNumberBCD);
            mapping.Add(DisplayFormatEnum.Hex, Resources.Resources.DisplayFormatEnum_Hex);
            mapping.Add(DisplayFormatEnum.HOUR_MIN, Resources.Resources.DisplayFormatEnum_HOUR_MIN);
            mapping.Add(DisplayFormatEnum.DDMMMYYThhmmsszzzz, Resources.Resources.DisplayFormatEnum_DDMMMYYThhmmsszzzz);
            mapping.Add(DisplayFormatEnum.BIT_STRING, Resources.Resources.DisplayFormatEnum_BitString);
        }

        /// <summary>
        /// Gets the display format description for specified <paramref name="displayUnit"/>.
        /// </summary>
        /// <param name="displayUnit">The display unit.</param>
        /// <returns>Returns display format description.</returns>
        public string GetDisplayFormatDescription(DisplayUnit displayUnit)
        {
            // Formats without a row, such as any enum value not listed in Init, skip to the dash
            // below.
            if (mapping.ContainsKey(displayUnit.DisplayFormat))
            {
                return mapping[displayUnit.DisplayFormat];
            }

            // Callers get the dash rather than null or an exception for unmapped formats.
            return NoValueLable;
        }
    }
}
