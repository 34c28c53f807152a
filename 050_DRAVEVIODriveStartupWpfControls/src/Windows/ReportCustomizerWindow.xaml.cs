/*
 * Code-behind for a WPF window whose constructor does nothing beyond loading the layout defined in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.WpfControls.Windows
{
    /// <summary>
    /// Interaction logic for ReportCustomizerWindow.xaml
    /// </summary>
    public partial class ReportCustomizerWindow : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportCustomizerWindow()
        {
            InitializeComponent();
        }
    }
}
