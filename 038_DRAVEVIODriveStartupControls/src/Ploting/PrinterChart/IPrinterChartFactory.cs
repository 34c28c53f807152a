/*
 * Creates printer charts, then updates them to a given size or clears them.
 */
namespace DRAVEVIO.DriveStartup.Controls.Ploting.PrinterChart
{
    public interface IPrinterChartFactory
    {
        PrinterChart Create();
        void Update(PrinterChart chart, int width, int height, bool silent);
        void Clear(PrinterChart chart);
    }
}
