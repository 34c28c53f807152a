/*
 * Decides whether an OPC item may be read or written, given either a full OPC address or its
 * parsed channel, node and item name. Both checks look up a drive through the delegate supplied to
 * the constructor. If that drive is missing or disconnected, the offline prefix lists decide. On a
 * connected drive, fixed allow lists and the user's authentication are checked first, and the
 * protected-name patterns are consulted last. Any item that reaches the end of an online check
 * without matching a pattern is allowed.
 */
using System;

namespace Core.Modules.OpcServer.Wrapper
{
    public class OpcItemReadWritePrivilegeResolver : IOpcItemReadWritePrivilegeResolver
    {
        /// <summary>
        /// Maps a (channel, node) pair to its drive; a null result is handled the same as a
        /// disconnected drive.
        /// </summary>
        private readonly Func<int, int, Lib.Interface.IDeviceDrive> driveAccessorFunction;
        /// <summary>
        /// Name prefixes that stay readable while the drive is null or disconnected.
        /// </summary>
        private static readonly string[] offlineReadableTypes =
        {
            "GenericLinkType",
            "SerialChannel",
            "LpcSerialChannel43",
            "NMTLinkType",
            "NmtSerialChannel43",
            "Can0BaudRate",
            "Garrotro.Wireless.StarterWiFi",
            "SpsChannel",
            "WirelessOpenSpecial",
            "Email",
            "SystemReboot",
            "ResetAllSerialPortSettings",
            "HostPort",
            "HostPool"
        };
        /// <summary>
        /// Name prefixes that stay writable while the drive is null or disconnected; on that path
        /// nothing else grants a write.
        /// </summary>
        private static readonly string[] offlineWritableTypes =
        {
            "SerialChannel",
            "GenericLinkType",
            "GenericLinkType",
            "DpsIpAddr"
        };
        /// <summary>
        /// Name prefixes readable on a connected drive before authentication is looked at.
        /// </summary>
        private static readonly string[] readableTypes =
        {
            "Sender.Sms",
            "Sender.WlanSta0Static",
            "Diagnostics.SystemInfo",
            "Devices.Plh.Diagnostics.SessionLog",
            "Network.Wireless.OpenSpecial",
            "Network.Wireless.Jammer",
            "FboxProductInfo",
            "Network.IpAddresses",
            "Diagnostics.SessionLog",
            "Email",
            "AlarmLocations"
        };
        /// <summary>
        /// The patterns are unanchored, so a match anywhere in the name counts, e.g.
        /// "Motor.Alarm.TempLimit" matches the first one; matching items are unreadable for
        /// unauthenticated users unless the drive lists them as always allowed.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex[] readProtectedRegexes =
        {
            new System.Text.RegularExpressions.Regex(@"Alarm\..+Limit", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline),
            new System.Text.RegularExpressions.Regex(@"FF\..+Alarm", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline),
            new System.Text.RegularExpressions.Regex(@"OvercurrentTripLimit", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline),
            new System.Text.RegularExpressions.Regex(@"OvercurrentWarningLimit", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline),
            new System.Text.RegularExpressions.Regex(@"FFminLimitMinimum", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline)
        };
        /// <summary>
        /// Exact names writable on a connected drive even without an authenticated user.
        /// </summary>
        private static readonly string[] writableItemNames =
        {
            "SerialChannel.Can.ActProtectedRange"
        };
        /// <summary>
        /// Names matching any of these patterns cannot be written on a connected drive by an
        /// unauthenticated user.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex[] writeProtectedRegexes =
        {
            new System.Text.RegularExpressions.Regex(@"Alarm\..+Limit", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline),
            new System.Text.RegularExpressions.Regex(@"FFminLimitMinimum", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline),
            new System.Text.RegularExpressions.Regex(@"FFmaxLimitMinimum", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline),
            new System.Text.RegularExpressions.Regex(@"FFminLimtMaximum", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline)
        };

        public OpcItemReadWritePrivilegeResolver(Func<int, int, Lib.Interface.IDeviceDrive> driveAccessorFunction)
        {
            this.driveAccessorFunction = driveAccessorFunction;
        }


        public bool IsAllowedToWrite(string opcAddress)
        {
            // An address that fails to parse is denied rather than raising an error.
            if (!OpcAddresses.OpcAddressParser.TryParse(opcAddress, out var driveChannel, out var driveNode, out var opcItemName))
            {
                return false;
            }

            return IsAllowedToWrite(driveChannel, driveNode, opcItemName);
        }

        public bool IsAllowedToWrite(int driveChannel, int driveNode, string opcItemName)
        {
            // A null, empty or whitespace-only name is denied before any drive lookup happens.
            if (string.IsNullOrWhiteSpace(opcItemName))
            {
                return false;
            }

            Lib.Interface.IDeviceDrive drive = driveAccessorFunction(driveChannel, driveNode);
            if (drive == null || !drive.IsConnected)
            {
                // Offline writes are decided by prefix alone; authentication and the exact-name
                // list are not consulted here.
                foreach (string type in offlineWritableTypes)
                {
                    if (opcItemName.StartsWith(type, StringComparison.InvariantCulture))
                    {
                        return true;
                    }
                }

                return false;
            }

            // Exact, case-sensitive comparison, checked ahead of authentication.
            foreach (string itemName in writableItemNames)
            {
                if (opcItemName == itemName)
                {
                    return true;
                }
            }

            // The drive must implement IAuthenticatedDrive, otherwise this cast throws
            // InvalidCastException.
            var authDrive = (Lib.Interface.IAuthenticatedDrive)drive;
            if (authDrive.IsUserAuthenticated)
            {
                return true;
            }

            // For example, an unauthenticated write to "X.Alarm.HighLimit" matches the first
            // pattern and is refused, while "X.Speed" matches none and falls through to true.
            for (int i = 0, loopTo = writeProtectedRegexes.Length - 1; i <= loopTo; i++)
            {
                if (writeProtectedRegexes[i].IsMatch(opcItemName))
                {
                    return false;
                }
            }

            return true;
        }

        public bool IsAllowedToRead(string opcAddress)
        {
            // Same as the write overload: unparseable addresses are denied.
            if (!OpcAddresses.OpcAddressParser.TryParse(opcAddress, out var driveChannel, out var driveNode, out var opcItemName))
            {
                return false;
            }

            return IsAllowedToRead(driveChannel, driveNode, opcItemName);
        }

        public bool IsAllowedToRead(int driveChannel, int driveNode, string opcItemName)
        {
            if (string.IsNullOrWhiteSpace(opcItemName))
            {
                return false;
            }

            var drive = driveAccessorFunction(driveChannel, driveNode);
            if (drive == null || !drive.IsConnected)
            {
                // The offline prefix check also runs for a null drive, so these items can be read
                // even when no drive exists.
                foreach (string type in offlineReadableTypes)
                {
                    if (opcItemName.StartsWith(type, StringComparison.InvariantCulture))
                    {
                        return true;
                    }
                }

                // With no drive object there is no always-allowed list to consult, so the read is
                // denied.
                if (drive == null)
                {
                    return false;
                }

                // A disconnected but existing drive still grants reads of its own exact-name list;
                // this cast needs IAuthenticatedDrive just like the online path.
                foreach (string opcItemNameAllowed in ((Lib.Interface.IAuthenticatedDrive)drive).AlwaysAllowedOpcItemNamesToRead)
                {
                    if (opcItemNameAllowed == opcItemName)
                    {
                        return true;
                    }
                }

                return false;
            }

            // Prefix matches here win even over the protected patterns below.
            foreach (string type in readableTypes)
            {
                if (opcItemName.StartsWith(type, StringComparison.InvariantCulture))
                {
                    return true;
                }
            }

            var authDrive = (Lib.Interface.IAuthenticatedDrive)drive;
            if (authDrive.IsUserAuthenticated)
            {
                return true;
            }

            // Checked before the patterns, so a name listed here stays readable for
            // unauthenticated users even if it matches a protected pattern.
            foreach (string opcItemNameAllowed in authDrive.AlwaysAllowedOpcItemNamesToRead)
            {
                if (opcItemNameAllowed == opcItemName)
                {
                    return true;
                }
            }

            // For example, "Drive.OvercurrentTripLimit" contains a protected substring and is
            // hidden from unauthenticated readers; an unmatched name returns true.
            for (int i = 0, loopTo = readProtectedRegexes.Length - 1; i <= loopTo; i++)
            {
                if (readProtectedRegexes[i].IsMatch(opcItemName))
                {
                    return false;
                }
            }

            return true;
        }

    }
}
