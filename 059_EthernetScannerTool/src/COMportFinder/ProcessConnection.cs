using System.Management;

namespace COMportFinder
{
    internal class ProcessConnection
    {
        /// <summary>
        /// Connects to the scope object with user defined options parameters.
        /// </summary>
        /// <param name="machineName">is a name of the part of the computer including: draw, a folder and its name.</param>
        /// <param name="options">is a connection options which contain username, password, domain, and timeout.</param>
        /// <param name="path">is a final path address of the computer.</param>
        public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
        {
            // The scope targets the given namespace path on the given machine.
            ManagementScope connectScope = new ManagementScope
            {
                Path = new ManagementPath(@"\\" + machineName + path),
                Options = options
            };

            // Connect throws when the namespace cannot be reached or access is denied, so a
            // returned scope is already connected.
            connectScope.Connect();
            return connectScope;
        }

        /// <summary>
        /// Impersonation lets WMI act as the caller, and EnablePrivileges turns on the user's
        /// privileges for calls that need them.
        /// </summary>
        public static ConnectionOptions ProcessConnectionOptions()
        {
            ConnectionOptions options = new ConnectionOptions
            {
                Impersonation = ImpersonationLevel.Impersonate,
                Authentication = AuthenticationLevel.Default,
                EnablePrivileges = true
            };

            return options;
        }
    }
}
