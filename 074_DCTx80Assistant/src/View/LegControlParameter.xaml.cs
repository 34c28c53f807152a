/*
 * Shows two parameter names and an editable cycle-time value for one view model. The constructor
 * sets that view model as DataContext and adds bindings in code to its mode and cycle-time
 * parameter objects. Each name converter gets 150 minus the measured width of "..." in that text
 * block's font. The combo box handler reads the view model back from DataContext and has the
 * assistant view model update cycle-time disabling.
 */
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using DCTx80_Assistant.Converters;
using DCTx80_Assistant.ViewModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DCTx80_Assistant.View
{

    public partial class LegControlParameter : UserControl
    {
        public LegControlParameter(LegControlParameterViewModel viewModel)
        {
            InitializeComponent();

            this.DataContext = viewModel;

            // The typeface comes from Name1TextBlock's own font settings, so the "..." measurement
            // matches how that block renders text.
            Typeface typeface = new Typeface(Name1TextBlock.FontFamily, Name1TextBlock.FontStyle, Name1TextBlock.FontWeight, Name1TextBlock.FontStretch);
            // If "..." measures 12 pixels, the converter below receives 150 - 12 = 138 as its
            // width.
            FormattedText ft = new FormattedText("...", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, Name1TextBlock.FontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());

            // Without a mode parameter no binding is set, and Name1TextBlock keeps whatever text
            // its markup gives it.
            if (viewModel?.ParameterViewModelLegControlMode != null)
            {
                Binding binding = new Binding("ActualWidth")
                {
                    Converter = new StringToThreeDotsNotationStringConverter(150 - ft.Width, typeface, Name1TextBlock.FontSize),
                    ConverterCulture = CultureInfo.CurrentCulture,
                    Source = viewModel.ParameterViewModelLegControlMode.ParameterViewModel,
                    Mode = BindingMode.OneWay,
                };
                Name1TextBlock.SetBinding(TextBlock.TextProperty, binding);
            }

            if (viewModel?.ParameterViewModelLegCycleTime != null)
            {
                // The measurement is redone with Name2TextBlock's font, because its font may
                // differ from Name1TextBlock's.
                typeface = new Typeface(Name2TextBlock.FontFamily, Name2TextBlock.FontStyle, Name2TextBlock.FontWeight, Name2TextBlock.FontStretch);
                ft = new FormattedText("...", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, Name2TextBlock.FontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());

                {
                    Binding binding = new Binding("ActualWidth")
                    {
                        Converter = new StringToThreeDotsNotationStringConverter(150 - ft.Width, typeface, Name2TextBlock.FontSize),
                        ConverterCulture = CultureInfo.CurrentCulture,
                        Source = viewModel.ParameterViewModelLegCycleTime.ParameterViewModel,
                        Mode = BindingMode.OneWay,
                    };
                    Name2TextBlock.SetBinding(TextBlock.TextProperty, binding);
                }

                // Value2TextBox
                {
                    // The TwoWay binding with the PropertyChanged trigger writes NewValue on every
                    // keystroke, not only when focus leaves the box.
                    Binding binding = new Binding("NewValue")
                    {
                        Source = viewModel.ParameterViewModelLegCycleTime.Parameter,
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    };
                    binding.ValidationRules.Add(new NumericValueValidationRule(viewModel.ParameterViewModelLegCycleTime));

                    Value2TextBox.SetBinding(TextBox.TextProperty, binding);
                }
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            LegControlParameterViewModel viewModel = this.DataContext as LegControlParameterViewModel;

            // An error is logged if the view model, its mode parameter or that parameter's
            // assistant view model is missing.
            if (viewModel?.ParameterViewModelLegControlMode?.AssistantViewModel != null)
            {
                // The update runs only when a ComboBox raised the event, but the method returns
                // here either way.
                if (sender is ComboBox)
                {
                    viewModel.ParameterViewModelLegControlMode.AssistantViewModel
                                .UpdateCycleTimeDisabling(viewModel);
                }
                return;
            }

            Logger.Instance.Error("viewModel is null.");
        }
    
    }
}
