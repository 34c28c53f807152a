/*
 * Starts a new process for the file name passed as the command parameter; a null parameter is
 * rejected with an ArgumentException before any process is created.
 */
using System;
using System.Diagnostics;

namespace DRAVEVIO.DriveStartup.Commands
{
    /// <summary>
    /// Represents the Open file command.
    /// </summary>
    public class OpenFileCommand : Command
    {
        /// <inheritdoc/>
        public override void Execute(object parameter)
        {
            string fileName = null;

            if (parameter == null)
                throw new ArgumentException("Invalid filename specified");

            fileName = parameter as string;

            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(fileName);
            process.Start();
        }
    }
}
