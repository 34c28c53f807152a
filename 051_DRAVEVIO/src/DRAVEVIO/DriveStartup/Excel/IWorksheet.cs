/*
 * A read-only worksheet view with a name and row and column counts, whose cells are read by row
 * and column as untyped objects.
 */
namespace DRAVEVIO.DriveStartup.Excel
{
    public interface IWorksheet
    {
        string Name { get; }

        object this[int row, int column] { get; }

        int RowsCount { get; }

        int ColumnsCount { get; }
    }
}
