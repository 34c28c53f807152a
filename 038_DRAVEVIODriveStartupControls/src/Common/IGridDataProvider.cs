/*
 * Two interfaces let grid rows supply cell values and accept edits per column.
 */
namespace DRAVEVIO.DriveStartup.Controls.Common
{
    public interface IGridDataProvider
    {
        object GetValue(int column);
    }

    public interface IGridDataUpdater
    {
        bool AllowEdit(int column);
        void SetValue(object value, int column);
    }
}
