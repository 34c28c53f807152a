using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using ProtoBuf;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    [Serializable, ProtoContract]
    public class OpcAddress : IAddress
    {
        /// <summary>
        /// These are the protobuf field numbers; changing one stops data already serialized under
        /// the old number from mapping back to its property.
        /// </summary>
        public class Tags
        {
            // Fields
            public const int Address = 1;
            public const int ChannelNumber = 2;
            public const int NodeNumber = 3;
            public const int RelativeAddress = 4;
            public const int TypedBoardIdentyfier = 5;
        }
        
        /// <summary>
        /// Both regexes are built once in the static constructor; Singleline lets "." also match
        /// newlines.
        /// </summary>
        private static readonly Regex RelativeAddressRegex;
        private static Regex OpcAddressRegex;

        /// <summary>
        /// Leaves every property unset, so protobuf-net can create the instance and then fill the
        /// tagged properties; until TypedBoardIdentyfier is set, Equals and BoardIdentyfier throw
        /// NullReferenceException.
        /// </summary>
        public OpcAddress()
        {
        }

        /// <summary>
        /// The board string is parsed into OpcBoardIdentyfier, but channel and node come from the
        /// arguments, not from the parsed board.
        /// </summary>
        public OpcAddress(string boardIdentyfier, string address, int channelNumber, int nodeNumber)
        {
            Address = address;
            ChannelNumber = channelNumber;
            NodeNumber = nodeNumber;
            TypedBoardIdentyfier = OpcBoardIdentyfier.Parse(boardIdentyfier);
            RelativeAddress = GetRelativeAddress(address);
        }

        /// <summary>
        /// Channel and node are copied from the typed board, so they cannot disagree with it.
        /// </summary>
        public OpcAddress(OpcBoardIdentyfier boardIdentyfier, string address)
        {
            Address = address;
            ChannelNumber = boardIdentyfier.ChannelNumber;
            NodeNumber = boardIdentyfier.NodeNumber;
            TypedBoardIdentyfier = boardIdentyfier;
            RelativeAddress = GetRelativeAddress(address);
        }

        [ProtoMember(Tags.Address)]
        public virtual string Address { get; private set; }

        /// <summary>
        /// Recomputed on each read from the typed board.
        /// </summary>
        public virtual string BoardIdentyfier => TypedBoardIdentyfier.ToString();

        [ProtoMember(Tags.ChannelNumber)]
        public virtual int ChannelNumber { get; private set; }

        [ProtoMember(Tags.NodeNumber)]
        public virtual int NodeNumber { get; private set; }

        /// <summary>
        /// Only this property has a public setter, and each constructor overwrites it from the
        /// address.
        /// </summary>
        [ProtoMember(Tags.RelativeAddress)]
        public virtual string RelativeAddress { get; set; }

        [ProtoMember(Tags.TypedBoardIdentyfier)]
        public virtual OpcBoardIdentyfier TypedBoardIdentyfier { get; private set; }

        [Conditional("DEBUG")]
        public static void AssertFormat(string address)
        {
        }

        public static bool IsInOpcAddressFormat(string address)
        {
            return OpcAddressRegex.IsMatch(address);
        }

        public static OpcAddress Parse(string rawAddress)
        {
            if (!TryParse(rawAddress, out OpcAddress result))
            {
                // nameof yields the text "rawAddress", which is passed as the exception message.
                throw new ArgumentException(nameof(rawAddress));
            }

            return result;
        }

        public static bool TryParse(string rawAddress, out OpcAddress opcAddress)
        {
            return TryParseInternal(rawAddress, out opcAddress, "^opc://(?<col_board_id>.+)/(?<col_path>ETHERNET_IP.+)$");
        }

        public static bool TryParseParameter(string rawAddress, out OpcAddress opcAddress)
        {
            return TryParseInternal(rawAddress, out opcAddress, "(?<col_path>opc://(?<col_board_id>.*)/ETHERNET_IP.*)");
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            // The GetType comparison means a subclass instance never equals a base instance with
            // the same values.
            if (obj == null || (obj.GetType() != GetType() || !TypedBoardIdentyfier.Equals(((OpcAddress)obj).TypedBoardIdentyfier)))
            {
                return false;
            }

            return string.Equals(Address, ((OpcAddress)obj).Address);
        }

        /// <summary>
        /// The address the OPC server reads: its braced "{channel}{node}item" form.
        /// </summary>
        public virtual string GetFullAddress() => $"{{{ChannelNumber}}}{{{NodeNumber}}}{Address}";

        public virtual string GetFullRelativeAddress()
        {
            // A blank board becomes empty; a non-blank RelativeAddress wins, otherwise Address,
            // otherwise empty; no separator is inserted between the two parts.
            return string.Format("opc://{0}{1}", string.IsNullOrWhiteSpace(BoardIdentyfier) ? "" : BoardIdentyfier, !string.IsNullOrWhiteSpace(RelativeAddress) ? RelativeAddress : string.IsNullOrWhiteSpace(Address) ? "" : Address);
        }

        /// <summary>
        /// Hashing uses Address, which Equals also compares, so equal addresses share a hash code.
        /// </summary>
        public override int GetHashCode() => Address?.GetHashCode() ?? 0;

        public virtual OpcAddress Suffix(string suffix)
        {
            // Goes through the string constructor, so the board string is parsed again and
            // RelativeAddress is recomputed from the longer address; a value set directly on
            // RelativeAddress is not carried over.
            return new OpcAddress(BoardIdentyfier, $"{Address}{suffix}", ChannelNumber, NodeNumber);
        }

        public virtual OpcAddress ToOpcFormat(IChannelInfo channelInfo)
        {
            // The instance is already in OPC form, so it is returned unchanged.
            return this;
        }

        public override string ToString()
        {
            // Unlike GetFullRelativeAddress, this always uses Address and does not blank a
            // whitespace board.
            return string.Format("opc://{0}{1}", BoardIdentyfier, Address);
        }

        private static bool TryParseInternal(string rawAddress, out OpcAddress opcAddress, string addressFormat)
        {
            // A null rawAddress throws from Regex.IsMatch rather than returning false.
            if (!OpcAddressRegex.IsMatch(rawAddress))
            {
                opcAddress = null;
                return false;
            }
            GroupCollection groups = OpcAddressRegex.Match(rawAddress).Groups;
            // Matching uses OpcAddressRegex; the address is the captured path followed by
            // "col_path_suffix". That group is not defined in OpcAddressRegex, so it always gives
            // an empty string.
            string boardIdentyfier = $"router://{groups["col_board_id"]}:{groups["col_board_id_migration"]}";
            string address = string.Concat(groups["col_path"].Value, groups["col_path_suffix"].Value);
            // The regex only guarantees digits in the migration group; a board id that is not
            // numeric or a value beyond Int32 makes the parse fail.
            if (!int.TryParse(groups["col_board_id"].Value, out int channelNumber) || !int.TryParse(groups["col_board_id_migration"].Value, out int nodeNumber))
            {
                opcAddress = null;
                return false;
            }
            opcAddress = new OpcAddress(boardIdentyfier, address, channelNumber, nodeNumber);
            return true;
        }

        private string GetRelativeAddress(string address)
        {
            if (RelativeAddressRegex.IsMatch(address))
            {
                return RelativeAddressRegex.Match(address).Groups["excl_port_chan"].Value;
            }
            return string.Empty;
        }

        static OpcAddress()
        {
            RelativeAddressRegex = new Regex("^opc://(?<drive_id>.*)/(?<excl_port_chan>ETHERNET_IP)/.*", RegexOptions.Singleline);
            // The board part excludes colons and whitespace, and the part after the colon must be
            // digits. The path must start "ETHERNET_IP/" and have at least one character after the
            // slash.
            OpcAddressRegex = new Regex("^opc://(?<col_board_id>[^:\\s]+):(?<col_board_id_migration>\\d+)/(?<col_path>ETHERNET_IP/.+)$", RegexOptions.Singleline);
        }
    }
}
