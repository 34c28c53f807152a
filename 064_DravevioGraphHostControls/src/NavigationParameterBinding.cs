/*
 * Names a parameter by group and index as dependency properties, so a navigation target can be set
 * in XAML or supplied through bindings. No change callbacks are registered, so readers must fetch
 * the values or bind to them.
 */
using System.ComponentModel;
using System.Windows;

namespace Dravevio.GraphHost.Controls
{
  /// <summary>
  /// Bindable reference to a parameter by group and index (extends DependencyObject so its properties can be bound)
  /// </summary>
  public class NavigationParameterBinding : DependencyObject
  {
    [Category("GraphHost")]
    public int ParameterGroup
    {
      get
      {
        return (int) GetValue(ParameterGroupProperty);
      }
      set
      {
        SetValue(ParameterGroupProperty, value);
      }
    }
    /// <summary>
    /// The group defaults to 0 when unset.
    /// </summary>
    public static readonly DependencyProperty ParameterGroupProperty = DependencyProperty.Register("ParameterGroup",
                                                                                                    typeof (int),
                                                                                                    typeof (NavigationParameterBinding),
                                                                                                    new UIPropertyMetadata(0));

    [Category("GraphHost")]
    public int ParameterIndex
    {
      get
      {
        return (int) GetValue(ParameterIndexProperty);
      }
      set
      {
        SetValue(ParameterIndexProperty, value);
      }
    }
    /// <summary>
    /// The index within the group also defaults to 0; neither value is range-checked here.
    /// </summary>
    public static readonly DependencyProperty ParameterIndexProperty = DependencyProperty.Register("ParameterIndex",
                                                                                                   typeof (int),
                                                                                                   typeof (NavigationParameterBinding),
                                                                                                   new UIPropertyMetadata(0));
  }
}
