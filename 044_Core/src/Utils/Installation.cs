/*
 * Checks whether the OPC server and its proxy can be created as COM objects, and registers or
 * unregisters their DLLs by launching the registration utility through the command prompt. Both
 * checks create an instance at the host of the Resources.coreLink URI and treat any exception as
 * not registered. Registering and unregistering both go through DoRegister and record the outcome
 * in the RegisteredDriveda and RegisteredOpcproxy settings, saving after each change.
 * Unregistering only undoes what those settings record.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Resources;
using Core.Properties;

namespace Core.Utils
{
    public class Installation
    {
        public static bool IsRegisteredOpcProxy()
        {
            try
            {
                // Any failure here, including an unparsable Resources.coreLink, reaches the outer
                // catch and yields false.
                object server = OpcCom.Interop.CreateInstance(Settings.Default.OPCServerGuid, new Uri(Resources.coreLink).Host, null);
                try
                {
                    string errorString;
                    ((OpcRcw.Da.IOPCServer)server).GetErrorString(0, 0, out errorString);
                    OpcCom.Interop.ReleaseServer(server);
                    // Cleared so that the finally block does not release the server a second time.
                    server = null;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Runs after the successful path too, where the server was already released.
                    if (server != null)
                    {
                        OpcCom.Interop.ReleaseServer(server);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsRegisteredOpcServer()
        {
            try
            {
                // Unlike IsRegisteredOpcProxy, this only tests that the instance can be created
                // and released.
                OpcCom.Interop.ReleaseServer(OpcCom.Interop.CreateInstance(Settings.Default.OPCServerGuid, new Uri(Resources.coreLink).Host, null));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void UnregisterDriveDa()
        {
            // If DoRegister throws, the flag stays set and the exception propagates, so a later
            // call tries again.
            if (Settings.Default.RegisteredDriveda)
            {
                DoRegister(Resources.DriveDALLIB, false);
                Settings.Default.RegisteredDriveda = false;
                Settings.Default.Save();
            }

            if (Settings.Default.RegisteredOpcproxy)
            {
                DoRegister("/reg", false);
                Settings.Default.RegisteredOpcproxy = false;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Makes sure that the OPC server and its proxy are registered as COM objects and records
        /// the registrations in the settings.
        /// </summary>
        internal static void AssertInstallationOfRequiredComObjects()
        {
            if (!IsRegisteredOpcServer())
            {
                // The server is checked and registered before the proxy. A throw from DoRegister
                // skips setting the flag, and the proxy step does not run.
                DoRegister(Resources.DriveDALLIB, true);
                Settings.Default.RegisteredDriveda = true;
                Settings.Default.Save();
            }
            if (!IsRegisteredOpcProxy())
            {
                DoRegister("/reg", true);
                Settings.Default.RegisteredOpcproxy = true;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Runs the registration utility through the command prompt to register or unregister a DLL file.
        /// </summary>
        /// <param name="fileName">The DLL file, relative to the current directory.</param>
        /// <param name="register">TRUE to register the file, FALSE to unregister it.</param>
        private static void DoRegister(string fileName, bool register)
        {
            // The Resources.regSvr64 entry is used when registering, and Resources.regSvr32 when
            // unregistering.
            string regsvr = Resources.regSvr32;
            if (register)
            {
                regsvr = Resources.regSvr64;
            }

            // The argument line holds the utility, the silent flag, a quoted path built from the
            // current directory, the separator and fileName, then the return flag. UseShellExecute
            // must be true for the Verb set below to take effect.
            var startInfo = new ProcessStartInfo
            {
                Arguments = string.Concat(new string[] { regsvr, " ", Resources.silentFlag, " \"", Environment.CurrentDirectory, Resources.pathSeparator, fileName, "\" ", Resources.returnFlag }),
                UseShellExecute = true,
                WorkingDirectory = Environment.SystemDirectory,
                FileName = Resources.cmdExe
            };
            // A major version above 5 means Windows Vista or later, where the
            // Resources.runAsAdminPrivileges verb is applied.
            if (Environment.OSVersion.Version.Major > 5)
            {
                startInfo.Verb = Resources.runAsAdminPrivileges;
            }

            try
            {
                // Waits until the command prompt exits. The exit code is not read, so only errors
                // from starting or waiting on the process become a DllRegistrationFailedException.
                var process = Process.Start(startInfo);
                process.WaitForExit();
            }
            catch (Exception)
            {
                throw new DllRegistrationFailedException(fileName);
            }
        }
    }
}
