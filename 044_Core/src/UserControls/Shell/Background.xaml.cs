/*
 * Code-behind for a WPF user control: the constructor only loads the control's XAML-defined
 * content through InitializeComponent.
 */
namespace Core.UserControls.Shell
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for Background.xaml
    /// </summary>
    public partial class Background : UserControl
    {
        #region Constructors and Deconstructors

        public Background()
        {
            InitializeComponent();
        }
        #endregion
	}
}
