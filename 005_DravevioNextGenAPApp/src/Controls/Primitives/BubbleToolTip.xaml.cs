/*
 * Code-behind for a content control whose look is defined in its XAML; the constructor only loads
 * that markup, and the Grid's Loaded handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Dravevio.NextGenAP.App.Controls.Primitives
{
    /// <summary>
    /// Interaction logic for BubbleToolTip.xaml
    /// </summary>
    public partial class BubbleToolTip : ContentControl
    {
        public BubbleToolTip()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
