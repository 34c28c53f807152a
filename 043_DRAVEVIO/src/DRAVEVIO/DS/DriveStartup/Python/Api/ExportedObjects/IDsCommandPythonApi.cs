namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    using DRAVEVIO.DriveStartup.Commands;

    /// <summary>
    /// API exposed to python module
    /// Its contantly instanciated!
    /// </summary>
    public interface IDsCommandPythonApi
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <param name="commandId">The command identifier.</param>
        /// <returns></returns>
        ICommand GetCommand(string commandId);

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="commandId">The command identifier.</param>
        /// <param name="args">The arguments.</param>
        /// <returns></returns>
        void ExecuteCommand(string commandId, object args = null);
    }
}
