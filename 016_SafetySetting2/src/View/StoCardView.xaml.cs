using SafetySetting2.View.Controls;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    /// <summary>
    /// Interaction logic for StoCardView.xaml
    /// </summary>
    public partial class StoCardView: BaseCardView
    {
        /// <summary>
        /// Same shape as PousCardView: the markup only hosts a CardViewControl, and behaviour lives
        /// in BaseCardView.
        /// </summary>
        public StoCardView()
        {
            InitializeComponent();
        }
    }
}
