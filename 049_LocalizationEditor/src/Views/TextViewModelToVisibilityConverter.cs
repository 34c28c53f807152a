/*
 * Binding converter that shows an element only when the first selected item is a TextViewModel
 * whose IsEnabled has a value, true or false; otherwise the element is collapsed.
 */
namespace LocalizationEditor.Views
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Data;
    using System.Linq;
    using LocalizationEditor.ViewModels;
    using System.Globalization;

    public class TextViewModelToVisibilityConverter : IValueConverter
    {
       public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ReadOnlyObservableCollection<object> selectedItems = value as ReadOnlyObservableCollection<object>;
            // Only the first selected item is checked; an empty collection or a value of another
            // type gives null here, which leads to Collapsed.
            TextViewModel textViewModel = selectedItems?.FirstOrDefault() as TextViewModel;
            if (selectedItems != null && textViewModel != null && textViewModel.IsEnabled.HasValue)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
