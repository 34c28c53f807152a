/*
 * Maps a bound collection to a scroll bar setting: Auto when the collection holds items, Disabled
 * otherwise.
 */
namespace Core.CustomWizard.Views.Converters
{
  using System;
  using System.Collections;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;

  /// <summary>
  /// Converter class that returns <see cref="ScrollBarVisibility"/> given <see cref="ICollection"/> instance.
  /// </summary>
  public class CollectionToScrollbarVisibility : IValueConverter
  {
    /// <see cref="IValueConverter.Convert(object, Type, object, CultureInfo)"/>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A null value, or one that is not an ICollection, becomes null and falls to Disabled.
      var collection = value as ICollection;

      if (collection != null && collection.Count > 0)
      {
        return ScrollBarVisibility.Auto;
      }
      else
      {
        return ScrollBarVisibility.Disabled;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // No mapping back to a collection is done; the value is returned as given.
      return value;
    }
  }
}
