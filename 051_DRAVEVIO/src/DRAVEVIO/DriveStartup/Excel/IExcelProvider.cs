/*
 * Opens a spreadsheet file by name and returns a workbook, which is disposable, so the caller
 * should dispose it.
 */
namespace DRAVEVIO.DriveStartup.Excel
{
    public interface IExcelProvider
    {
        IWorkbook ReadFile(string fileName);
    }
}
