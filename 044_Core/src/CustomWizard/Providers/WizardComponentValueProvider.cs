/*
 * Converts wizard values to and from culture-invariant strings and JSON, and looks bound values up
 * in registered data source providers. Providers are asked in registration order, and the first
 * non-null answer is returned. Table values are lists of WizardTableRowValues serialized with
 * Json.NET. They are built either from row view models through a caller's value reader or from
 * plain items by reading each column's property path. Every encode turns null into an empty
 * string, which the matching decode turns back into null.
 */
using Core.CustomWizard.Interfaces;
using Core.CustomWizard.Models;
using Core.CustomWizard.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Core.CustomWizard.Providers
{
    /// <summary>
    /// Holds the wizard's values as culture-neutral strings (tables as JSON lists of rows) and looks
    /// bound values up in the registered data source providers, the first one knowing the binding wins.
    /// </summary>
    internal class WizardComponentValueProvider : IWizardComponentValueProvider
    {
        private readonly List<IWizardDataSourceProvider> providers = new List<IWizardDataSourceProvider>();

        public void Register(IWizardDataSourceProvider provider)
        {
            // Null and already registered providers are ignored, so each provider is asked at most
            // once per lookup.
            if (provider != null && !providers.Contains(provider))
                providers.Add(provider);
        }

        public object GetValue(string dataSourceBinding)
        {
            foreach (IWizardDataSourceProvider provider in providers)
            {
                object value = provider.GetValue(dataSourceBinding);
                // A provider that answers null counts as not knowing the binding, so a genuine
                // null value and an unknown binding both end in null.
                if (value != null)
                    return value;
            }

            return null;
        }

        public bool? DecodeToBoolean(string value) => bool.TryParse(value, out bool result) ? result : (bool?)null;

        public DateTime? DecodeToDateTime(string value) =>
            DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime result) ? result : (DateTime?)null;

        /// <summary>
        /// Invariant culture with NumberStyles.Float: "1.5" parses as 1.5 on any machine, while
        /// "1,5" fails and gives null.
        /// </summary>
        public double? DecodeToDouble(string value) =>
            double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : (double?)null;

        /// <summary>
        /// The "o" format keeps the DateTime kind, which DecodeToDateTime restores through
        /// RoundtripKind.
        /// </summary>
        public string EncodeComponentValue(DateTime? value) => value?.ToString("o", CultureInfo.InvariantCulture) ?? string.Empty;

        public string EncodeComponentValue(bool? value) => value?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;

        /// <summary>
        /// "R" round-trips, so DecodeToDouble gives back exactly the same double.
        /// </summary>
        public string EncodeComponentValue(double? value) => value?.ToString("R", CultureInfo.InvariantCulture) ?? string.Empty;

        public string EncodeTableValue(List<WizardTableRowValues> tableRows) =>
            JsonConvert.SerializeObject(tableRows ?? new List<WizardTableRowValues>());

        public string EncodeTableValue(WizardTableConfiguration table, IEnumerable<WizardRowViewModel> rowModels,
            Func<WizardTableColumnConfiguration, WizardRowViewModel, string> valueReader)
        {
            var rows = new List<WizardTableRowValues>();
            foreach (WizardRowViewModel rowModel in rowModels ?? Enumerable.Empty<WizardRowViewModel>())
            {
                // Rows whose data source is not a WizardTableRowValues get a null Source and
                // Target; cells follow the order of table.Columns.
                var source = rowModel.DataSource as WizardTableRowValues;
                var row = new WizardTableRowValues { Source = source?.Source, Target = source?.Target };
                foreach (WizardTableColumnConfiguration column in table.Columns)
                    row.Cells.Add(CreateCell(column, valueReader(column, rowModel)));
                rows.Add(row);
            }

            return EncodeTableValue(rows);
        }

        public List<WizardTableRowValues> DecodeTableValue(WizardTableConfiguration configuration)
        {
            // A null configuration, an empty value and JSON that fails to parse all give null
            // rather than an empty list.
            if (string.IsNullOrEmpty(configuration?.Value))
                return null;

            try
            {
                return JsonConvert.DeserializeObject<List<WizardTableRowValues>>(configuration.Value);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>One row per item; each cell reads the column's DataSource as a property path of the item.</summary>
        public List<WizardTableRowValues> CreateTableRows(WizardTableConfiguration table, IEnumerable items)
        {
            var rows = new List<WizardTableRowValues>();
            if (items == null || table?.Columns == null)
                return rows;

            foreach (object item in items)
            {
                var row = new WizardTableRowValues { Source = item };
                foreach (WizardTableColumnConfiguration column in table.Columns)
                {
                    object value = ReadPath(item, column.DataSource);
                    // Values become text in invariant culture, so 2.5 becomes "2.5"; a null value
                    // becomes an empty cell through CreateCell.
                    row.Cells.Add(CreateCell(column, value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture)));
                }
                rows.Add(row);
            }

            return rows;
        }

        public WizardTableCell GetCellByColumn(WizardTableRowValues row, WizardTableColumnConfiguration column)
        {
            if (row?.Cells == null || column == null)
                return null;

            // Cells are matched by column position, not by their place in the row; the first match
            // wins.
            return row.Cells.FirstOrDefault(x => x != null && x.Column == column.Position);
        }

        /// <summary>
        /// Ids are compared with ordinal equality; no match or a null list gives null.
        /// </summary>
        public string GetValueById(string value, List<WizardPossibleValue> possibleValues) =>
            possibleValues?.FirstOrDefault(x => x != null && x.Id == value)?.Value;

        public void Dispose()
        {
            providers.Clear();
        }

        private static WizardTableCell CreateCell(WizardTableColumnConfiguration column, string value) => new WizardTableCell
        {
            Column = column.Position,
            SourceDataBinding = column.DataSource ?? string.Empty,
            TargetDataBinding = column.DataTarget ?? string.Empty,
            Value = value ?? string.Empty
        };

        private static object ReadPath(object item, string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;

            object value = item;
            // Example: the path "Motor.Name" reads the public property Motor of the item, then
            // Name of that value. Blank segments are skipped, and a missing property or a null
            // along the way makes the result null.
            foreach (string part in path.Split('.').Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                value = value?.GetType().GetProperty(part)?.GetValue(value);
            }

            return value;
        }
    }
}
