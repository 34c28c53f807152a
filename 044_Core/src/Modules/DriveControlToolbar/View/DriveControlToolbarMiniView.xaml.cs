namespace Core.Modules.DriveControlToolbar.View {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    
    /// <summary>
    /// Interaction logic for DriveControlToolbarMiniView.xaml
    /// </summary>
    public partial class DriveControlToolbarMiniView : UserControl {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveControlToolbarMiniView"/> class.
        /// </summary>
        public DriveControlToolbarMiniView() {
            // Builds the toggle button declared in the XAML; the view model supplies its commands
            // and state.
            InitializeComponent();
        }
    }
}
