/*
 * Looks up a short unit description for a display unit by its data type. Common primitive types,
 * string and DateTime map to a dash placeholder, and any other type falls back to its type name.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat
{
    public class DefaultDisplayFormatDescriptionFetcher : IDisplayFormatDescriptionFetcher
    {
        public DefaultDisplayFormatDescriptionFetcher()
        {
            this.mapping = new Dictionary<Type, string>();
            this.mapping.Add(typeof(Boolean), NoValueLable);
            this.mapping.Add(typeof(string), NoValueLable);

            this.mapping.Add(typeof(short), NoValueLable);
            this.mapping.Add(typeof(ushort), NoValueLable);
            this.mapping.Add(typeof(int), NoValueLable);
            this.mapping.Add(typeof(uint), NoValueLable);
            this.mapping.Add(typeof(long), NoValueLable);
            this.mapping.Add(typeof(ulong), NoValueLable);

            this.mapping.Add(typeof(float), NoValueLable);
            this.mapping.Add(typeof(double), NoValueLable);

            this.mapping.Add(typeof(DateTime), NoValueLable);
        }

        /// <summary>
        /// Kept protected so derived fetchers can add or replace entries after this constructor has
        /// filled the table.
        /// </summary>
        protected Dictionary<Type, string> mapping;

        public const string NoValueLable = "-";

        public string GetDisplayFormatDescription(Api.DisplayFormat.DisplayUnit displayUnit)
        {
            // For example, a decimal data type is not in the table, so the result is the full type
            // name System.Decimal.
            return this.mapping.ContainsKey(displayUnit.DataType)
                ? this.mapping[displayUnit.DataType]
                : displayUnit.DataType.ToString();
        }
    }
}
