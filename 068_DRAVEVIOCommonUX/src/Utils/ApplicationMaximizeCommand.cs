/*
 * Maximizes the application's main window, and is enabled only while a main window exists and is
 * not already maximized.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DRAVEVIO.CommonUX.Utils
{
  public class ApplicationMaximizeCommand : ICommand
  {
    /// <summary>
    /// Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute on
    /// its own input and focus events.
    /// </summary>
    public event EventHandler? CanExecuteChanged
    {
      add => CommandManager.RequerySuggested += value;
      remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object? parameter)
    {
      return Application.Current?.MainWindow != null
        && Application.Current.MainWindow.WindowState != WindowState.Maximized;
    }
    
    public void Execute(object? parameter)
    {
      Application.Current.MainWindow.WindowState = WindowState.Maximized;
      // Forces an immediate re-query so that buttons bound to this command and to the restore
      // command update their enabled state right away.
      CommandManager.InvalidateRequerySuggested();
    }
  }
}
