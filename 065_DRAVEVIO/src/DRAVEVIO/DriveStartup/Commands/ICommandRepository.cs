using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Repository for <see cref="ICommand"/>.
    /// </summary>
    public interface ICommandRepository
    {
        /// <summary>
        /// Determines whether the command exists.
        /// </summary>
        /// <param name="commandId">The command identifier.</param>
        /// <returns></returns>
        bool CommandExist(string commandId);

        /// <summary>
        /// Gets the command with the specified CommandId
        /// </summary>
        ICommand GetCommand(string commandId);

        /// <summary>
        /// Gets the first occurrence of a <see cref="ICommand"/> of the specified sub type.
        /// </summary>
        /// <typeparam name="TCommand">A sub command type of ICommand.</typeparam>
        /// <returns>A command of a specific <see cref="ICommand"/> type or null.</returns>
        TCommand GetCommand<TCommand>() where TCommand : ICommand;

        /// <summary>
        /// Gets the first occurrence of a <see cref="ICommand"/> the based
        /// on the command of the specified sub type and <paramref name="predicate"/>.
        /// </summary>
        /// <typeparam name="TCommand">A sub command type of ICommand.</typeparam>
        /// <param name="predicate">A restriction function
        /// that i.e. uses additional command properties
        /// to check if a command is the correct one.</param>
        /// <returns>A command of a specific <see cref="ICommand"/> type or null.</returns>
        TCommand GetCommand<TCommand>(Func<TCommand, bool> predicate) where TCommand : ICommand;

        /// <summary>
        /// Adds the command to repository.
        /// </summary>
        /// <param name="command">The command.</param>
        void AddCommand(ICommand command);
    }
}
