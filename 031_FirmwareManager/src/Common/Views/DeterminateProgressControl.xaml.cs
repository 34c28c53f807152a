using System.Windows.Controls;



namespace FirmwareManager.Common.Views

{

    /// <summary>

    /// Interaction logic for DeterminateProgressControl.xaml

    /// </summary>

    public partial class DeterminateProgressControl : UserControl

    {

        /// <summary>

        /// Initializes a new instance of the <see cref="DeterminateProgressControl"/> class.

        /// </summary>

        public DeterminateProgressControl()

        {

            // Only loads the XAML; this control has no localization hookup, unlike the notes
            // controls.
            this.InitializeComponent();

        }

    }

}
