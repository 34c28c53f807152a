/*
 * Row-item contracts for a selection flag and a nullable status class.
 */
namespace DRAVEVIO.CommonUX.Controls.DataGrid
{
    public interface IDataGridRowItemSelectable
    {
        bool IsSelected { get; set; }
    }

    public interface IDataGridRowItemStatus
    {
        DataGridStatusIndicatorClass? Status { get; set; }
    }
}
