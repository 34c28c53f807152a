/*
 * Code-behind for a card view based on BaseCardView, whose constructor only loads its XAML-defined
 * content.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View
{
    public partial class ProfiSafeActivationCardView : BaseCardView
    {
        public ProfiSafeActivationCardView()
        {
            InitializeComponent();
        }
    }
}
