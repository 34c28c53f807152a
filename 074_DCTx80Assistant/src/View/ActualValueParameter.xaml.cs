using DCTx80_Assistant.ViewModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;
using Core.Lib.Extensions;
using System.Windows.Data;
using DCTx80_Assistant.Converters;

namespace DCTx80_Assistant.View
{
	/// <summary>
	/// Interaction logic for ActualValueParameter.xaml
	/// </summary>
	public partial class ActualValueParameter : UserControl
	{
		public ActualValueParameter(ActualValueParameterViewModel viewModel)
		{
			InitializeComponent();

			DataContext = viewModel;

			// A null view model leaves the name unbound and the data context null, so the text
			// stays empty.
			if (viewModel == null)
				return;

			// The typeface comes from NameTextBlock so measuring matches how the name is rendered.
			Typeface typeface = new Typeface (NameTextBlock.FontFamily, NameTextBlock.FontStyle, NameTextBlock.FontWeight, NameTextBlock.FontStretch);

			// The name gets 150 units minus the measured width of the sample text "Tag", so a name
			// plus tag stays within that width; e.g. a 30-wide sample leaves 120 for the name.
			FormattedText formattedText = new FormattedText ("Tag", CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
												   typeface, NameTextBlock.FontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip ());

			Binding nameBinding = new Binding ("Name");

			//We want to get text trimmed to 150, minus the width of FormattedText that we set to tag so we are sure that
			//tag will be visible
			//IvalueConverters receive only binding as value, but nothing else, so here we get parameter values to create
			//a converter instance with it. That way, the converter will act like a function that
			//trims a text passed as value, but knows values of additional parameters.
			nameBinding.Converter = new StringToThreeDotsNotationStringConverter (150 - formattedText.Width, typeface, NameTextBlock.FontSize);
			nameBinding.ConverterCulture = CultureInfo.CurrentCulture;
			// Source is set explicitly, so the binding does not depend on DataContext staying the
			// same later.
			nameBinding.Source = viewModel;
			nameBinding.Mode = BindingMode.OneWay;

			NameTextBlock.SetBinding (TextBlock.TextProperty, nameBinding);
		}
	}
}
