/*
 * Shows one configuration parameter as a compact row with a name text, a value combo box and help
 * access. The constructor sets the given ConfigurationParameter as DataContext, binds the name
 * one-way through a shortening converter sized from the measured name width, and binds the value
 * two-way to Parameter.Value. Compact can later narrow the grid columns. On a combo box selection,
 * OnValueSelected maps the chosen name to its numeric value and raises the bubbling ValueSelected
 * event, while ShowHelp opens help for the page and parameter; both read their parameter back from
 * DataContext.
 */
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using DCS880_Assistant.Converters;
using DCS880_Assistant.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DCS880_Assistant.View.Components
{
   /// <summary>
   /// Übersichtskomponente für Kurzübersichtsanzeige von Parametern.
   /// </summary>
   public partial class ConfigurationParameterShort : UserControl
   {
      /// <summary>
      /// Page name passed to the help lookup together with the parameter key.
      /// </summary>
      private string mPageName;
      private static readonly GridLength FIXED_COLUMN_WIDTH = new GridLength(130);
      private static readonly GridLength FILL_COLUMN_WIDTH = new GridLength(50);
      /// <summary>
      /// Registered once per type with bubble routing, so handlers attached on ancestor elements
      /// receive ValueSelected from any row.
      /// </summary>
      private static readonly RoutedEvent ValueSelectedEvent = EventManager.RegisterRoutedEvent("ValueSelected", RoutingStrategy.Bubble,
                                                                  typeof(ListParameterValueSelectedEventHandler), typeof(ConfigurationParameterShort));

      /// <summary>
      /// Wert geändert Event.
      /// </summary>
      public event ListParameterValueSelectedEventHandler ValueSelected
      {
         [MethodImpl(MethodImplOptions.NoInlining)]
         add { AddHandler(ValueSelectedEvent, value); }
         [MethodImpl(MethodImplOptions.NoInlining)]
         remove { RemoveHandler(ValueSelectedEvent, value); }
      }

      /// <summary>
      /// Konstruktor für eine definierte Komponente.
      /// </summary>
      /// <param name="parameter">Wertparameter</param>
      /// <param name="page">Seite</param>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConfigurationParameterShort(ViewModel.ConfigurationParameter parameter, string page)
      {
         // Must come first, because NameTextBlock, ValueComboBox and Panel are created from the
         // markup and are null before this call.
         InitializeComponent();
         mPageName = page;
         // ShowHelp and OnValueSelected cast DataContext back to ViewModel.ConfigurationParameter, so it
         // must not be replaced with another type.
         DataContext = parameter;

         // A non-decimal type is only logged; the control is still built normally.
         if (parameter.Parameter.Type != DriveParameterType.Decimal)
         {
            Logger.Instance.Warn(string.Format("name: {0} type: {1}", parameter.Parameter.Name, parameter.Parameter.Type));
         }

         // The typeface is taken from NameTextBlock's own font settings, so the measured width
         // matches the rendered text.
         Typeface typeface = new Typeface(NameTextBlock.FontFamily, NameTextBlock.FontStyle, NameTextBlock.FontWeight, NameTextBlock.FontStretch);
         FormattedText formattedNameText = new FormattedText(parameter.Parameter.Name, CultureInfo.CurrentCulture,
         FlowDirection.LeftToRight, typeface, NameTextBlock.FontSize, Brushes.Black, ExtensionMethods.GetPixelsPerDip());

         // The converter receives 150 minus the pixel width of the plain name, e.g. a name
         // measuring 60 px gives 90.
         Binding nameBinding = new Binding("CombinedName")
         {
            Converter = new StringToThreeDotsNotationStringConverter(150 - formattedNameText.Width, typeface, NameTextBlock.FontSize),
            ConverterCulture = CultureInfo.CurrentCulture,
            Source = parameter.Parameter,
            Mode = BindingMode.OneWay
         };
         NameTextBlock.SetBinding(TextBlock.TextProperty, nameBinding);

         // The PropertyChanged trigger writes every edit or selection to Parameter.Value
         // immediately rather than on focus loss.
         Binding valueBinding = new Binding("Value")
         {
            Source = parameter.Parameter,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
         };
         // With arbitrary values allowed, the typed Text is bound so free input reaches Value;
         // otherwise SelectedValue is bound, limiting Value to the list entries.
         ValueComboBox.SetBinding(parameter.AllowArbitraryValues ?
                         System.Windows.Controls.ComboBox.TextProperty : System.Windows.Controls.Primitives.Selector.SelectedValueProperty, valueBinding);
      }

      /// <summary>
      /// Kompaktanzeige der Komponente - der Einheiten-Spalte wird ein Teil der Parameterwerte-Spalte zugewiesen.
      /// </summary>
      /// <param name="fillUnitColumn">Parameterwerte-Spalte über die Einheiten-Spalte ausdehnen</param>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Compact(bool fillUnitColumn)
      {
         // The indices assume the grid defines at least four columns; column 3 becomes 50 px and
         // column 1 becomes 130 px.
         Panel.ColumnDefinitions[3].Width = FILL_COLUMN_WIDTH;
         Panel.ColumnDefinitions[1].Width = FIXED_COLUMN_WIDTH;
         if (fillUnitColumn)
         {
            // Spanning two columns lets the combo box also cover the unit column to its right.
            ValueComboBox.SetValue(Grid.ColumnSpanProperty, 2);
         }
      }

      /// <summary>
      /// Hilfeinformationen für den ausgewählten Parameter anzeigen.
      /// </summary>
      /// <param name="sender">Sender des Ereignisses.</param>
      /// <param name="args">Weitere Ereignisinformationen.</param>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void ShowHelp(object sender, RoutedEventArgs args)
      {
         ParameterViewModel parameter = ((ViewModel.ConfigurationParameter)DataContext).Parameter;
         // For a numeric group the format pads it to at least two digits, so group 5 and index 12
         // give the key "05: 12".
         AssistantExtensions.ShowHelp(mPageName, string.Format("{0:#00}: {1}", parameter.Group, parameter.Index));
      }

      /// <summary>
      /// Für einen geänderten Wert das Event auslösen, wenn es sich um ein Kombinationsfeld handelt.
      /// </summary>
      /// <param name="c">Sender des Ereignisses</param>
      /// <param name="e">Ergänzende Informationen zur Auswahl</param>
      [MethodImpl(MethodImplOptions.NoInlining)]
      private void OnValueSelected(object c, SelectionChangedEventArgs e)
      {
         // An event that only removes a selection has no added items and raises nothing.
         if (c is ComboBox && e.AddedItems.Count > 0)
         {
            // The cast assumes the combo box items are the value names as strings.
            string selectedValueName = (string)e.AddedItems[0];
            try
            {
               ViewModel.ConfigurationParameter parameter = (ViewModel.ConfigurationParameter)DataContext;
               // First throws InvalidOperationException when no list entry has this name, which
               // the second catch handles.
               uint idx = parameter.Parameter.ValueList.First((x) => x.Name == selectedValueName).Value;
               ListParameterValueSelectedEventArgs args = new ListParameterValueSelectedEventArgs(ValueSelectedEvent,
                                       parameter.Parameter.Group, parameter.Parameter.Index, (int)idx);
               // The event carries group, index and the entry's value cast to int, and bubbles
               // from this control upward.
               RaiseEvent(args);
            }
            catch (NullReferenceException)
            {
               // Reached when the parameter data is not set up; the selection is only logged and
               // no event is raised.
               Logger.Instance.Warn(string.Format("{0} - nicht initialisiert!", ((ViewModel.ConfigurationParameter)DataContext).Parameter.Name));
            }
            catch (InvalidOperationException)
            {
               // Logs the parameter and the selected name that matched no list entry; no event is
               // raised.
               Logger.Instance.Warn(string.Format("idx: {0}, name: {1} changed - not allowed!",
                                      ((ViewModel.ConfigurationParameter)DataContext).Parameter.Name, selectedValueName));
            }
         }
      }
   }
}
