/*
 * Holds a name and a value of any type as dependency properties, so both can take part in data
 * binding with change notification.
 */
using System.Windows;

namespace Dravevio.GraphHost.Controls
{
  /// <summary>
  /// Name/value pair that extends DependencyObject so it can be bound to instead of a system.collection's keyvaluepair
  /// </summary>
  public class NameValuePair : DependencyObject
  {
    /// <summary>
    /// Defaults to a bracketed placeholder text, so an unnamed pair still shows something when
    /// displayed.
    /// </summary>
    public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name",
                                                                                           typeof (string),
                                                                                           typeof (NameValuePair),
                                                                                           new UIPropertyMetadata("[undefined name]"));

    /// <summary>
    /// Typed as object; until a value is assigned it holds a placeholder string instead of null.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
                                                                                          typeof (object),
                                                                                          typeof (NameValuePair),
                                                                                          new UIPropertyMetadata("[undefined value]"));

    public string Name
    {
      get
      {
        return (string) GetValue(NameProperty);
      }
      set
      {
        SetValue(NameProperty, value);
      }
    }

    public object Value
    {
      get
      {
        return GetValue(ValueProperty);
      }
      set
      {
        SetValue(ValueProperty, value);
      }
    }
  }
}
