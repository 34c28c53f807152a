/*
 * Backs a small XAML-defined icon control; its constructor only builds the content declared in the
 * markup.
 */
using System.Windows.Controls;

namespace SafetySetting2.Icons
{
    /// <summary>
    /// Interaction logic for InformationCircleSmallIcon.xaml
    /// </summary>
    public partial class InformationCircleSmallIcon : UserControl
    {
        public InformationCircleSmallIcon()
        {
            InitializeComponent();
        }
    }
}
