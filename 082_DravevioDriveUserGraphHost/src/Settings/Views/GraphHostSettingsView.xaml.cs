using System.Windows.Controls;

namespace Dravevio.DriveUser.GraphHost.Settings.Views
{
    /// <summary>
    /// The diagram host settings: the path highlight colour and the window cache time of
    /// <see cref="ViewModels.GraphHostSettingsViewModel" />, its data context.
    /// </summary>
    public partial class GraphHostSettingsView : UserControl
    {
        public GraphHostSettingsView()
        {
            InitializeComponent();
        }
    }
}
