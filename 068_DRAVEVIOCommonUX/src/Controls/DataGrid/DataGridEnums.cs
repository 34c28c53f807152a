/*
 * Options for column alignment, row border, row size and row status class.
 */
namespace DRAVEVIO.CommonUX.Controls.DataGrid
{
    public enum DataGridColumnAlignment { Left, Center, Right }

    public enum DataGridRowBorder { Normal, Discreet, None }

    public enum DataGridRowSize { Small, Medium, Large, Custom }

    /// <summary>
    /// Used as the nullable Status on IDataGridRowItemStatus rows.
    /// </summary>
    public enum DataGridStatusIndicatorClass { Status1, Status2, Status3, Status4, Status5, Status6 }
}
