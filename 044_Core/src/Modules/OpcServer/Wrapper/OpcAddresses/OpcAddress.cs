using System;
using System.Globalization;

namespace Core.Modules.OpcServer.Wrapper.OpcAddresses
{
    public class OpcAddress
    {
        /// <summary>
        /// Throws ArgumentException when the text cannot be parsed, so a constructed instance
        /// always holds a parsed address.
        /// </summary>
        public OpcAddress(string opcAddress)
        {
            if (!Parse(opcAddress))
            {
                throw new ArgumentException("Couldn't parse OPC address: " + opcAddress);
            }
        }

        public OpcAddress(int channel, int node, string itemName)
        {
            Channel = channel;
            Node = node;
            ItemName = itemName;
        }

        public int Channel { get; private set; }

        public string ItemName { get; private set; }

        public int Node { get; private set; }

        // Item names of the drive's user authentication registers, in the form the OPC server
        // reads the encryption salts by ("[AUT].[AUT]." and the register's name).
        public const string UserAuthenticationFeatureEnabled = "[AUT].[AUT].UserAuthenticationFeatureEnabled";
        public const string UserAuthenticationFeatureVersion = "[AUT].[AUT].UserAuthenticationFeatureVersion";
        public const string UserAuthenticationLogOnDataEncryptionMethod = "[AUT].[AUT].UserAuthenticationLogOnDataEncryptionMethod";
        public const string UserAuthenticationOperationErrorCode = "[AUT].[AUT].UserAuthenticationOperationErrorCode";
        public const string UserAuthenticationProcessState = "[AUT].[AUT].UserAuthenticationProcessState";
        public const string UserAuthenticationProcessTimeout = "[AUT].[AUT].UserAuthenticationProcessTimeout";
        public const string UserAuthenticationSharedSecretEncryptionMethod = "[AUT].[AUT].UserAuthenticationSharedSecretEncryptionMethod";
        public const string UserAuthenticationState = "[AUT].[AUT].UserAuthenticationState";
        public const string UserAuthenticationUserAccessLevel = "[AUT].[AUT].UserAuthenticationUserAccessLevel";

        public static string CreateString(int channel, int node, string itemName)
        {
            // Invariant culture keeps the digits culture-independent, e.g. channel 2, node 5, item
            // "Temp" gives "DA:CH2.ND5.ITTemp".
            return String.Concat("DA:CH", channel.ToString(CultureInfo.InvariantCulture), ".ND",
                                 node.ToString(CultureInfo.InvariantCulture), ".IT",
                                 itemName);
        }


        /// <summary>
        /// On failure returns false and leaves Channel, Node and ItemName unchanged, so a reused
        /// instance keeps its previous address. Only OpcAddressParser decides what text is
        /// accepted.
        /// </summary>
        public bool Parse(string opcAddress)
        {
            int node;
            string itemName;
            int channel;

            if (OpcAddressParser.TryParse(opcAddress, out channel, out node, out itemName))
            {
                Channel = channel;
                Node = node;
            }
            else
            {
                return false;
            }

            ItemName = itemName;

            return true;
        }

        public override string ToString()
        {
            return CreateString(Channel, Node, ItemName);
        }
    }
}
