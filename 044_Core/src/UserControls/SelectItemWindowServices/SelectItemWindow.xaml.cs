/*
 * Exposes the WPF selection window through IDisplayable by implementing each interface member
 * explicitly and forwarding it to the matching Window member. Callers holding only the interface
 * thereby read and change the window's own state and subscribe to its own events. Because the
 * implementations are explicit, these members are reachable only through an IDisplayable
 * reference.
 */
using Core.Lib.Interface;
using System.Windows;
using System.Windows.Controls;

namespace Core.UserControls.SelectItemWindowServices;

/// <summary>
/// Interaktionslogik für SelectItemWindow.xaml
/// </summary>
public partial class SelectItemWindow : Window, IDisplayable
{
    public SelectItemWindow()
    {
        // Builds the content defined in the XAML markup, so it must run before any named control
        // is used.
        InitializeComponent();
    }

    #region IDisplayable

    /// <inheritdoc />
    event System.EventHandler? IDisplayable.Closed
    {
        // The handler is attached to Window.Closed itself, so removing it requires the same
        // delegate instance.
        add => this.Closed += value;
        remove => this.Closed -= value;
    }

    /// <inheritdoc />
    event System.ComponentModel.CancelEventHandler? IDisplayable.Closing
    {
        add => this.Closing += value;
        remove => this.Closing -= value;
    }

    /// <inheritdoc />
    object? IDisplayable.DataContext
    {
        get => this.DataContext;
        set => this.DataContext = value;
    }

    /// <inheritdoc />
    bool? IDisplayable.DialogResult
    {
        // Setting this on a window opened via ShowDialog closes it, and WPF throws otherwise.
        get => DialogResult;
        set => DialogResult = value;
    }

    /// <inheritdoc />
    bool IDisplayable.IsVisible => IsVisible;

    /// <inheritdoc />
    Window? IDisplayable.Owner
    {
        get => Owner;
        set => Owner = value;
    }

    /// <inheritdoc />
    bool IDisplayable.ShowInTaskbar
    {
        get => ShowInTaskbar;
        set => ShowInTaskbar = value;
    }

    /// <inheritdoc />
    bool IDisplayable.Topmost
    {
        get => Topmost;
        set => Topmost = value;
    }

    /// <inheritdoc />
    WindowStartupLocation IDisplayable.WindowStartupLocation
    {
        get => WindowStartupLocation;
        set => WindowStartupLocation = value;
    }

    /// <inheritdoc />
    void IDisplayable.Close()
    {
        Close();
    }

    /// <inheritdoc />
    void IDisplayable.Show()
    {
        Show();
    }

    /// <inheritdoc />
    bool? IDisplayable.ShowDialog()
    {
        // Blocks until the window closes, then returns its DialogResult.
        return ShowDialog();
    }

    #endregion
}
