/*
 * Holds the RADIUS server settings for user authentication and converts the server address between
 * dotted IPv4 text and a 32-bit number kept in a long. SetIpAddress parses text into
 * IpAddressNumeric, whose setter keeps only the low 32 bits, and IpAddressString renders the
 * number back through RenderIPv4Address. IsValid only checks that address and port are non-zero,
 * and Equals compares the stored settings one by one.
 */
using Core.Lib.Interface;

namespace Core.UserAuthentication
{
    public class UserAuthenticationServerConfiguration : IUserAuthenticationServerConfiguration
    {
        #region "-- Attributes -- "

        private long _ipAddress;

        #endregion

        public bool AuthenticationEnabled { get; set; }

        /// <summary>
        /// Maximum communication retries in case of no response
        /// </summary>
        public int CommunicationTryCount { get; set; }

        /// <summary>
        /// Server IP address as 4-byte number
        /// </summary>
        public long IpAddressNumeric
        {
            get => _ipAddress;
            set
            {
                _ipAddress = (value & 0xffffffff);
            }
        }

        /// <summary>
        /// Server IPv4 address
        /// </summary>
        public string IpAddressString => RenderIPv4Address(_ipAddress);

        /// <summary>
        /// True if has valid parameters
        /// </summary>
        public bool IsValid => IpAddressNumeric != 0 && Port != 0;

        /// <summary>
        /// Server UDP port
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Server response timeout
        /// </summary>
        public int ServerResponseTimeout { get; set; }

        #region "-- Method -- "
        public static string RenderIPv4Address(long ipAddressMSB)
        {
            return $"{(ipAddressMSB >> 24) & 0xff}.{(ipAddressMSB >> 16) & 0xff}.{(ipAddressMSB >> 8) & 0xff}.{ipAddressMSB & 0xff}";
        }

        public bool Equals(IUserAuthenticationServerConfiguration other)
        {
            // The same reference falls through the empty branch to return true. Otherwise the
            // non-short-circuit | evaluates all five comparisons, and any difference returns
            // false.
            if (other is null)
                return false;
            else if (this == other)
            {

            }
            else if (AuthenticationEnabled != other.AuthenticationEnabled |
                     IpAddressNumeric != other.IpAddressNumeric |
                     Port != other.Port |
                     ServerResponseTimeout != other.ServerResponseTimeout |
                     CommunicationTryCount != other.CommunicationTryCount)
                return false;

            return true;
        }

        public bool SetIpAddress(string ipAddress)
        {
            byte[] ipBytes;
            bool retVal;
            int i;

            if (string.IsNullOrWhiteSpace(ipAddress))
            {
                return false;
            }
            else if (string.Equals("0.0.0.0", ipAddress))
            {
                _ipAddress = 0;
                return true;
            }

            try
            {
                string[] ips = ipAddress.Split('.');

                for (i = 0; i < ips.Length; i++)
                {
                    if (!byte.TryParse(ips[i], out byte ipbyte))
                    {
                        retVal = false;
                        break;
                    }
                }

                if (i < ips.Length)
                    return false;

                // Only exactly four parts are accepted; "10.0.1" and "1.2.3.4.5" return false with
                // the address untouched.
                if (ips.Length == 4) // IPv4
                    ipBytes = new byte[4];
                else
                    return false;

                for (i = 0; i < ipBytes.Length; i++)
                {
                    // The first pass already validated each part, so this second parse cannot
                    // fail.
                    _ = byte.TryParse(ips[i], out ipBytes[i]);
                }

                IpAddressNumeric = (ipBytes[0] << 24) | (ipBytes[1] << 16) | (ipBytes[2] << 8) | ipBytes[3];

                retVal = true;

            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }


        #endregion
    }
}
