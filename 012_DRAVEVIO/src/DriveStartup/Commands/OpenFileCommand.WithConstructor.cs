using System;
using System.Diagnostics;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Command that opens the file whose path is passed as parameter.
    /// </summary>
    /// <remarks>
    /// This command opens a file whose path will be passed in
    /// </remarks>
    /// <seealso cref="DRAVEVIO.DriveStartup.Commands.Command" />
    public class OpenFileCommand : Command
    {
        public OpenFileCommand(DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager)
            : base(DriveStartupCommands.OpenFile, loggerManager)
        {
        }

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Execute(object parameter)
        {
            // The file is handed to the shell, so the path may name any document and the program
            // registered for its extension opens it.
            string documentPath = null;
            if (parameter != null)
            {
                documentPath = parameter as string;
                Process p = new Process
                {
                    StartInfo = new ProcessStartInfo(documentPath)
                };
                p.Start();
            }
            else
            {
                // A null parameter is rejected here; a non-string parameter passes the check but
                // leaves the path null.
                throw new ArgumentException("Attempting to run a command with no specified file path");
            }
        }
    }
}
