/*
 * Resolves wizard data-source binding strings to live values read from one selected drive.
 * SetDrive chooses the drive, either the attached Bluetooth drive or one by channel and node, and
 * GetValue returns null until a connected drive has been chosen. GetValue tries the device-code
 * pattern first, reading a parameter through the server, then the slave-group pattern, reading
 * device info from the drive. Unmatched bindings, missing prerequisites and exceptions all produce
 * null. Dispose drops the held references.
 */
using System;
using System.Text.RegularExpressions;
using Core.CustomWizard.Interfaces;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;

namespace Core.CustomWizard.Providers
{
    internal class DriveDataSourceProvider : IWizardDriveDataSourceProvider
    {
        protected ICustomLogger logger;

        /// <summary>
        /// Matched against the whitespace-stripped binding only after the device-code pattern has
        /// failed or produced unparsable numbers.
        /// </summary>
        private readonly Regex slaveGroupRegex;

        private readonly Regex specificDriveDeviceCodeRegex;

        /// <summary>
        /// Null until SetDrive is called; reassigned on every SetDrive call.
        /// </summary>
        private IUiDrive drive;

        private IDriveService driveService;

        private bool disposed;

        private IServer server;

        public DriveDataSourceProvider(IDriveService driveService, IServer server, ICustomLogger logger)
        {
            this.driveService = driveService;
            this.logger = logger;
            slaveGroupRegex = new Regex("", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            specificDriveDeviceCodeRegex = new Regex("", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            this.server = server;
        }

        /// <summary>
        /// True only when a drive and a server are present and the drive is connected, the same
        /// three conditions GetValue checks before a parameter read.
        /// </summary>
        public bool Initialized
        {
            get
            {
                if (drive != null && server != null && drive.IsConnected)
                {
                    return true;
                }

                return false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public object GetValue(string dataSourceBinding)
        {
            // Removing whitespace lets spaced-out bindings still match; a null binding becomes
            // null and returns null below.
            string binding = dataSourceBinding?.RemoveWhiteSpaces();
            if (string.IsNullOrEmpty(binding))
            {
                return null;
            }

            try
            {
                // When this pattern matches but either capture fails to parse, control falls
                // through to the slave-group pattern instead of returning.
                Match match2 = specificDriveDeviceCodeRegex.Match(binding);
                if (match2.Success)
                {
                    if (server == null)
                    {
                        logger.Debug("");
                        return null;
                    }

                    if (drive == null)
                    {
                        logger.Debug("");
                        return null;
                    }

                    if (!drive.IsConnected)
                    {
                        logger.Debug("");
                        return null;
                    }

                    string b = match2.Groups[""]?.Value;
                    string s = match2.Groups[""]?.Value;
                    // For example, captures "3" and "7" give channel 3 and node 7, whose parameter
                    // is read at the current drive's address.
                    if (int.TryParse(b, out int channel) && int.TryParse(s, out int node))
                    {
                        return server.GetParameterViewModelSingle(drive.DriveAddress, channel, node).Value;
                    }
                }

                // The server is not needed on this path, only a connected drive.
                match2 = slaveGroupRegex.Match(binding);
                if (!match2.Success)
                {
                    return null;
                }

                if (drive == null)
                {
                    logger.Debug("");
                    return null;
                }

                if (!drive.IsConnected)
                {
                    logger.Debug("");
                    return null;
                }

                string d = match2.Groups[""]?.Value;
                // The parsed number is cast straight to DevInfoCode.
                if (!int.TryParse(d, out int value))
                {
                    return null;
                }

                DevInfo t = drive.GetDeviceInfo((DevInfoCode)value);
                // This path yields a string, so GetValueType reports string for it.
                return t == null ? null : t.ValueString;
            }
            catch (Exception e)
            {
                // Any exception is logged with its full text and turned into a null result.
                logger.Error(e.ToString());
                return null;
            }
        }

        public Type GetValueType(string dataSourceBinding)
        {
            // Performs the same read as GetValue, so a binding that cannot be resolved gives a
            // null type.
            object value = GetValue(dataSourceBinding);
            if (value == null)
            {
                return null;
            }
            return value.GetType();
        }

        public void SetDrive(int channel, int node, bool isBluetoothDrive = false)
        {
            // Channel and node are ignored when the Bluetooth drive is requested.
            if (isBluetoothDrive)
            {
                drive = driveService.AttachedBluetoothDrive;
            }
            else
            {
                drive = driveService.GetDrive(channel, node);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here without further effect.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                logger = null;
                server = null;
                drive = null;
                driveService = null;
            }

            disposed = true;
        }
    }
}
