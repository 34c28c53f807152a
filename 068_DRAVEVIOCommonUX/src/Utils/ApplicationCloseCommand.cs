/*
 * Closes the application's main window as a bindable command; it is enabled only while a main
 * window exists, and WPF re-queries that through RequerySuggested.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DRAVEVIO.CommonUX.Utils
{
  public class ApplicationCloseCommand : ICommand
  {
    public event EventHandler? CanExecuteChanged
    {
      add => CommandManager.RequerySuggested += value;
      remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object? parameter)
    {
      return Application.Current?.MainWindow != null;
    }

    public void Execute(object? parameter)
    {
      Application.Current.MainWindow.Close();
    }
  }
}
