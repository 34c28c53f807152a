namespace Core.Modules.DriveControlPanel.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for DriveControlPanelView.xaml
    /// </summary>
    public partial class DriveControlPanelView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveControlPanelView"/> class.
        /// </summary>
        public DriveControlPanelView()
        {
            // Loads the XAML; named elements such as ToolbarRegion are null until this runs.
            this.InitializeComponent();
        }
    }
}
