using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using DRAVEVIO.CommonUX.Controls.DataGrid;

namespace DRAVEVIO.CommonUX.Converters
{
  /// <summary>
  /// Value converter to translate combination of <see cref="DataGridColumn"/> and <see cref="DataGridColumn.Alignment"/> to
  /// <see cref="TextAlignment"/> value to correctly align a <see cref="DataGrid"/> cell text alignment.
  /// </summary>
  public class DataGridCellAlignmentConverter : IMultiValueConverter
  {
    /// <summary>
    /// Converts a combination of <see cref="int"/> column index and observable collection of
    /// <see cref="DataGridColumn"/>s to a <see cref="TextAlignment"/> value.
    /// </summary>
    /// <param name="values">
    /// Values on which to perform actual conversion. Ensure that values passed are in proper order and
    /// their count and type matches converter expect.
    /// Supported combinations of <c>[source values] -> [converter returns]</c> are:
    /// <list type="number">
    ///   <item>
    ///     <term><see cref="int"/> column index -> <see cref="ObservableCollection{T}"/> of <see cref="DataGridColumn"/></term>
    ///     <description><see cref="DataGridColumn.Alignment"/> of <see cref="DataGridColumn"/> at the specified index</description>
    ///   </item>
    ///   <item>
    ///     <term><see cref="ObservableCollection{T}"/> with a single column</term>
    ///     <description>
    ///       <see cref="TextAlignment.Center"/> - Center whole content if there is only one <see cref="DataGridColumn"/>
    ///       and total count of values is bigger than 3 -> binding is being created with additional values that
    ///       are being ignored.
    ///     </description>
    ///   </item>
    /// </list>
    /// </param>
    /// <param name="targetType">
    /// Property value type expected from conversion. Currently ignored and <see cref="TextAlignment"/>
    /// enum value is being returned.
    /// </param>
    /// <param name="parameter">Additional parameter. Currently not used.</param>
    /// <param name="culture">Culture info.</param>
    /// <returns><see cref="TextAlignment"/> value, or <see cref="DependencyProperty.UnsetValue"/> when values don't match.</returns>
    /// <exception cref="ArgumentOutOfRangeException">When <paramref name="values"/> has less then two input parameters.</exception>
    public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
    {
      // Fewer than two values throws, while a wrong type or an out-of-range index only returns
      // UnsetValue.
      if (values.Length < 2)
      {
        throw new ArgumentOutOfRangeException();
      }

      int columnIndex;

      var columnIndexValue = values[0];
      if (columnIndexValue is int)
      {
        columnIndex = (int)columnIndexValue;
      }

      else
      {
        // UnsetValue makes the binding use its fallback or default value.
        return System.Windows.DependencyProperty.UnsetValue;
      }

      // The index must lie in [0, Count); for example, index 2 with two columns returns
      // UnsetValue.
      if (!(values[1] is ObservableCollection<System.Windows.Controls.DataGridColumn> columns) || columnIndex < 0 || columnIndex >= columns.Count)
      {
        return System.Windows.DependencyProperty.UnsetValue;
      }
      
      // A plain WPF column has no Alignment, so it returns UnsetValue.
      if (!(columns[columnIndex] is DRAVEVIO.CommonUX.Controls.DataGrid.DataGridColumn adaptedColumn))
      {
        return System.Windows.DependencyProperty.UnsetValue;
      }

      // This is checked after the type checks. For example, one adapted column with four bound
      // values returns Center whatever its Alignment is.
      if (columns.Count == 1 && values.Length > 3)
      {
        return TextAlignment.Center;
      }
      
      // Any alignment other than Left or Right maps to Center.
      return adaptedColumn.Alignment switch
      {
        DataGridColumnAlignment.Left => TextAlignment.Left,
        DataGridColumnAlignment.Right => TextAlignment.Right,
        _ => TextAlignment.Center,
      };
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
