using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace LocalizationEditor.Views
{
  /// <summary>
  /// Inverse of the standard converter: true collapses the element, false shows it.
  /// </summary>
  public class InvertBooleanToVisibilityConverter : IValueConverter
  {
    #region Methods

    #region Public methods

    /// <summary>
    /// Converts <see cref="System.Boolean"/> into <see cref="System.Windows.Visibility"/> enum.
    /// true into <see cref="System.Windows.Visibility.Collapsed"/>, false into <see cref="System.Windows.Visibility.Visible"/>.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">Type of the target.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns>Visibility enum value.</returns>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The cast requires a bool; a null or non-bool value throws instead of returning a
      // Visibility, so bind only bool sources here.
      return (bool)value ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>
    /// Not used.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">Type of the target.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns></returns>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Returns the Visibility unchanged rather than a bool, so this converter is only suited to
      // one-way bindings.
      return value;
    }

    #endregion
    #endregion
  }
}
