/*
 * Returns the application's main window to its normal size, and is enabled only while a main
 * window exists and is maximized or minimized.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DRAVEVIO.CommonUX.Utils
{
  public class ApplicationRestoreCommand : ICommand
  {
    /// <summary>
    /// Handlers are forwarded to CommandManager.RequerySuggested, so CanExecute is re-checked on
    /// WPF's own input events.
    /// </summary>
    public event EventHandler? CanExecuteChanged
    {
      add => CommandManager.RequerySuggested += value;
      remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object? parameter)
    {
      return Application.Current?.MainWindow != null
        && Application.Current.MainWindow.WindowState != WindowState.Normal;
    }
    
    public void Execute(object? parameter)
    {
      Application.Current.MainWindow.WindowState = WindowState.Normal;
      // Re-queries at once so that this command disables itself and the maximize command becomes
      // enabled.
      CommandManager.InvalidateRequerySuggested();
    }
  }
}
