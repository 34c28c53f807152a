using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Counterpart of ICommand whose ExecuteAsync returns void, so callers cannot await completion
    /// or observe failures. CanExecute is settable, so implementations should raise
    /// CanExecuteChanged when it changes.
    /// </summary>
    public interface IAsyncCommand
    {
        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method that the command uses to execute the current value.
        /// </summary>
        void ExecuteAsync(object parameter);

        /// <summary>
        /// Gets or sets the <see cref="CanExecute"/>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [can execute]; otherwise, <c>false</c>.
        /// </value>
        bool CanExecute { get; set; }

        /// <summary>
        /// The command identifier
        /// </summary>
        string CommandId { get; }
    }
}
