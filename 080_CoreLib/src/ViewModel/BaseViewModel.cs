/*
 * Base for view models that raise property change notifications. The event accessors update a
 * private handler chain without locks, using a compare-and-swap loop. NotifyPropertyChanged raises
 * the event from a snapshot of that chain. Dispose drops all subscribers.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Core.Lib.ViewModel;

public abstract class BaseViewModel : INotifyPropertyChanged, IDisposable
{
    private  PropertyChangedEventHandler? propertyChanged;

    public event PropertyChangedEventHandler? PropertyChanged
    {
        add
        {
            PropertyChangedEventHandler? original;
            PropertyChangedEventHandler? current = propertyChanged;
            PropertyChangedEventHandler? combined;
            do
            {
                original = current;
                combined = (PropertyChangedEventHandler)Delegate.Combine(original, value);
                // The combined chain is stored only if the field still holds original. Otherwise
                // the newer chain is returned and the loop combines again, so a handler added at
                // the same moment on another thread is kept.
                current = Interlocked.CompareExchange(ref propertyChanged, combined, original);
            } while (original != current);
        }

        remove
        {
            PropertyChangedEventHandler? original;
            PropertyChangedEventHandler? current = propertyChanged;
            PropertyChangedEventHandler? removed;
            do
            {
                original = current;
                // Removing a handler that is not subscribed leaves the chain unchanged, and
                // removing the last one yields null.
                removed = (PropertyChangedEventHandler?)Delegate.Remove(original, value);
                current = Interlocked.CompareExchange(ref propertyChanged, removed, original);
            } while (original != current);
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Releases every subscriber reference; later notifications do nothing unless handlers
            // subscribe again.
            propertyChanged = null;
        }
    }

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
    {
        // The local copy keeps the null check and the call on the same chain even if another
        // thread unsubscribes in between.
        var evt = propertyChanged;
        if (evt == null)
        {
            return;
        }
        evt(this, new PropertyChangedEventArgs(propertyName));
    }
}
