/*
 * Shows one configuration parameter: the constructor binds the name text block to the parameter's
 * value through a width-limited converter. Combo box selection changes go back to the assistant
 * view model as a supply or load configuration update, chosen by the type passed to the
 * constructor.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Core.Lib.Extensions;
using DCTx80_Assistant.Converters;
using DCTx80_Assistant.ViewModel;

namespace DCTx80_Assistant.View;

public partial class ConfigurationParameter : UserControl
{
	/// <summary>
	/// Set once in the constructor. It decides which assistant update method a selection change is
	/// routed to.
	/// </summary>
	private DCTx80_AssistantViewModel.ConfigurationType _configurationType;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ConfigurationParameter(FilteredParameterViewModel viewModel, DCTx80_AssistantViewModel.ConfigurationType type)
	{
		InitializeComponent();
		base.DataContext = viewModel;
		_configurationType = type;
		// The typeface is built from NameTextBlock's own font settings, so the measurement below
		// matches how the text is actually rendered.
		Typeface typeface = new Typeface(NameTextBlock.FontFamily, NameTextBlock.FontStyle, NameTextBlock.FontWeight, NameTextBlock.FontStretch);
		// Measures the pixel width of a fixed reference string at the block's font size and DPI
		// scale.
		FormattedText formattedText = new FormattedText("1234567890>>>>>>>>>", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, NameTextBlock.FontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());
		// The converter gets 150 minus the measured width as its space budget. For example, if the
		// reference string measures 100 px, the converter gets 50.
		Binding binding = new Binding("Value")
		{
			Converter = new StringToThreeDotsNotationStringConverter(150.0 - formattedText.Width, typeface, NameTextBlock.FontSize),
			ConverterCulture = CultureInfo.CurrentCulture,
			Source = viewModel.ParameterViewModel,
			Mode = BindingMode.OneWay
		};
		NameTextBlock.SetBinding(TextBlock.TextProperty, binding);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ValueCompoBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// The handler does nothing unless the DataContext is a FilteredParameterViewModel with
		// both AssistantViewModel and Parameter set.
		FilteredParameterViewModel filteredParameterViewModel = base.DataContext as FilteredParameterViewModel;
		if (filteredParameterViewModel == null || filteredParameterViewModel.AssistantViewModel == null || filteredParameterViewModel.Parameter == null)
		{
			return;
		}
		if (!(sender is ComboBox))
		{
			return;
		}
		DCTx80_AssistantViewModel assistantViewModel = filteredParameterViewModel.AssistantViewModel;
		// Group, index and the new value are forwarded only for Supply or Load. Any other
		// configuration type ignores the selection.
		if (_configurationType == DCTx80_AssistantViewModel.ConfigurationType.Supply)
		{
			assistantViewModel.UpdateSelectedSupplyConfiguration(filteredParameterViewModel.ParameterViewModel.Group, filteredParameterViewModel.ParameterViewModel.Index, filteredParameterViewModel.Parameter.NewValueAsObject);
		}
		else if (_configurationType == DCTx80_AssistantViewModel.ConfigurationType.Load)
		{
			assistantViewModel.UpdateSelectedLoadConfiguration(filteredParameterViewModel.ParameterViewModel.Group, filteredParameterViewModel.ParameterViewModel.Index, filteredParameterViewModel.Parameter.NewValueAsObject);
		}
	}
}
