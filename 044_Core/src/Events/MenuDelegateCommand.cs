/*
 * Prism delegate command taking an object parameter, extended with a checked state whose setter
 * notifies listeners.
 */
using Microsoft.Practices.Prism.Commands;
using System;

namespace Core.Events
{
    public class MenuDelegateCommand:DelegateCommand<Object>
    {
        private bool _isChecked;

        public MenuDelegateCommand(Action<object> action)
            : base(action)
        { 
           
        }

        public event EventHandler<CheckedEventArgs> IsCheckedChanged;

        public bool IsChecked
        {
            get { return _isChecked; }
            // Fires on every assignment, even an unchanged value; handlers reading IsChecked
            // already see the new value.
            set
            {
                _isChecked = value;

                if (IsCheckedChanged != null)
                    IsCheckedChanged(this, new CheckedEventArgs { IsChecked = value });
            }
        }
    }
}
