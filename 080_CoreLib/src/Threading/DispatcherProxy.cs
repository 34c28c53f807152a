/*
 * Gives callers one way to post or run work on the WPF application's dispatcher. The first member
 * that needs the dispatcher reads it from Application.Current and caches it in a static field that
 * all instances share. Every BeginInvoke, Invoke and CheckAccess call forwards to that cached
 * dispatcher. DispatcherAssigned lets callers test whether a dispatcher was found before they
 * forward calls.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Core.Lib.Threading;

public class DispatcherProxy : IDispatcherProxy
{
    /// <summary>
    /// Static, so it is shared by every instance; once non-null it is never refreshed.
    /// </summary>
    private static Dispatcher currentDispatcher;

    private static Dispatcher CurrentDispatcher
    {
        get
        {
            // A null result is not cached, so a lookup made before the Application exists is
            // retried on the next access.
            if (currentDispatcher == null)
            {
                currentDispatcher = Application.Current?.Dispatcher;
            }
            return currentDispatcher;
        }
    }
    
    /// <summary>
    /// Reads the state of the calling thread through ComponentDispatcher and does not touch the
    /// cached dispatcher.
    /// </summary>
    public bool IsThreadModal => ComponentDispatcher.IsThreadModal;

    public DispatcherOperation BeginInvoke(Delegate method, params object[] args )
    {
        return CurrentDispatcher.BeginInvoke(method, args);
    }

    public DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args)
    {
        return CurrentDispatcher.BeginInvoke(method, priority, args);
    }

    public DispatcherOperation BeginInvoke(Action action, params object[] args)
    {
        return CurrentDispatcher.BeginInvoke(action, args);
    }

    public DispatcherOperation BeginInvoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal, params object[] args)
    {
        return CurrentDispatcher.BeginInvoke(action, priority, args);
    }

    public bool CheckAccess()
    {
        return CurrentDispatcher.CheckAccess();
    }

    /// <summary>
    /// Reading the property triggers the lazy lookup, so this returns true as soon as an
    /// application dispatcher can be found.
    /// </summary>
    public bool DispatcherAssigned()
    {
        return CurrentDispatcher != null;
    }

    public TResult Invoke<TResult>(Func<TResult> callback)
    {
        return CurrentDispatcher.Invoke(callback);
    }

    public void Invoke(Action callback)
    {
        CurrentDispatcher.Invoke(callback);
    }

    public void Invoke(Action callback, DispatcherPriority priority)
    {
        CurrentDispatcher.Invoke(callback, priority);
    }
}
