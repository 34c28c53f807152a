/*
 * Wraps a value with an original copy and a current copy so that a view can tell user edits from
 * saved state. SetCurrentValue changes the current value, Save makes it the new original, Reset
 * restores the original, and IsModified compares the two with the default equality comparer. Each
 * change raises PropertyChanged for the affected properties.
 */
using Core.Lib.ViewModel;
using System;
using System.Windows.Controls;

namespace EthernetScannerTool
{
    public class ChangeTracked<T> : BaseViewModel where T : IEquatable<T>
    {
        public delegate void CurrentValueChangeHandler(T t);

        private T currentValueDisplay;
        private T originalValue;
        private bool isValid = true;

        /// <summary>
        /// Raised by the CurrentValueDisplay setter with the new display value, which includes
        /// updates made by SetCurrentValue.
        /// </summary>
        public event CurrentValueChangeHandler CurrentValueChangeEvent;

        public ChangeTracked(T val)
        {
            // Both copies start equal, so a new tracker reports IsModified as false.
            OriginalValue = val;
            SetCurrentValue(val, val);
        }

        /// <summary>
        ///     Gets CurrentValue.
        /// </summary>
        public T CurrentValue { get; private set; }

        /// <summary>
        ///     Gets or sets CurrentValueDisplay.
        /// </summary>
        public T CurrentValueDisplay
        {
            get
            {
                return currentValueDisplay;
            }

            set
            {
                currentValueDisplay = value;
                CurrentValueChangeEvent?.Invoke(currentValueDisplay);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether IsModified.
        /// </summary>
        public bool IsModified => !System.Collections.Generic.EqualityComparer<T>.Default.Equals(OriginalValue, CurrentValue);

        /// <summary>
        ///     Gets or sets a value indicating whether IsValid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return isValid;
            }

            set
            {
                isValid = value;
                NotifyPropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        ///     Gets or sets OriginalValue.
        /// </summary>
        public T OriginalValue
        {
            get
            {
                return originalValue;
            }

            set
            {
                // A null original counts as different from anything, so the first assignment
                // always stores and notifies; an equal value is skipped.
                if (!(originalValue?.Equals(value) ?? false))
                {
                    originalValue = value;
                    NotifyPropertyChanged(nameof(OriginalValue));
                    NotifyPropertyChanged(nameof(IsModified));
                }
            }
        }

        /// <summary>
        ///     Gets TrimmedValue.
        /// </summary>
        public T TrimmedValue { get; private set; }

        /// <summary>
        /// Lets a tracker stand where T is expected, yielding its CurrentValue, or default(T) for a
        /// null tracker; string checks such as IsNullOrWhiteSpace on a tracker rely on this.
        /// </summary>
        public static implicit operator T(ChangeTracked<T> tracked)
        {
            return FromChangeTracked(tracked);
        }

        public void Reset()
        {
            SetCurrentValue(OriginalValue, OriginalValue);
        }

        public void Save()
        {
            OriginalValue = CurrentValue;
        }

        public void SetCurrentValue(T userValue, T trimmedValue)
        {
            // Skips when the new value equals the current one; a null current value never matches,
            // so setting null again still notifies.
            if (CurrentValue?.Equals(userValue) ?? false)
            {
                return;
            }

            CurrentValueDisplay = userValue;
            CurrentValue = userValue;
            // TrimmedValue is stored, but IsModified looks only at CurrentValue.
            TrimmedValue = trimmedValue;
            NotifyPropertyChanged(nameof(CurrentValue));
            NotifyPropertyChanged(nameof(CurrentValueDisplay));
            NotifyPropertyChanged(nameof(IsModified));
        }

        protected override void Dispose(bool disposing)
        {
        }

        private static T FromChangeTracked(ChangeTracked<T> tracked)
        {
            return tracked == null ? default(T) : tracked.CurrentValue;
        }
    }
}
