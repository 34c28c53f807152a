/*
 * Minimizes the application's main window as a bindable command, enabled only while a main window
 * exists and is not already minimized.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DRAVEVIO.CommonUX.Utils
{
  public class ApplicationMinimizeCommand : ICommand
  {
    public event EventHandler? CanExecuteChanged
    {
      add => CommandManager.RequerySuggested += value;
      remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object? parameter)
    {
      return Application.Current?.MainWindow != null
        && Application.Current.MainWindow.WindowState != WindowState.Minimized;
    }

    public void Execute(object? parameter)
    {
      Application.Current.MainWindow.WindowState = WindowState.Minimized;
      // Re-queries CanExecute at once, so bound buttons turn disabled without waiting for the next
      // input event.
      CommandManager.InvalidateRequerySuggested();
    }
  }
}
