using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Resembles and overwrites the WPF ICommand interface
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method that the command uses to execute the current value.
        /// </summary>
        void Execute(object parameter);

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
