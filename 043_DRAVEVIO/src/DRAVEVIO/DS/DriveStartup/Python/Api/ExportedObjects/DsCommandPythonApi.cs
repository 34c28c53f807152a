/*
 * Lets Python scripts look up and run commands held in the repository passed to the constructor,
 * forwarding each request to it.
 */
using DRAVEVIO.DriveStartup.Commands;
using System;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    /// <summary>
    /// It is Python API wrapper to DSCommandRepository.
    /// </summary>
    public class DsCommandPythonApi : IDsCommandPythonApi, IDisposable
    {
        private ICommandRepository _commandRepository;
        public DsCommandPythonApi(ICommandRepository commandRepository)
        {
            _commandRepository = commandRepository;
        }

        public void Dispose()
        {
            // Later calls then throw NullReferenceException.
            _commandRepository = null;
            GC.SuppressFinalize(this);
        }

        public void ExecuteCommand(string commandId, object args = null)
        {
            // Lookup and execution happen in one step; args is null when the script omits it.
            _commandRepository.GetCommand(commandId).Execute(args);
        }

        public ICommand GetCommand(string commandId)
        {
            return _commandRepository.GetCommand(commandId);
        }
    }
}
