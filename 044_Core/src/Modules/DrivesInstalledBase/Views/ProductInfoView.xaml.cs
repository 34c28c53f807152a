/*
 * Code-behind for RecommendedServicesTabPage, a BaseTabPage whose content comes entirely from its
 * markup.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.Views
{
    /// <summary>
    /// Interaction logic for ProductInfoView.xaml
    /// </summary>
    public partial class RecommendedServicesTabPage : BaseTabPage
    {
        public RecommendedServicesTabPage()
        {
            InitializeComponent();
        }
    }
}
