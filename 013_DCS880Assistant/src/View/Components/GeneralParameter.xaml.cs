/*
 * Shows one parameter from a ParameterViewModel as a WPF control with its name, an editable value,
 * min and max limits and a help button. The constructor sets the view model as data context. It
 * binds the name through a truncating converter and binds the value two-way with a numeric
 * validation rule. ShowHelpButton and ShowLimits can only hide their elements: they remove them
 * from the Panel grid and reshape its columns, and asking to show them again only logs an error.
 * On load the name's style is chosen by whether its text fits column 1, and the help button opens
 * help for the stored page using the group and index.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using DCS880_Assistant.Converters;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    ///     Interaction logic for GeneralParameter.xaml
    /// </summary>
    public partial class GeneralParameter : UserControl
    {
        /// <summary>
        /// Width given to column 1 once the limits are removed.
        /// </summary>
        private static readonly GridLength defaultColumnSize = new GridLength(130);

        /// <summary>
        /// Page passed to AssistantExtensions.ShowHelp along with the group.index string.
        /// </summary>
        private string _page;

        private bool _showHelpButton = true;

        private bool _showLimits = true;

        public GeneralParameter(ParameterViewModel viewModel, string page)
        {
            _page = page;
            InitializeComponent();
            DataContext = viewModel;

            var nameTypeface = new Typeface(NameTextBlock.FontFamily, NameTextBlock.FontStyle, NameTextBlock.FontWeight,
                NameTextBlock.FontStretch);

            // Measures one "0" in the name font; 150 minus this width is the converter's budget,
            // so a 7 px glyph leaves 143 px.
            var nametxt = new FormattedText("0", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, nameTypeface,
                NameTextBlock.FontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());

            var nameTextBind = new Binding(nameof(ParameterViewModel.Name))
            {
                Source = viewModel,
                Mode = BindingMode.OneWay,
                Converter = new StringToThreeDotsNotationStringConverter(150 - nametxt.Width, nameTypeface,
                    NameTextBlock.FontSize),
                ConverterCulture = CultureInfo.CurrentCulture
            };

            // The binding is built in code because its converter needs the measured width and
            // typeface.
            NameTextBlock.SetBinding(TextBlock.TextProperty, nameTextBind);


            // With LostFocus, the value reaches the view model only when the box loses focus, and
            // only if NumericValueValidationRule accepts it.
            var valueTextBind = new Binding(nameof(ParameterViewModel.Value))
            {
                Source = viewModel,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
            };
            valueTextBind.ValidationRules.Add(new NumericValueValidationRule(viewModel));

            ValueTextBox.SetBinding(TextBox.TextProperty, valueTextBind);
        }

        public bool ShowHelpButton {
            get
            {
                return _showHelpButton;
            }
            set
            {
                switch (value)
                {
                    case true:
                        // Setting true while shown does nothing; after hiding it only logs,
                        // because the button has already been removed from Panel and is not
                        // re-added.
                        if (_showHelpButton) return;
                        Logger.Instance.Error("The help button cannot be shown again once it has been hidden.");
                        break;
                    case false:
                        if (!_showHelpButton) return;
                        // The flag changes before the removal, so a repeated false returns early
                        // instead of removing again.
                        _showHelpButton = false;
                        Panel.Children.Remove(HelpButton);
                        break;

                }
            }
        }
        public bool ShowLimits
        {
            get
            {
                return _showLimits;
            }
            set
            {
                switch (value)
                {
                    case true:
                        if (_showLimits) return;
                        Logger.Instance.Error("The limits cannot be shown again once they have been hidden.");
                        break;
                    case false:
                        if (!_showLimits) return;
                        _showLimits = false;
                        Panel.Children.Remove(MinTextBlock);
                        Panel.Children.Remove(MaxTextBlock);

                        if (_showHelpButton)
                        {
                            // Of the eight columns, 5 and 6 go and the button moves to 4, taking
                            // column 6's width; 7 shifts down to 5, leaving six columns.
                            Grid.SetColumn(HelpButton, 4);
                            Panel.ColumnDefinitions[4].Width = Panel.ColumnDefinitions[6].Width;
                            Panel.ColumnDefinitions.RemoveRange(5, 2);
                        }
                        else
                        {
                            // Without the button, columns 4 and 5 are dropped and no element
                            // moves.
                            Panel.ColumnDefinitions.RemoveRange(4, 2);
                        }

                        // Column 1 is the one Nametxt_OnLoaded measures for the name, so resetting
                        // it changes the fit test.
                        Panel.ColumnDefinitions[1].Width = defaultColumnSize;
                        break;
                }
            }

        }
        private void Nametxt_OnLoaded(object sender, EventArgs e)
        {
            // ActualWidth is only known after layout, which is why this runs from Loaded; a 5 px
            // margin is kept, and text that does not fit gets the scrolled style.
            if (!AssistantExtensions.TextFits(NameTextBlock.Text,
                Panel.ColumnDefinitions[1].ActualWidth - 5, NameTextBlock, 12))
                NameTextBlock.Style = (Style)FindResource("ScrolledParameterTextBlock");
            else
                NameTextBlock.Style = (Style)FindResource("ParameterTextBlock");
        }

        private void ShowHelp(object sender, RoutedEventArgs args)
        {
            // The cast relies on DataContext still being the view model set in the constructor.
            var viewModel = (ParameterViewModel)DataContext;

            // A group of 20 and an index of 5 give "20.5".
            var helpString = string.Format(@"{0}.{1}",
                viewModel.Group,
                viewModel.Index);
            AssistantExtensions.ShowHelp(_page, helpString);
        }
    }
}
