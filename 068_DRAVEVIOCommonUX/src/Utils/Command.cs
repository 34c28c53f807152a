/*
 * Wraps two optional delegates as an ICommand. With no CanExecuteMethod the command is always
 * enabled, and with no ExecuteMethod it does nothing.
 */
using System;
using System.Windows.Input;

namespace DRAVEVIO.CommonUX.Utils
{
  public class Command : ICommand
  {
    /// <summary>
    /// This is raised only when RaiseCanExecuteChanged is called, not by CommandManager.
    /// </summary>
    public event EventHandler? CanExecuteChanged;

    public Func<object?, bool>? CanExecuteMethod { get; set; }
    public Action<object?>? ExecuteMethod { get; set; }

    public bool CanExecute(object? parameter) => CanExecuteMethod?.Invoke(parameter) ?? true;

    public void Execute(object? parameter) => ExecuteMethod?.Invoke(parameter);

    public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
  }
}
