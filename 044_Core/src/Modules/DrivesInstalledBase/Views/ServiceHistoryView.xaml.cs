/*
 * Code-behind for ServiceHistoryTabPage, a BaseTabPage whose content is defined wholly in its
 * markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.Views
{
    /// <summary>
    /// Interaction logic for ServiceHistoryView.xaml
    /// </summary>
    public partial class ServiceHistoryTabPage : BaseTabPage
    {
        public ServiceHistoryTabPage()
        {
            InitializeComponent();
        }
    }
}
