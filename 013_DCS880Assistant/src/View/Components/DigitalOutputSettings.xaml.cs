/*
 * Builds one row of an output-settings list for a single IOParameter, which serves as the row's
 * data context. The constructor fills a combo box with the source parameter's value list plus an
 * extra top entry. It also binds a status text to the parameter through a converter chosen by the
 * parameter's kind. When the drop-down closes on that top entry, a pointer editor opens on a copy
 * of the source parameter and its result is written back.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser.ViewModel;
using DCS880_Assistant.Converters;
using DCS880_Assistant.Model;
using DCS880_Assistant.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// Interaction logic for DigitalOutputSettings.xaml
    /// </summary>
    public partial class DigitalOutputSettings : UserControl
    {
        /// <summary>
        /// listIndex is only passed on to choose the row background.
        /// </summary>
        public DigitalOutputSettings(IOParameter parameter, int listIndex)
        {
            InitializeComponent();

            this.DataContext = parameter;
            AssistantExtensions.SetRowBackground(this, listIndex);

            IOParameterType InterfaceType = parameter.Kind;

            List<ValueListItem> valueList;
            // Ends one above the largest value in the list, whatever the item order. For values 0,
            // 1 and 5 it becomes 6, and for an empty list it stays 0.
            uint maxValue = 0;

            IValueConverter statusConverter;
            // The value list is read from a clone of the source parameter rather than from the
            // parameter itself.
            valueList = SubdialogViewModel.Clone(parameter.SourceParameter).ValueList;

            // find the value above the highest value in current bit value list
            foreach (ValueListItem item in valueList)
                if (item.Value >= maxValue)
                    maxValue = item.Value + 1;

            // add the "not energized" item at the top of the value list
            valueList.Insert(0, new ValueListItem() { Name = Properties.Resources.VALUE_NOT_ENERGIZED, Value = maxValue });

            // fill combo box with all available Bit sources.
            Binding comboSource = new Binding()
            {
                Converter = new ValueListToStringListConverter(),
                ConverterCulture = CultureInfo.CurrentCulture,
                ConverterParameter = ValueListToStringListConverter.ValueSubstitutionMode.NotEnergizedToDash,
                Source = valueList,
                Mode = BindingMode.OneWay
            };

            // The inserted entry sits at index 0 of this list, which is the index the drop-down
            // handler checks for.
            this.SourceParameter.SetBinding(ComboBox.ItemsSourceProperty, comboSource);

            // Prepare control bindings of the indicator
            if (InterfaceType == IOParameterType.Digital)
                statusConverter = new BooleanToBinaryDigitConverter();

            else if (InterfaceType == IOParameterType.Relay)
                statusConverter = new BooleanToUnaryRelayStatusConverter();

            else
            {
                statusConverter = null; // analog output connection; don't need to display status info.

                // Analog outputs pass through without a converter and without a warning; any other
                // kind is logged with its first connector pin.
                if (InterfaceType != IOParameterType.Analog)
                    Logger.Instance.Warn("Unsupported output type at connector pin " + parameter.ConnectorPins[0] + ".");
            }

            // The path names the parameter's SourceParameter property. With a null converter,
            // WPF's default conversion produces the text.
            var binding = new Binding("SourceParameter")
            {
                Converter = statusConverter,
                ConverterCulture = CultureInfo.CurrentCulture,
                Source = parameter,
                Mode = BindingMode.OneWay
            };

            this.Status.SetBinding(TextBlock.TextProperty, binding);

            // Shows the source parameter's current value in the combo box once its items are
            // bound.
            this.SourceParameter.Text = ((IOParameter)this.DataContext).SourceParameter.Value;
        }

        private void ShowHelp(object sender, System.Windows.RoutedEventArgs args)
        {
            AssistantExtensions.ShowHelp(Properties.Resources.DIGITAL_IO_HELP_TEXT, ((IOParameter)this.DataContext).Id);
        }

        /// <summary>
        /// Does nothing unless the first entry, the inserted extra item, is selected.
        /// </summary>
        private void SourceParameter_DropDownClosed(object c, EventArgs e)
        {
            // check if 'not energized' was selected
            if (SourceParameter.SelectedIndex != 0)
                return;

            ParameterViewModel originalParameter = ((IOParameter)this.DataContext).SourceParameter;
            // The editor works on a clone, so the original changes only through the write-back
            // below.
            ParameterViewModel selectedPointer = SubdialogViewModel.Clone(originalParameter);

            PointerEditorViewModel dialog = new PointerEditorViewModel(selectedPointer);
            // The clone's value is read as soon as this call returns.
            dialog.ShowBitPointerEditorDialog(Helpers.MainWindow);

            object ptr = selectedPointer.ValueAsObject;
            // The editor's result is written back from the clone to the original parameter.
            originalParameter.ValueAsObject = ptr;
            ((ComboBox)c).Text = originalParameter.Value;
        }
    }
}
