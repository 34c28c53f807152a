/*
 * Tracks whether a DataGrid cell edit is under way, using one IsInEditing flag shared by the event
 * handlers. PreparingCellForEdit sets the flag and a validated CellEditEnding clears it. When a
 * TextBox loses focus, the focus-loss handlers commit or cancel the pending edit. CancelEdit and
 * CommitOrCancelEdit do nothing unless the flag is set, and they log grid exceptions as warnings
 * instead of letting them propagate. IsGridInEditing does not use the flag; it reads the grid's
 * non-public EditingItem property by reflection.
 */
namespace Core.UserControls
{
    using System;

    #region Packages

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Core.Lib.Interface;
    using System.Reflection;

    #endregion

    /// <summary>
    /// GridView Edition Event Handler
    /// </summary>
    public class GridViewEditionHandler : IGridViewEditionHandler {
        #region Fields

        private readonly ICustomLogger _logger;
        /// <summary>
        /// There is one flag per handler instance, not per grid. It is cleared only by a
        /// DataGrid_CellEditEnding call with a passing validation result, or by setting IsInEditing
        /// directly.
        /// </summary>
        private bool _isInEditing;

        #endregion

        #region PublicMethods

        public GridViewEditionHandler(ICustomLogger logger) {
            _logger = logger;
        }
        #endregion
        #region IGridViewEditionHandler Implementation

        public bool IsInEditing
        {
            get => _isInEditing;

            set
            {
                if (_isInEditing == value)
                {
                    return;
                }

                _isInEditing = value;
            }
        }

        public void CancelEdit(DataGrid grid)
        {
            if (grid == null)
            {
                return;
            }

            if (!IsInEditing)
            {
                return;
            }

            try
            {
                grid.CancelEdit();
            }
            catch (Exception ex)
            {
                _logger.Warn($"{Constants.ErrorOccured}: {ex}");
            }
        }

        public void CommitOrCancelEdit(DataGrid grid)
        {
            if (grid == null)
            {
                return;
            }

            if (!IsInEditing)
            {
                return;
            }

            try {
                // If CommitEdit returns false, the edit is cancelled so the grid is not left
                // mid-edit. If it throws, the exception is logged and the edit is also cancelled.
                if (!grid.CommitEdit()) {
                    grid.CancelEdit();
                }
            } catch (Exception ex) {
                _logger.Warn($"{Constants.ErrorOccured}: {ex}");
                grid.CancelEdit();
            }
        }

        public void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e, bool validationResult = true)
        {
            if (!IsInEditing)
            {
                return;
            }

            // A failed validation cancels only a commit action, which keeps the cell in edit mode.
            // A cancel action passes through, and the flag stays set in both cases.
            if (!validationResult)
            {
                if (e != null && e.EditAction == DataGridEditAction.Commit)
                {
                    e.Cancel = true;
                }

                return;
            }

            IsInEditing = false;
        }

        public void DataGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid == null)
            {
                return;
            }

            if (!IsInEditing)
            {
                return;
            }

            // Only focus leaving a TextBox, such as a cell's editing box, triggers the commit;
            // other focus sources are ignored.
            if (e?.OriginalSource is TextBox)
            {
                CommitOrCancelEdit(grid);
            }
        }

        public void DataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid == null)
            {
                return;
            }

            if (!IsInEditing)
            {
                return;
            }

            if (e?.OriginalSource is TextBox)
            {
                CommitOrCancelEdit(grid);
            }
        }

        public void DataGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
        {
            IsInEditing = true;
        }

        public bool IsGridInEditing(DataGrid grid)
        {
            try
            {
                var propertyInfo = grid?.GetType().GetProperty(@"EditingItem", BindingFlags.Instance | BindingFlags.NonPublic);
                object value = propertyInfo != null ? propertyInfo.GetValue(grid, null) : null;
                // Any non-bool value reads as not editing, including the null that comes from a
                // missing property or a null grid.
                if (value is bool b)
                {
                    return b;
                }

                return false;
            }
            catch
            {
                _logger?.Warn("Could not reflect DataGrid_EditingItem");
                return false;
            }
        }
        #endregion
    }
}
