using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Interface;

namespace SafetySetting2.View
{
    /// <summary>
    /// Ss1CardView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Ss1CardView : BaseCardView
    {
        /// <summary>
        /// Only builds the XAML content; the event aggregator is handed to BaseCardView unchanged
        /// (the view model reaches the view as its DataContext).
        /// </summary>
        public Ss1CardView(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            InitializeComponent();
        }
    }
}
