/*
 * Declares handling of WPF DataGrid editing. The LostFocus, LostKeyboardFocus and
 * PreparingCellForEdit handlers match the event signatures. CellEditEnding adds an optional
 * validationResult that defaults to true, so it is attached through a lambda rather than as a
 * method group.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Core.UserControls
{
    public interface IGridViewEditionHandler
    {
        bool IsInEditing { get; set; }

        void CancelEdit(DataGrid grid);
        void CommitOrCancelEdit(DataGrid grid);
        void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e, bool validationResult=true);
        void DataGrid_LostFocus(object sender, RoutedEventArgs e);
        void DataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e);
        void DataGrid_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e);
        bool IsGridInEditing(DataGrid grid);
    }
}
