using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using DRAVEVIO.CommonUX.Controls.DataGrid;

namespace DRAVEVIO.CommonUX.Converters
{
  /// <summary>
  /// Value converter to determine sort indicator visibility according to sorting state of all the columns.
  /// </summary>
  /// <seealso cref="DataGridHeaderAlignmentConverter"/>
  public class DataGridHeaderSortIconVisibilityConverter : IMultiValueConverter
  {
    /// <summary>
    /// Converts a combination of column index, observable collection of <see cref="DataGridColumn"/>s, column's adapted header content alignment
    /// and column's intial sort direction to either <see cref="Visibility.Visible"/> or <see cref="Visibility.Collapsed"/>.
    /// </summary>
    /// <param name="values">
    /// Values on which to perform actual conversion. Ensure that values passed are in proper order and
    /// their count and type matches converter expect.
    /// Supported combinations of <c>[source values] -> [converter returns]</c> are:
    /// <list type="number">
    ///   <item>
    ///     <term><see cref="int"/> column index
    ///       <see cref="ObservableCollection{T}"/> of <see cref="DataGridColumn"/>
    ///       <see cref="DataGridColumnAlignment"/> adapted sort column header area alignment
    ///       <see cref="Nullable{T}"/> of <see cref="ListSortDirection"/> column's initial sort direction</term>
    ///     <description><c>Visibility.Visible</c> to show the sort indicator or <c>Visibility.Collapsed</c> to hide sort indicator.</description>
    ///   </item>
    /// </list>
    /// </param>
    /// <param name="targetType">
    /// Property value type expected from conversion. Currently ignored and <see cref="Visibility"/>
    /// enum value is being returned.
    /// </param>
    /// <param name="parameter">Additional parameter. Expects <see cref="DataGridColumnAlignment"/> of the sort indicator.</param>
    /// <param name="culture">Culture info.</param>
    /// <returns><see cref="Visibility"/> value.</returns>
    /// <exception cref="ArgumentOutOfRangeException">When <paramref name="values"/> has less than four input parameters.</exception>
    public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
    {
      // Fewer than four values throws, while every type mismatch below only collapses the
      // indicator.
      if (values.Length < 4)
      {
        throw new ArgumentOutOfRangeException();
      }

      // 1st value is used to bind visibility property and to trigger converter execution
      if (!(values[0] is int))
      {
        return Visibility.Collapsed;
      }
      
      // 2nd value is one of the values required for conversion
      if (!(values[1] is ObservableCollection<System.Windows.Controls.DataGridColumn>))
      {
        return Visibility.Collapsed;
      }

      // 3rd value is cell content alignment enum
      object columnAlignmentValue = values[2];
      if (!(columnAlignmentValue is DataGridColumnAlignment))
      {
        return Visibility.Collapsed;
      }

      var columnAlignment = (DataGridColumnAlignment)columnAlignmentValue;

      // Alignment enum passed via converter parameter
      if (!(parameter is DataGridColumnAlignment))
      {
        // The parameter names the side of the header that this indicator occupies; without it the
        // indicator stays collapsed.
        return Visibility.Collapsed;
      }

      var targetedAlignment = (DataGridColumnAlignment)parameter;

      // 4th value is column's initial sort direction
      var preSortingExists = values[3] is ListSortDirection;

      // values[3] is type-checked, so null or any other type reads as no initial sort. With no initial sort
      // direction, both indicators stay hidden.
      if (!preSortingExists)
      {
        return Visibility.Collapsed;
      }

      // The indicator appears on the side opposite the content: right-aligned content shows the
      // left indicator.
      if (columnAlignment == DataGridColumnAlignment.Right && targetedAlignment == DataGridColumnAlignment.Left)
      {
        return Visibility.Visible;
      }

      if (columnAlignment == DataGridColumnAlignment.Left && targetedAlignment == DataGridColumnAlignment.Right)
      {
        return Visibility.Visible;
      }

      // Centered content uses only the right indicator; for example, Center with parameter Left
      // collapses.
      if (columnAlignment == DataGridColumnAlignment.Center)
      {
        if (targetedAlignment == DataGridColumnAlignment.Right)
        {
          return Visibility.Visible;
        }
      }

      // Every other combination collapses, including an indicator on the same side as the content.
      return Visibility.Collapsed;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
