using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Core.Lib.Wpf;

/// <summary>
/// <see cref="DataGrid"/> の拡張機能クラス。
/// </summary>
public static class DataGridExtensions
{
	/// <summary>
	/// 指定した行と列に位置する <see cref="DataGridCell"/> オブジェクトを取得します。
	/// </summary>
	/// <param name="grid">取得する元となる <see cref="DataGrid"/> オブジェクト。</param>
	/// <param name="row">取得する行の番号。</param>
	/// <param name="column">取得する列の番号。</param>
	/// <returns>
	/// 指定した行と列に位置する <see cref="DataGridCell"/> オブジェクト。
	/// </returns>
	public static DataGridCell GetCell(this DataGrid grid, int row, int column)
	{
		// Null here means the row could not be realized even after scrolling, or the grid or index
		// was invalid.
		var rowContainer = (DataGridRow)grid.GetRow(row);
		if (rowContainer == null)
		{
			return null;
		}

		return (DataGridCell)grid.GetCell(rowContainer, column);
	}

	/// <summary>
	/// 指定した行と列に位置する <see cref="DataGridCell"/> オブジェクトを取得します。
	/// </summary>
	/// <param name="grid">取得する元となる <see cref="DataGrid"/> オブジェクト。</param>
	/// <param name="row">取得する行 <see cref="DataGridRow"/>。</param>
	/// <param name="column">取得する列の番号。</param>
	/// <returns>
	/// 指定した行と列に位置する <see cref="DataGridCell"/> オブジェクト。
	/// </returns>
	public static DataGridCell GetCell(this DataGrid grid, DataGridRow row, int column)
	{
		if (column < 0)
		{
			return null;
		}

		if (grid == null)
		{
			return null;
		}

		if (row == null)
		{
			return null;
		}

		// The presenter lookup needs the row's template to be applied; an unloaded row gives
		// a null presenter until it is.
		var presenter = WpfTreeStructureExplorer.GetVisualChild<DataGridCellsPresenter>(row);
		if (presenter == null)
		{
			row.ApplyTemplate();
			presenter = WpfTreeStructureExplorer.GetVisualChild<DataGridCellsPresenter>(row);
			if (presenter == null)
			{
				return null;
			}
		}
		var cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
		if (cell == null)
		{
			// セルが見つからない場合は、列をスクロールして表示させてから再取得する。
			grid.ScrollIntoView(row, grid.Columns[column]);
			// Scrolling may not generate the container at once when layout is pending, so this can
			// still return null.
			return presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
		}

		return cell;
	}

	/// <summary>
	/// 指定した番号に位置する <see cref="DataGridRow"/> オブジェクトを取得します。
	/// </summary>
	/// <param name="grid">取得する元となる <see cref="DataGrid"/> オブジェクト。</param>
	/// <param name="index">取得する行番号。</param>
	/// <returns>指定した番号に位置した <see cref="DataGridRow"/> オブジェクト。</returns>
	public static DataGridRow GetRow(this DataGrid grid, int index)
	{
		if (grid == null)
		{
			return null;
		}

		if (index < 0)
		{
			return null;
		}

		var row = grid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
		if (row == null)
		{
			// バーチャル化された非表示行は ItemContainerGenerator の範囲外となるため null となる。
			// その場合は、DataGrid.ScrollIntoView メソッドで行をスクロールし、
			// 強制的にバーチャル化を解除する。
			grid.ScrollIntoView(grid.Items[index]);
			// The retry can still be null if layout has not run after scrolling.
			return grid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
		}

		return row;
	}
}
