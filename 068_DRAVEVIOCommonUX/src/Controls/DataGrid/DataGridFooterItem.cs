/*
 * Footer cell items that raise PropertyChanged when their value changes. A text item and a content
 * item each skip the event when the new value equals the old one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;


namespace DRAVEVIO.CommonUX.Controls.DataGrid
{
    public class DataGridFooterItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass nothing.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class DataGridFooterItemText : DataGridFooterItem
    {
        private string _value = "";

        public string Value
        {
            get => _value;
            set
            {
                // String == compares by value, so setting the same text raises no event.
                if (value == _value)
                    return;
                
                _value = value;
                OnPropertyChanged();
            }
        }
    }

    public class DataGridFooterItemContent : DataGridFooterItem
    {
        private FrameworkElement _value;

        public FrameworkElement Value
        {
            get => _value;
            set
            {
                // FrameworkElement has no == overload, so this is reference equality: only the
                // same instance is skipped.
                if (value == _value)
                    return;

                _value = value;
                OnPropertyChanged();
            }
        }
    }
}
