using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// This class can be used in OneWay binding to specify that a command imported to a UI View is either not defined
    /// or not available (pattern "Not Applicable").
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Commands.IAsyncCommand" />
    public class DisabledAsyncCommand : IAsyncCommand
    {
        /// <inheritdoc />
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc />
        public bool CanExecute
        {
            // Always reports false, so anything bound to this command stays disabled and never
            // reaches the execute call.
            get => false;
            // The value is fixed at false; setting it throws NotSupportedException rather than
            // being ignored.
            set => throw new NotSupportedException();
        }

        /// <inheritdoc />
        public string CommandId { get; private set; } = null;

        /// <inheritdoc />
        public void ExecuteAsync(object parameter)
        {
            /* this is just a stub */
            throw new NotSupportedException();
        }
    }
}
