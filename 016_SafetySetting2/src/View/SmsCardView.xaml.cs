/*
 * Card view that hands its selection-change events to its SmsCardViewModel data context.
 */
using System.Windows;
using System.Windows.Controls;
using SafetySetting2.ViewModel;

namespace SafetySetting2.View
{
	public partial class SmsCardView : BaseCardView
	{
		public SmsCardView()
		{
			InitializeComponent();
		}

		public void SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var data = this.DataContext as SmsCardViewModel;
			// Skipped when DataContext is unset or another type, because the cast then yields
			// null.
			data?.OnMonithoringMethodSelectionChanged(sender, e);
		}
	}
}
