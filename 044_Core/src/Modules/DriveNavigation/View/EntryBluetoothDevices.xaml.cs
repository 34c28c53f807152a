/*
 * Restricts a WPF text entry to digits for a device number. The constructor looks up a
 * localization provider among the control's resources and initializes it with the shared event
 * aggregator and this control. Handlers block non-digit keystrokes, empty the box when its text is
 * not all digits, empty it on focus and focus it when it becomes visible.
 */
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Core.Modules.DriveNavigation.View
{
    /// <summary>
    /// Interaction logic for EntryBluetoothDevices.xaml
    /// </summary>
    public partial class EntryBluetoothDevices : UserControl
    {
        private readonly ILocalizationProvider localizationProvider;

        /// <summary>
        /// The default constructor of EntryBluetoothDevices.
        /// </summary>
        public EntryBluetoothDevices()
        {
            InitializeComponent();

            localizationProvider = TryFindResource("dynamicResourcesDataSource") as ILocalizationProvider;

            this.localizationProvider.Initialize(FactoryInstanceContainer.EventAggregator, this);
        }

        private void EntryNumberDevice_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox)!.Text = string.Empty;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox? textBox = sender as TextBox;

            if (textBox != null)
            {
                // Text that is not all digits, such as "12a", is cleared whole rather than
                // trimmed.
                if (textBox.Text.Equals(string.Empty) || !ValidateTextIsNumber(textBox.Text))
                {
                    textBox.Text = string.Empty;
                }
            }
        }

        private bool ValidateTextIsNumber(string outputData)
        {
            // Both anchors require one or more digits with nothing else, so "" and "1 2" fail and
            // "007" passes.
            return new Regex("^[0-9]+?$").IsMatch(outputData);
        }

        private void EntryNumberDevice_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                (sender as TextBox)!.Focus();
            }
        }

        private void EntryNumberDevice_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking non-digit input as handled stops it before it reaches the text.
            e.Handled = ! ValidateTextIsNumber(e.Text);
        }
    }
}
