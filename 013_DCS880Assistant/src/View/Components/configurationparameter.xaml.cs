/*
 * A WPF user control shows one drive parameter as a name, a value combo box and a help action. The
 * constructor sets the view model as DataContext. It binds the name through a converter sized from
 * the measured text width, and binds the combo box two-way to the model's Parameter property. When
 * a list item is picked, the code looks up that entry's numeric value and raises a bubbling
 * ValueSelected event with the group, index and value. Compact is optional and narrows the value
 * and unit columns.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using DCS880_Assistant.Converters;

namespace DCS880_Assistant.View.Components
{
public partial class ConfigurationParameter : UserControl
{
  private static readonly GridLength ParameterValueColumGridLength = new( 130.0 );
  private static readonly GridLength ParameterUnitColumGridLength = new( 50.0 );

  /// <summary>
  /// The event bubbles, so any ancestor element can handle selections without holding a reference
  /// to this control.
  /// </summary>
  public static readonly RoutedEvent ValueSelectedEvent = EventManager.RegisterRoutedEvent( "ValueSelected",
                                                                                            RoutingStrategy.Bubble,
                                                                                            typeof( ListParameterValueSelectedEventHandler ),
                                                                                            typeof( ConfigurationParameter ) );

  public event ListParameterValueSelectedEventHandler ValueSelected
  {
    add => AddHandler( ValueSelectedEvent, value );
    remove => RemoveHandler( ValueSelectedEvent, value );
  }

  /// <summary>
  /// Kept only so ShowHelp can pass it along with the parameter key.
  /// </summary>
  private readonly string page;

  public ConfigurationParameter( ViewModel.ConfigurationParameter parameter, string page )
  {
    this.page = page;
    InitializeComponent();
    DataContext = parameter;

    // Other types still get a control, but a warning is logged.
    if( parameter.Parameter.Type != DriveParameterType.TextList )
    {
      Logger.Instance.Warn( string.Format( "Parameter {0} has unexpected type {1}.", parameter.Parameter.Name, parameter.Parameter.Type ) );
    }
    
    Binding binding = new("Name");
    
    // This measures the text the block holds before the binding is applied.
    var typeFace = new Typeface( NameTextBlock.FontFamily, NameTextBlock.FontStyle, NameTextBlock.FontWeight, NameTextBlock.FontStretch );
    var formattedText = new FormattedText( NameTextBlock.Text,
                                           CultureInfo.CurrentCulture,
                                           FlowDirection.LeftToRight,
                                           typeFace,
                                           NameTextBlock.FontSize,
                                           Brushes.Black,
                                           ExtensionMethods.GetPixelsPerDip() );
    
    // The converter receives 150 minus that width; for example, text measuring 40 px leaves 110.
    binding.Converter = new StringToThreeDotsNotationStringConverter( (150.0 - formattedText.Width),
                                                                      typeFace,
                                                                      NameTextBlock.FontSize);
    binding.ConverterCulture = CultureInfo.CurrentCulture;
    
    binding.Source = parameter.Parameter;
    binding.Mode = BindingMode.OneWay;
    
    NameTextBlock.SetBinding( TextBlock.TextProperty, binding );
    
    // PropertyChanged pushes each edit to the source at once, not on focus loss.
    binding = new( "Parameter" ) { Source = parameter.Parameter, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

    // Binding Text lets typed values outside the list reach the source, while SelectedValue
    // restricts it to list entries.
    if( parameter.AllowArbitraryValues )
    {
      ValueComboBox.SetBinding( ComboBox.TextProperty, binding );
    }
    else
    { 
      ValueComboBox.SetBinding( Selector.SelectedValueProperty, binding );
    }
  }

  public void Compact( bool fillUnitColumn )
  {
    // Columns 1 and 3 must exist in the XAML grid.
    Panel.ColumnDefinitions[1].Width = ParameterValueColumGridLength;
    Panel.ColumnDefinitions[3].Width = ParameterUnitColumGridLength;

    if( fillUnitColumn )
    {
      // With a span of 2, the combo box also covers the unit column.
      Grid.SetColumnSpan( ValueComboBox, 2 );
    }
  }

  private void ShowHelp( object sender, RoutedEventArgs args )
  {
    ParameterViewModel parameter     = ((ViewModel.ConfigurationParameter) DataContext).Parameter;
    // The help key joins group and index with an underscore, so group 20 and index 3 give "20_3".
    var                parameterName = $"{parameter.Group}_{parameter.Index}";

    AssistantExtensions.ShowHelp( page, parameterName );
  }

  private void ValueComboBox_OnSelectionChanged( object sender, SelectionChangedEventArgs e )
  {
    if( sender is not ComboBox )
    {
      return;
    }

    var value = "";

    var parameter = (ViewModel.ConfigurationParameter) DataContext;

    try
    {
      // Only the first newly added item is used; a cast or index failure falls to the last catch.
      value = (string) e.AddedItems[0];

      // First throws InvalidOperationException when no list entry has this name, which the second
      // catch handles.
      var val = (int) parameter.Parameter.ValueList.First( x => x.Name == value ).Value;
      var e2  = new ListParameterValueSelectedEventArgs( ValueSelectedEvent, parameter.Parameter.Group, parameter.Parameter.Index, val );

      RaiseEvent( e2 );
    }
    catch( NullReferenceException )
    {
      Logger.Instance.Warn( "Group_" + parameter.Parameter.Name + "has no value list." );
    }
    catch( InvalidOperationException )
    {
      Logger.Instance.Warn( "Group_" + parameter.Parameter.Name + "has no selected value. name=" + value + "." );
    }
    catch( Exception ex )
    {
      Logger.Instance.Warn( ex.Message );
    }
  }
}
}
