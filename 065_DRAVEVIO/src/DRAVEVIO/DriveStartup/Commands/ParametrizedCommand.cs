using DRAVEVIO.DriveStartup.Utils;
using System;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Defines a command which requires a parameter of specific type.
    /// </summary>
    /// <typeparam name="T">The expected type of the parameter passed to <see cref="ICommand.Execute(object)"/> implementation.</typeparam>
    /// <seealso cref="DRAVEVIO.DriveStartup.Commands.Command" />
    public class ParametrizedCommand<T> : Command
    {
        /// <summary>
        /// The action to invoke.
        /// </summary>
        private readonly Action<T> _action = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParametrizedCommand{T}"/> class.
        /// </summary>
        /// <param name="commandId">The command identifier.</param>
        /// <param name="action">The action to invoke.</param>
        /// <param name="loggerManager">The logger manager.</param>
        public ParametrizedCommand(string commandId, Action<T> action, IDSLoggerManager loggerManager)
            : base(commandId, loggerManager)
        {
            // The action is stored without a null check, so a null action fails only when Execute
            // runs.
            this._action = action;
        }

        /// <summary>
        /// Invokes the action with the given parameter.
        /// </summary>
        /// <param name="parameter">Optional parameter for the command</param>
        public override void Execute(object parameter)
        {
            // A null parameter maps to default(T): null for reference types, zero or false for
            // value types, and no cast is tried.
            if (null == parameter)
            {
                _action(default(T));
            }
            else
            {
                // A parameter of another type throws InvalidCastException from this cast, not
                // InvalidCommandParameterException.
                _action((T)(parameter));
            }
        }
    }
}
