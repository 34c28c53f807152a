namespace EthernetScannerTool
{
    using System.Windows;

    public partial class App : Application
    {
    }
}
