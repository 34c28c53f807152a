/*
 * Builds one parameter row. The constructor loads the XAML and makes the view model the data
 * context. It then binds ValueTextBox two-way to the parameter's NewValue, with validation.
 * Finally it binds NameTextBlock to the parameter view model through a converter that shortens the
 * name to fit a width. That width is derived from the rendered size of one "A" in the name block's
 * own font.
 */
#pragma warning disable CA1416 // Validate platform compatibility

namespace DCTx80_Assistant.View
{
    using Converters;
    using Core.Lib.Extensions;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using ViewModel;
    using ValidationRule = ViewModel.NumericValueValidationRule;

    /// <summary>
    /// Interaction logic for GeneralParameter.xaml
    /// </summary>
    public partial class GeneralParameter : UserControl
    {
        #region CTOR
        public GeneralParameter(DCTx80_ParameterViewModel viewModel)
        {
            // Must run first, because ValueTextBox and NameTextBlock are only created here, and
            // the later steps read them.
            this.InitializeComponent();

            this.DataContext = viewModel;

            var binding =
                new Binding("NewValue")
                {
                    Source = viewModel.Parameter,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                };

            // The rule is given the whole view model. Because the trigger is PropertyChanged, it
            // checks every keystroke before NewValue is written.
            binding.ValidationRules.Add(new ValidationRule(viewModel));
            _ = this.ValueTextBox.SetBinding(TextBox.TextProperty, binding);

            var typeface =
                new Typeface(
                    this.NameTextBlock.FontFamily,
                    this.NameTextBlock.FontStyle,
                    this.NameTextBlock.FontWeight,
                    this.NameTextBlock.FontStretch);

            // Measures a single "A" in the name block's font at the current DPI, so the width
            // matches what is actually drawn.
            var formattedText =
                new FormattedText(
                    "A",
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    this.NameTextBlock.FontSize,
                    Brushes.Black,
                    ExtensionMethods.GetPixelsPerDip());

            // The converter gets 150 minus the width of that one "A", along with the same typeface
            // and size. For example, an "A" 8 units wide leaves 142 units for the name.
            Binding nameBinging =
                new Binding("ParameterViewModel")
                {
                    Source = viewModel.ParameterViewModel,
                    Mode = BindingMode.OneWay,
                    Converter =
                        new StringToThreeDotsNotationStringConverter(
                            150.0 - formattedText.Width,
                            typeface,
                          this.NameTextBlock.FontSize),
                ConverterCulture = CultureInfo.CurrentCulture,
                };

            // The binding is one-way, so the name is only ever displayed here, never written back.
            NameTextBlock.SetBinding(TextBlock.TextProperty, nameBinging);
        }
        #endregion CTOR
    }
}
