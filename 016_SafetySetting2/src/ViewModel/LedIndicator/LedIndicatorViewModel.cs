/*
 * View model for one LED indicator that is identified by a line name and a position. It reports
 * changes through INotifyPropertyChanged. A setter that changes a value also raises notifications
 * for the computed properties built from it, so bound views refresh Identifier and AutomationId.
 * Setting a property to its current value raises nothing. Dispose drops every subscriber.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace SafetySetting2.ViewModel.LedIndicator;

internal class LedIndicatorViewModel : INotifyPropertyChanged, IDisposable {
    private PropertyChangedEventHandler propertyChanged;
    private string description;
    private bool isInUse;
    private bool isOn;
    private string line;
    private int position;
    private string title;
    public LedIndicatorViewModel(string line, int position) {
        Line = line;
        Position = position;
    }
    /// <summary>
    /// Subscribing and unsubscribing use a compare-and-swap loop instead of a lock: the combined
    /// delegate is stored only if the field still holds the snapshot read earlier, and the loop
    /// retries otherwise, so concurrent subscribers do not overwrite each other.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
        add {
            var comparand = propertyChanged;
            PropertyChangedEventHandler comparand2;
            do {
                comparand2 = comparand;
                var value2 = (PropertyChangedEventHandler)Delegate.Combine(comparand2, value);
                comparand = Interlocked.CompareExchange(ref propertyChanged, value2, comparand2);
            } while (comparand != comparand2);
        }
        remove {
            var comparand = propertyChanged;
            PropertyChangedEventHandler comparand2;
            do {
                comparand2 = comparand;
                var value2 = (PropertyChangedEventHandler)Delegate.Remove(comparand2, value);
                comparand = Interlocked.CompareExchange(ref propertyChanged, value2, comparand2);
            } while (comparand != comparand2);
        }
    }
    /// <summary>
    /// Built from Identifier, IsOn and IsInUse, so it changes whenever any of them changes.
    /// </summary>
    public string AutomationId => string.Format($$"""{{btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36798)}}""", Identifier, IsOn, IsInUse);
    public string Description {
        get => description;
        set {
            // Ordinal comparison is case-sensitive, so a change in case alone still counts as a
            // change and raises a notification.
            if (string.Equals(description, value, StringComparison.Ordinal))
	            return;
            description = value;
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9896));
        }
    }
    public string Identifier => string.Format($$"""{{btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36842)}}""", Line, Position);
    /// <summary>
    /// Raises two notifications, one for a computed property that depends on this flag and one for
    /// the flag itself.
    /// </summary>
    public bool IsInUse {
        get => isInUse;
        set {
            if (isInUse == value)
	            return;
            isInUse = value;
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36860));
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11242));
        }
    }
    public bool IsOn {
        get => isOn;
        set {
            if (isOn == value)
	            return;
            isOn = value;
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36860));
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11260));
        }
    }
    public string Line {
        get => line;
        // Private, so the value is set only by the constructor. Setting it raises notifications
        // for the property and for the computed Identifier and AutomationId values.
        private set {
            if (string.Equals(line, value, StringComparison.Ordinal))
	            return;
            line = value;
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36888));
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36860));
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36912));
        }
    }
    public int Position {
        get => position;
        private set {
            if (position == value)
	            return;
            position = value;
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36888));
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36860));
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(36924));
        }
    }
    public string Title {
        get => title;
        set {
            if (string.Equals(title, value, StringComparison.Ordinal))
	            return;
            title = value;
            OnPropertyChanged(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(9990));
        }
    }
    /// <summary>
    /// Clearing the backing delegate stops all further notifications. Subscribers that are added
    /// later are still accepted and will be notified.
    /// </summary>
    public void Dispose() {
        propertyChanged = null;
    }
    private void OnPropertyChanged(string propertyName) {
        // Copying the field to a local first means a concurrent unsubscribe cannot set it to null
        // between the null check and the call.
        var handler = propertyChanged;
        handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
