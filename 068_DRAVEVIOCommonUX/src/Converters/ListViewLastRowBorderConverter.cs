using DRAVEVIO.CommonUX.Controls.DataGrid;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace DRAVEVIO.CommonUX.Converters
{
    public class ListViewLastRowBorderConverter : IMultiValueConverter
    {
        public string BasicRow { get; set; }

        public string LastRow { get; set; }

        public string DiscreetRow { get; set; }

        public string NoneRow { get; set; }

        /// <summary>
        /// Same rules as the DataGrid border converter without footer handling; values[6] must be a
        /// Visibility.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var listViewItem = values[0] as ListViewItem;
            var listView = values[1] as ListView;
            var headerVisibility = (Visibility)values[6];

            // Matches by DataContext; a repeated item resolves to its first index.
            bool isLastRow = listView.Items.IndexOf(listViewItem.DataContext) == listView.Items.Count - 1;

            var mainWindow = System.Windows.Application.Current.MainWindow;

            // If the displayed row is the last and header is hidden, no row border should appear
            if (isLastRow && headerVisibility == Visibility.Collapsed)
            {
                return new SolidColorBrush(Colors.Transparent);
            }
			// If the last row has a footer or it is not the last row regular border applies. If the last row does not have a footer discreet border applies
			else if ((!isLastRow || (isLastRow && headerVisibility == Visibility.Visible)) && values[5] is DataGridRowBorder borderMode)
			{
				if (borderMode == DataGridRowBorder.Normal)
				{
					return mainWindow?.TryFindResource(BasicRow);
				}
				else if (borderMode == DataGridRowBorder.Discreet)
				{
					return mainWindow?.TryFindResource(DiscreetRow);
				}
				else
				{
					return mainWindow?.TryFindResource(NoneRow);
				}
			}

			return new SolidColorBrush(Colors.Transparent);
		}

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
