/*
 * Code-behind for a card view deriving from BaseCardView; its constructor only loads the
 * associated XAML markup.
 */
using SafetySetting2.View.Controls;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for PousCardView.xaml
    /// </summary>
    public partial class PousCardView: BaseCardView
    {
        public PousCardView()
        {
            InitializeComponent();
        }
    }
}
