/*
 * A WPF DataGrid that prunes entries from a dictionary held in a non-public DataGrid field before
 * it runs the base cancel-edit and commit-edit handlers. A column key is removed when a non-public
 * field on that column reads null. Both fields are found by reflection through names resolved at
 * runtime. If either lookup fails, pruning is skipped. Exceptions from the edit handlers are
 * logged and not rethrown. GetCell finds a cell through its generated row container.
 */
using Core.Lib.BaseClass;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;

namespace Core.Modules.ParameterBrowser.Views
{
    #region Methods
    public class ParametersDataGrid :
        System.Windows.Controls.DataGrid
    {
        /// <summary>
        /// The cell at a row and column index; null when the row is not generated or the column
        /// is out of range.
        /// </summary>
        public DataGridCell GetCell(int rowIndex, int columnIndex)
        {
            // ContainerFromIndex gives null for a row with no generated container, and the type
            // pattern then fails, so the method returns null.
            if (columnIndex < 0 || columnIndex >= Columns.Count || !(ItemContainerGenerator.ContainerFromIndex(rowIndex) is DataGridRow row))
                return null;
            // GetCellContent returns the element hosted inside the cell, and that element's Parent
            // is the DataGridCell itself.
            return Columns[columnIndex].GetCellContent(row)?.Parent as DataGridCell;
        }

        protected override void OnExecutedCancelEdit(System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                // Pruning runs first, so the base handler sees the reduced dictionary.
                CleanupCells();
                base.OnExecutedCancelEdit(e);
            }
            catch (Exception ex)
            {
                // Debug receives the full trace and Error only the message. The exception stops
                // here.
                Logger.Instance.Debug(ex.ToString());
                Logger.Instance.Error(ex.Message);
            }
        }

        protected override void OnExecutedCommitEdit(System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            try
            {
                CleanupCells();
                base.OnExecutedCommitEdit(e);
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex.ToString());
                Logger.Instance.Error(ex.Message);
            }
        }


        private void CleanupCells()
        {
            IDictionary dictionary = GetDictionary();
            if (dictionary != null)
            {
                // ToList takes a snapshot of the keys, because removing entries while enumerating
                // Keys directly would invalidate the enumeration.
                foreach (DataGridColumn column in Enumerable.ToList(dictionary.Keys.OfType<DataGridColumn>()))
                {
                    try
                    {
                        // If the field is not found on DataGridColumn, this column is left
                        // untouched.
                        FieldInfo fieldInfo = typeof(DataGridColumn).GetField(((global::System.String)(object)global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87636)), BindingFlags.Instance | BindingFlags.NonPublic);
                        if (fieldInfo == null) { continue; }

                        var cell = fieldInfo.GetValue(column);

                        // Only keys whose field value is null are removed. Other entries stay.
                        if (cell == null) { dictionary.Remove(column); }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Debug(ex.ToString());
                        Logger.Instance.Error(ex.Message);
                    }
                }
            }
        }

        private IDictionary GetDictionary()
        {
            try
            {
                FieldInfo fieldInfo = typeof(DataGrid).GetField(((global::System.String)(object)global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(87668)), BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo == null) return null;

                // The "as" cast turns a value of any other type into null, which is handled like a
                // missing field.
                var t = fieldInfo.GetValue(this) as IDictionary;

                if (t == null || t.Keys == null) { return null; }
                else { return t; }
            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex.ToString());
                Logger.Instance.Error(ex.Message);
            }

            // This is reached only after a caught exception.
            return null;
        }
    }
    #endregion
}
