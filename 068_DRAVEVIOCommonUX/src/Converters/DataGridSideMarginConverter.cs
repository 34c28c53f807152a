/*
 * Sets a cell's horizontal margin from its display index, normally 16 on both sides. The first
 * visible column drops its left margin when none of the four indicator flags in values 2–5 is set.
 * The last visible column drops its right margin when the feedback flag is false. All four flags
 * are unboxed directly as bool.
 */
using DRAVEVIO.CommonUX.Controls.DataGrid;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DRAVEVIO.CommonUX.Converters
{
    public class DataGridSideMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var currentIndex = (int)values[0];
            var dataGrid = (DRAVEVIO.CommonUX.Controls.DataGrid.DataGrid)values[1];
            var hasRowFeedbackIndicator = (bool)values[2];
            var hasFmMechanismIndicator = (bool)values[3];
            var hasRowWarningIndicator = (bool)values[4];
            var hasRowReadOnlyIndicator = (bool)values[5];

            //Gets the first visible column
            System.Windows.Controls.DataGridColumn firstDisplayIndexDataGridColumn = dataGrid.Columns.Where(c => c.Visibility == Visibility.Visible).FirstOrDefault();

            //Gets the last visible column
            System.Windows.Controls.DataGridColumn lastDisplayIndexDataGridColumn = dataGrid.Columns.Reverse().Where(c => c.Visibility == Visibility.Visible).FirstOrDefault();

            // With no visible column, every cell gets 16 on both sides. The last column comes from
            // the same visible set, so it is non-null whenever the first is.
            if (firstDisplayIndexDataGridColumn != null)
            {
                //First cell && no left indicator
                //Right margin is 16
                if(currentIndex == firstDisplayIndexDataGridColumn.DisplayIndex && !hasRowFeedbackIndicator && !hasFmMechanismIndicator && !hasRowWarningIndicator && !hasRowReadOnlyIndicator)
                {
                    // Example: with visible columns at display indexes 0, 1 and 2 and no flags,
                    // index 0 gets left 0 and right 16, index 2 gets left 16 and right 0, and
                    // index 1 keeps 16 on both sides. With a single visible column, this first
                    // branch wins.
                    return new Thickness(0, 0, 16, 0);
                }
                //Last cell, no right indicator
                else if(currentIndex == lastDisplayIndexDataGridColumn.DisplayIndex && !hasRowFeedbackIndicator)
                {
                    return new Thickness(16, 0, 0, 0);
                }
            }

            return new Thickness(16, 0, 16, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
