/*
 * Code-behind for ProductInfoTabPage, a BaseTabPage whose content is defined wholly in its markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.Views
{
    /// <summary>
    /// Interaction logic for ServiceReportHistoryView.xaml
    /// </summary>
    public partial class ProductInfoTabPage : BaseTabPage
    {
        public ProductInfoTabPage()
        {
            InitializeComponent();
        }
    }
}
