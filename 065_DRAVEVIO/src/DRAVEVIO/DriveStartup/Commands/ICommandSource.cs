namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Resembles and overwrites the WPF ICommandSource interface
    /// </summary>
    public interface ICommandSource
    {
        /// <summary>
        /// Gets or sets the <see cref="ICommand"/>.
        /// </summary>
        /// <value>
        /// The <see cref="ICommand"/> that should be executed.
        /// </value>
        ICommand Command { get; set; }

        /// <summary>
        /// Gets the command parameter. Must be set by the underlying implementation.
        /// </summary>
        /// <value>
        /// The command parameter.
        /// </value>
        object CommandParameter { get; }
    }
}
