/*
 * Base for classes that create a window of type TWindow, bind it to themselves as DataContext and
 * show it modeless, modal or as a single reused instance. Each show path runs on the owner's
 * dispatcher or the UI dispatcher, then goes through PrepareWindow, which hooks OnWindowClosing
 * and OnWindowClosed. When the window closes, OnWindowClosed unhooks those handlers, forgets the
 * single instance and raises Closed. Subclasses supply CreateWindow and end a window through
 * CloseWindow, which records DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Core.UserControls;

public abstract class BaseWindowProvider<TWindow> : IBaseWindowProvider, INotifyPropertyChanged, IDisposable where TWindow : Window
{
    private readonly bool isModal;
    protected IEventAggregator eventAggregator;
    protected ILocalizationProvider localizationProvider;

    private bool isDisposed;

    /// <summary>
    /// Holds the window opened by ShowOnce until its Closed event fires, so a second ShowOnce
    /// reuses it.
    /// </summary>
    private Window shownOnceWindow;

    public event EventHandler Closed;
    public event PropertyChangedEventHandler PropertyChanged;

    public bool DialogResult { get; protected set; }

    /// <summary>
    /// This is true from ShowOnce until the window's Closed event, whether or not the window is
    /// currently visible.
    /// </summary>
    public bool IsShownOnceVisible => shownOnceWindow != null;

    public void Dispose()
    {
        Dispose(true);
    }

    public virtual Window Show()
    {
        return Show(null);
    }

    public virtual Window Show(Window owner)
    {
        // Without an owner the UI dispatcher is used. If neither exists, the window is built on
        // the calling thread.
        var dispatcher = owner?.Dispatcher ?? ThreadUtil.UiDispatcher;

        if (dispatcher != null && !dispatcher.CheckAccess())
        {
            // The recursive call runs again on the dispatcher thread, where CheckAccess passes,
            // and its window is returned to the caller.
            return dispatcher.Invoke(() => { return Show(owner); });
        }

        TWindow win = PrepareWindow(owner);
        win.Show();

        return win;
    }

    public virtual bool ShowDialog()
    {
        return ShowDialog(null);
    }

    public virtual bool ShowDialog(Window owner)
    {
        Dispatcher dispatcher = owner?.Dispatcher ?? ThreadUtil.UiDispatcher;

        if (dispatcher != null && !dispatcher.CheckAccess())
        {
            return dispatcher.Invoke(() => { return ShowDialog(owner); });
        }

        // A null dialog result, as from closing with the title bar, is reported as false.
        return PrepareWindow(owner).ShowDialog().GetValueOrDefault();
    }

    public virtual void ShowOnce()
    {
        ShowOnce(null);
    }

    public virtual void ShowOnce(Window owner)
    {
        // The existing window is only brought to the front, so repeated calls never stack copies.
        if (IsShownOnceVisible)
        {
            shownOnceWindow.Activate();
            return;
        }

        shownOnceWindow = Show(owner);
    }

    protected abstract TWindow CreateWindow();

    protected void CloseWindow(TWindow window, bool result)
    {
        if (window == null)
        {
            return;
        }

        if (!window.IsVisible)
        {
            return;
        }

        // The Closing handler is detached first, so OnWindowClosing cannot cancel this
        // programmatic close.
        window.Closing -= OnWindowClosing;
        DialogResult = result;

        // For a modal window, assigning DialogResult closes it and sets the ShowDialog return
        // value. If that assignment throws, a plain Close still ends the window.
        if (window.IsModal())
        {
            try
            {
                window.DialogResult = result;
            }
            catch
            {
                window.Close();
            }
        }
        else
        {
            window.Close();
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            // Only references and event subscribers are released; any open window stays open.
            if (disposing)
            {
                shownOnceWindow = null;
                eventAggregator = null;
                Closed = null;
                localizationProvider = null;
                PropertyChanged = null;
            }

            isDisposed = true;
        }
    }

    protected void OnClosed(Window window)
    {
        Closed?.Invoke(this, new DataEventArgs<Window>(window));
    }

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected virtual void OnWindowClosed(object sender, EventArgs e)
    {
        var win = sender as Window;

        if (win != null)
        {
            // Both handlers are detached so the closed window no longer calls back into this
            // provider.
            win.Closing -= OnWindowClosing;
            win.Closed -= OnWindowClosed;
        }

        if (shownOnceWindow == win)
        {
            shownOnceWindow = null;
        }

        OnClosed(win);
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName]string propertyName = null)
    {
        // For example, setting a field that holds 5 to 5 returns false and raises no
        // PropertyChanged; setting it to 6 stores 6 and notifies with the calling property's name.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        OnPropertyChanged(propertyName);

        return true;
    }

    /// <summary>
    ///     Provides a shared window creation method for the show methods. Takes care of creating the window,
    ///     hooking its closing events and positioning it relative to its owner.
    /// </summary>
    /// <param name="owner">An application owner window to which this window belongs to.</param>
    /// <returns>The created window, not yet shown.</returns>
    private TWindow PrepareWindow(Window owner)
    {
        TWindow win = CreateWindow();
        // The result is reset for each new window, so an earlier window's result is never
        // reported.
        DialogResult = false;
        win.ShowInTaskbar = false;
        // Bindings in the window resolve against this provider's properties.
        win.DataContext = this;
        win.Closing += OnWindowClosing;
        win.Closed += OnWindowClosed;

        if (owner != null)
        {
            win.Owner = owner;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
        else
        {
            // If no owner window, the window is forced to the front
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Topmost keeps an ownerless window from opening behind other windows.
            win.Topmost = true;
            win.Activate();
        }

        return win;
    }

    private void OnWindowClosing(object s, System.ComponentModel.CancelEventArgs e)
    {
        // Every close request is cancelled while isModal is set; closes through CloseWindow go
        // through because it removes this handler first.
        if (isModal)
        {
            e.Cancel = true;
        }
    }
}
