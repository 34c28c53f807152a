using System.Windows.Controls;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Interface;

namespace SafetySetting2.View
{
	public partial class SmsVersion1PlotControl : UserControl, ILocalizationProviderContainer
	{
		public SmsVersion1PlotControl()
		{
			// Called before InitializeComponent, so whatever it sets up is in place before the
			// XAML loads.
			XmlMerge();
			this.InitializeComponent();
		}

		/// <summary>
		/// Null when no "Localization" resource is found or it is not an ILocalizationProvider.
		/// </summary>
		// Puts a localization provider under the "Localization" key that Localization reads.
		private void XmlMerge() => Resources["Localization"] = new Core.Lib.Localization.LocalizationProvider();

		public ILocalizationProvider Localization =>
			this.TryFindResource("Localization") as ILocalizationProvider;

		public void InitializeLocalizationProvider(IEventAggregator eventAggregator)
		{
			_ = this.Localization;
			Localization?.Initialize(eventAggregator, this);
		}
	}
}
