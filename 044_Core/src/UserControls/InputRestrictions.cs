/*
 * Holds an input type plus minimum and maximum input lengths, and raises PropertyChanged only when
 * one of them actually changes, so bound listeners can react. Each setter compares the new value
 * with the stored one before assigning, then notifies through NotifyPropertyChanged. Dispose
 * detaches all subscribers and can be called more than once.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Core.UserControls
{
    public class InputRestrictions : IInputRestrictions
    {
        private bool disposedValue;

        /// <summary>
        /// Values are assigned through the property setters, but no handler can be attached yet, so
        /// construction raises no events. The defaults accept any input type and lengths from 0 up
        /// to int.MaxValue.
        /// </summary>
        public InputRestrictions(InputType inputType = InputType.Anything, int maxInputLength = int.MaxValue, int minInputLength = 0)
        {
            InputType = inputType;
            MaxInputLength = maxInputLength;
            MinInputLength = minInputLength;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private InputType _inputType;
        public InputType InputType
        {
            get => _inputType; set
            {
                // Assigning the current value returns early, so bindings get no redundant
                // notification.
                if (value == _inputType)
                {
                    return;
                }
                _inputType = value;
                NotifyPropertyChanged();
            }
        }
        private int _maxInputLength;
        public int MaxInputLength {
            get => _maxInputLength; set
            {
                if (value == _maxInputLength)
                {
                    return;
                }
                _maxInputLength = value;
                NotifyPropertyChanged();
            }
        }

        private int _minInputLength;
        public int MinInputLength
        {
            get => _minInputLength; set
            {
                if (value == _minInputLength)
                {
                    return;
                }
                _minInputLength = value;
                NotifyPropertyChanged();
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    PropertyChanged = null;
                }
                disposedValue = true;
            }
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation. CallerMemberName fills in the calling
            // property's name, such as MinInputLength.
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
