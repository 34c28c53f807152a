/*
 * Shows one parameter as a compact row bound to a ParameterViewModel. The name is bound one-way
 * through a converter that is given a width, and the value is edited two-way with a numeric
 * validation rule. The help handler opens help for the supplied page at a step built from the
 * parameter's group and index. The bindings are created in code because the converter needs the
 * rendered font of NameTextBlock.
 */
namespace DCS880_Assistant.View.Components
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    using Core.Lib.Extensions;

    using BaseClass = Core.Lib.BaseClass;

    /// <summary>
    /// Interaction logic for GeneralParameterShort.xaml
    /// </summary>
    public partial class GeneralParameterShort
    {
        /// <summary>
        /// Page passed to the help call, kept only for ShowHelp.
        /// </summary>
        private readonly string page;

        public GeneralParameterShort(BaseClass.ParameterViewModel viewModel, string page)
        {
            this.InitializeComponent();

            this.DataContext = viewModel;
            this.page = page;

            // Built from NameTextBlock's own font so measurements match what is drawn, which is
            // why this must come after InitializeComponent.
            Typeface typeface = new Typeface(
                this.NameTextBlock.FontFamily,
                this.NameTextBlock.FontStyle,
                this.NameTextBlock.FontWeight,
                this.NameTextBlock.FontStretch);
            // Measures the ellipsis glyph in that font, so that 90 minus its width is the room
            // left for the name text.
            FormattedText formattedText = new FormattedText(
              "⋯",
              System.Globalization.CultureInfo.CurrentCulture,
              FlowDirection.LeftToRight,
              typeface,
              this.NameTextBlock.FontSize,
              Brushes.Black,
              ExtensionMethods.GetPixelsPerDip());

            Binding nameBinding = new Binding("Name")
                                      {
                                          Converter = new Converters.StringToThreeDotsNotationStringConverter(
                                              90 - formattedText.Width,
                                              typeface,
                                              this.NameTextBlock.FontSize),
                                          ConverterCulture = System.Globalization.CultureInfo.CurrentCulture,
                                          Source = viewModel,
                                          Mode = BindingMode.OneWay
                                      };
            this.NameTextBlock.SetBinding(TextBlock.TextProperty, nameBinding);

            // With LostFocus, the source is written and validated once when the box loses focus,
            // not on every keystroke.
            Binding valueBinding = new Binding("Value")
                                       {
                                           Source = viewModel,
                                           Mode = BindingMode.TwoWay,
                                           UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
                                       };
            // If this rule fails, WPF keeps the typed text from being written to the view model's
            // Value.
            valueBinding.ValidationRules.Add(new NumericValueValidationRule(viewModel));
            this.ValueTextBox.SetBinding(TextBox.TextProperty, valueBinding);
        }

        private void ShowHelp(object sender, System.Windows.RoutedEventArgs args)
        {
            var parameter = (BaseClass.ParameterViewModel)this.DataContext;

            // For Group 20 and Index 7 this gives "20p7".
            var step = string.Format("{0}p{1}", parameter.Group, parameter.Index);
            AssistantExtensions.ShowHelp(this.page, step);
        }
    }
}
