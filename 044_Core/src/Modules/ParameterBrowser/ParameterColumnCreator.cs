/*
 * Builds the data grid columns for the parameter browser: plain display columns, spacer columns,
 * and editable offline, user-set and plain value columns. Each factory sets the width, minimum
 * width, visibility, name and optional cell style, binds the column to a property path, and uses
 * the injected localization provider to set the header text. Its static helpers build and test the
 * header conventions for user-set columns. These conventions are a leading "*" for an unsaved
 * column and a "_index" suffix.
 */
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Core.Modules.ParameterBrowser
{
    public partial class ParameterColumnCreator : IParameterColumnCreator
    {
        /// <summary>
        /// Prefix that marks a user-set column header as unsaved. FormatHeaderAsUnsaved adds it and
        /// IsHeaderFormattedAsUnsaved checks for it, so both stay in step.
        /// </summary>
        private const string asUnsaved = "*";

        private ILocalizationProvider localizationProvider;

        public ParameterColumnCreator(ILocalizationProvider localizationProvider)
        {
            this.localizationProvider = localizationProvider;
        }

        /// <summary>
        /// Gives the digit value of a character by subtracting the code of '0'. For example, '7'
        /// gives 7, while a non-digit such as 'A' gives 17.
        /// </summary>
        public static int ConvertSingleCharToValue(char ch)
        {
            return ch - '0'; //ASCII code for '0' is 48
        }

        public static string FormatHeaderAsUnsaved(string headerName)
        {
            return asUnsaved + headerName;
        }

        public static string GetUserSetFormattedHeader(string headerName, int? index)
        {
            // An empty string comes back only when both the name and the index are missing.
            // Otherwise the parts are joined even if one is absent. For example, "Speed" with 2
            // gives "Speed_2", null with 3 gives "_3", and "Speed" with null gives "Speed_".
            if (string.IsNullOrEmpty(headerName) && index == null)
            {
                return string.Empty;
            }

            return $"{headerName}_{index}";
        }

        public static bool IsHeaderFormattedAsUnsaved(string headerName)
        {
            // The empty check comes first so that Substring is never called on a null or empty
            // header. After that, only the first character is compared with the marker.
            return !string.IsNullOrEmpty(headerName) && headerName.Substring(0, 1) == asUnsaved;
        }

        /// <summary>
        /// Builds a spacer column with no binding and an empty header. It always takes a 4-star
        /// share of the spare width, no matter how wide the other columns are.
        /// </summary>
        public ExtDataGridColumn CreateEmptyColumn(string columnName, double minWidth, Visibility visibility, Style cellStyle)
        {

            ExtDataGridColumn column;

            if (cellStyle == null)
                column = new ExtDataGridColumn();
            else
                column = new ExtDataGridColumn() { CellStyle = cellStyle };
            column.Width = new DataGridLength(4, DataGridLengthUnitType.Star);

            column.MinWidth = minWidth;
            column.Visibility = visibility;

            column.ColumnName = columnName;

            column.Header = string.Empty;

            return column;
        }

        /// <summary>
        /// Builds a read-only display column. A positive width fixes the size in pixels, while zero
        /// or a negative width gives a 4-star proportional share.
        /// </summary>
        public ExtDataGridColumn CreateExtColumn(string bindingPath, string columnName, double width, double minWidth,
            Visibility visibility, Style cellStyle, string columnNameTranslation, HorizontalAlignment horizontalAlignment)
        {
            ExtDataGridColumn column;

            if (width > 0)
            {
                column = new ExtDataGridColumn() { Width = new DataGridLength(width, DataGridLengthUnitType.Pixel) };
            }
            else
            {
                column = new ExtDataGridColumn() { Width = new DataGridLength(4, DataGridLengthUnitType.Star) };
            }

            column.MinWidth = minWidth;
            column.Visibility = visibility;

            column.ColumnName = columnName;

            if (cellStyle != null)
                column.CellStyle = cellStyle;

            // The binding is OneWay, so the cell shows the property but never writes edits back to
            // it.
            var Binding = new Binding()
            {
                Path = new PropertyPath(bindingPath),
                Mode = BindingMode.OneWay
            };

            column.Binding = Binding;

            column.HorizontalAlignment = horizontalAlignment;

            // The header is the translation of the given key, not the internal column name.
            column.Header = localizationProvider.GetTranslation(columnNameTranslation);

            return column;
        }

        /// <summary>
        /// Builds an editable offline value column. Its cells are right-aligned and use a TwoWay
        /// binding, so edits write back to the bound property. The two branches differ only in
        /// whether a cell style is set.
        /// </summary>
        public OfflineValueColumn CreateOfflineValueColumn(string bindingPath, string columnName, double width, double minWidth, Visibility visibility, Style cellStyle, string columnNameTranslation)
        {
            OfflineValueColumn column;
            Binding binding;

            if (cellStyle == null)
            {

                binding = new Binding()
                {
                    Path = new PropertyPath(bindingPath),
                    Mode = BindingMode.TwoWay
                };

                column = new OfflineValueColumn()
                {
                    Width = width,
                    MinWidth = minWidth,
                    Visibility = visibility,
                    ColumnName = columnName,
                    Binding = binding,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right

                };
            }
            else
            {

                binding = new Binding()
                {
                    Path = new PropertyPath(bindingPath),
                    Mode = BindingMode.TwoWay
                };
                column = new OfflineValueColumn()
                {
                    Width = width,
                    MinWidth = minWidth,
                    Visibility = visibility,
                    ColumnName = columnName,
                    CellStyle = cellStyle,
                    Binding = binding,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right
                };
            }

            column.Header = localizationProvider.GetTranslation(columnNameTranslation);

            return column;
        }

        /// <summary>
        /// Builds an editable user-set value column. Its header can carry the unsaved marker and an
        /// index suffix, and the caller's tag object is stored on the column.
        /// </summary>
        public UserSetValueColumn CreateUserSetValueColumn(string bindingPath, string columnName, double width, double minWidth,
            Visibility visibility, Style cellStyle, string columnNameTranslation, int? columnIndex = null, object tag = null, bool saved = true)
        {
            var column = new UserSetValueColumn()
            {
                Width = width,
                MinWidth = minWidth,
                Visibility = visibility,
                ColumnName = columnName,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right
            };

            if (cellStyle != null)
            {
                column.CellStyle = cellStyle;
            }

            var binding = new Binding()
            {
                Path = new PropertyPath(bindingPath),
                Mode = BindingMode.TwoWay,

            };
            // This column type gets its binding through SetBinding rather than through a Binding
            // property set in the initializer.
            column.SetBinding(binding);
            column.Header = localizationProvider.GetTranslation(columnNameTranslation);

            if (!saved)
            {
                // The marker is added before the index suffix. An unsaved header "Speed" with
                // index 2 therefore becomes "*Speed_2", so IsHeaderFormattedAsUnsaved still finds
                // the marker at the start.
                column.Header = FormatHeaderAsUnsaved(column.Header as string);
            }

            if (columnIndex != null)
            {
                column.Header = GetUserSetFormattedHeader(column.Header?.ToString(), columnIndex);
            }

            column.Tag = tag;

            return column;
        }

        /// <summary>
        /// Builds an editable value column that is right-aligned and has a TwoWay binding. As with
        /// user-set columns, the binding is attached after construction through SetBinding.
        /// </summary>
        public ValueColumn CreateValueColumn(string bindingPath, string columnName, double width, double minWidth,
            Visibility visibility, Style cellStyle, string columnNameTranslation)
        {
            ValueColumn column;
            Binding binding;

            if (cellStyle == null)
            {

                binding = new Binding()
                {
                    Path = new PropertyPath(bindingPath),
                    Mode = BindingMode.TwoWay
                };

                column = new ValueColumn()
                {
                    Width = width,
                    MinWidth = minWidth,
                    Visibility = visibility,
                    ColumnName = columnName,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right
                };
            }
            else
            {
                binding = new Binding()
                {
                    Path = new PropertyPath(bindingPath),
                    Mode = BindingMode.TwoWay
                };

                column = new ValueColumn()
                {
                    Width = width,
                    MinWidth = minWidth,
                    Visibility = visibility,
                    ColumnName = columnName,
                    CellStyle = cellStyle,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right
                };
            }

            column.SetBinding(binding);

            column.Header = localizationProvider.GetTranslation(columnNameTranslation);

            return column;
        }
    }
}
