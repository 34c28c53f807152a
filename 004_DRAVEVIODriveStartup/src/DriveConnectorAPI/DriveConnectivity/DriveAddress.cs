using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using Core.Lib.Extensions;
using ProtoBuf;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    /// <summary>
    /// Implementation of the DriveAddress class.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [ProtoInclude(1000, typeof(ParameterAddress))]
    [TypeConverter(typeof(DriveAddressConverter))]
    public class DriveAddress : IAddress
    {
        /// <summary>
        /// Tags used by ProtoBuf for backwards compatibility.
        /// </summary>
        public class Tags
        {
            /// <summary>
            /// ProtoBuf <see cref="BoardIdentyfier"/> tag.
            /// </summary>
            public const int BoardIdentyfier = 1;

            /// <summary>
            /// ProtoBuf base tag for inherited members.
            /// </summary>
            public const int InheritedTags = 100;

            /// <summary>
            /// ProtoBuf <see cref="RelativeAddress"/> tag.
            /// </summary>
            public const int RelativeAddress = 2;

            /// <summary>
            /// ProtoBuf base tags from which derivered DriveAddress objects may legacy their inherited members.
            /// </summary>
            public class Inherited
            {
                /// <summary>
                /// ProtoBuf <see cref=" ParameterAddress"/> tag.
                /// </summary>
                public const int ParameterAddress = 1000;

                /// <summary>
                /// ProtoBuf <see cref="DriveAddress"/> tag.
                /// </summary>
                public const int InfoAddress = 1001;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveAddress" /> class.
        /// </summary>
        public DriveAddress()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveAddress" /> class.
        /// </summary>
        public DriveAddress(string boardType, string relativeAddress)
            : this()
        {
            // The values are stored as given; no validation happens here.
            BoardIdentyfier = boardType;
            RelativeAddress = relativeAddress;
        }


        /// <summary>
        /// Checks if the text is a valid drive address.
        /// </summary>
        /// <param name="text">The string containing the <see cref="DriveAddress"/> definition.</param>
        /// <returns>
        ///   <c>true</c> if drive address is valid, otherwise <c>false</c>.
        /// </returns>
        public static bool IsValid(string text)
        {
            // Null and empty text are rejected here, before Trim, which would fail on null.
            if (text.IsNullOrEmpty())
            {
                return false;
            }

            // Checks only the general drive pattern, while TryParse also accepts parameter
            // addresses, so the two can disagree.
            return DrivePatternDefinitions.DriveAddressValidator.IsMatch(text.Trim());
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(DriveAddress left, DriveAddress right)
        {
            // Uses the static object.Equals, which handles null on either side before calling the
            // virtual Equals.
            return !Equals(left, right);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(DriveAddress left, DriveAddress right)
        {
            // Two null operands compare equal; one null operand compares unequal.
            return Equals(left, right);
        }

        /// <summary>
        /// Parses and validates a drive address from <see cref="string"/>.
        /// </summary>
        /// <param name="address">The string containing the <see cref="DriveAddress"/> definition.</param>
        /// <returns>Parsed drive address.</returns>
        /// <exception cref="FormatException">The string has an invalid format.</exception>
        public static DriveAddress Parse(string address)
        {
            DriveAddress info;

            if (!TryParse(address, out info))
            {
                // The failing text is placed in front of the message resource; a null address adds
                // nothing to the message.
                throw new FormatException(address + StringResources.StringIsNotValidAddress);
            }

            return info;
        }

        public static string ToBoardIdentifier(int channelNumber, int nodeNumber)
        {
            // The channel number fills placeholder 0 and the node number placeholder 1 of the
            // resource format.
            return string.Format(StringResources.BoardIdentifier, channelNumber, nodeNumber);
        }

        /// <summary>
        /// Converts the given channel info and address to a OPC address.
        /// </summary>
        /// <param name="channelInfo">The channel information.</param>
        /// <param name="address">The address within the channel.</param>
        /// <returns>OPC formatted address.</returns>
        /// <exception cref="System.ArgumentNullException">channelInfo is null.</exception>
        public static OpcAddress ToOpcFormat(IChannelInfo channelInfo, string address)
        {
            if (channelInfo == null)
            {
                throw new ArgumentNullException(nameof(channelInfo));
            }


            // The board identifier comes from the channel info itself, while the instance overload
            // builds it from the channel and node numbers.
            return new OpcAddress(channelInfo.ToBoardIdentifier(), address, channelInfo.ChannelNumber,
                channelInfo.NodeNumber);
        }

        /// <summary>
        /// Tries to convert string to <see cref="DriveAddress"/>.
        /// </summary>
        /// <param name="text">The string containing the <see cref="DriveAddress"/> definition.</param>
        /// <param name="driveAddres">The drive address object.</param>
        /// <returns>If true, then the address was successfully converted.</returns>
        public static bool TryParse(string text, out DriveAddress driveAddres)
        {
            ParameterAddress address;

            if (text.IsNullOrEmpty())
            {
                driveAddres = null;
                return false;
            }

            // A parameter address takes precedence, so text matching both forms yields a
            // ParameterAddress, not a plain DriveAddress.
            if (ParameterAddress.TryParse(text, out address))
            {
                driveAddres = address;
                return true;
            }

            // Only reached when the text is neither null, empty nor a parameter address; the
            // general drive pattern is tried last.
            return TryInfoParse(text, out driveAddres);
        }

        /// <summary>
        /// Returns the hashcode of this object. 
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            // Multiplying by the prime 397 before the XOR keeps swapped values apart, so board "A"
            // with address "B" rarely hashes like board "B" with address "A". A null part
            // contributes 0.
            return ((BoardIdentyfier != null ? BoardIdentyfier.GetHashCode() : 0) * 397) ^
                   (RelativeAddress != null ? RelativeAddress.GetHashCode() : 0);
        }

        /// <summary>
        /// Converts format of this address with given nodes to OPC formatted address.
        /// </summary>
        /// <param name="channelNumber">The channel number</param>
        /// <param name="nodeNumber">The node number</param>
        /// <returns>OPC formatted drive address</returns>
        public virtual OpcAddress ToOpcFormat(int channelNumber, int nodeNumber)
        {
            // The stored BoardIdentyfier is not used; the board part is always rebuilt from the
            // channel and node numbers.
            return new OpcAddress(ToBoardIdentifier(channelNumber, nodeNumber), RelativeAddress, channelNumber,
                nodeNumber);
        }

        /// <summary>
        /// Converts format of this address from given channel info object to OPC formatted address.
        /// </summary>
        /// <param name="channelInfo">The channel information.</param>
        /// <returns>OPC formatted drive address</returns>
        public virtual OpcAddress ToOpcFormat(IChannelInfo channelInfo)
        {
            if (channelInfo == null)
            {
                throw new ArgumentNullException(nameof(channelInfo));
            }

            // Passes the channel and node numbers to the virtual overload, so a derived override
            // applies here too.
            return ToOpcFormat(channelInfo.ChannelNumber, channelInfo.NodeNumber);
        }

        /// <summary>
        /// Returns the string value of drive address object
        /// </summary>
        /// <returns>string value of drive address object</returns>
        public override string ToString()
        {
            // BoardIdentyfier fills placeholder 0 and RelativeAddress placeholder 1 of the
            // resource format.
            return String.Format(StringResources.DriveAddressString, BoardIdentyfier, RelativeAddress);
        }

        /// <summary>
        /// Tries to convert string to <see cref="DriveAddress"/>.
        /// </summary>
        /// <param name="o">The given string.</param>
        /// <param name="p">The result object.</param>
        /// <returns>If true, then the address was successfully converted.</returns>
        private static bool TryInfoParse(object o, out DriveAddress p)
        {
            // The text is trimmed before matching, so surrounding whitespace never makes an
            // address invalid.
            Match match = DrivePatternDefinitions.DriveAddressValidator.Match(((string) o).Trim());

            if (!match.Success)
            {
                p = null;
                return false;
            }

            // Only the named board type and address groups are kept; any other part of the match
            // is dropped.
            p = new DriveAddress(match.Groups[DrivePatternDefinitions.Groups.BoardType].Value,
                match.Groups[DrivePatternDefinitions.Groups.Addr].Value);
            return true;
        }

        /// <summary>
        /// Gets or sets the board type.
        /// </summary>
        /// <value>
        /// The board type.
        /// </value>
        [ProtoMember(Tags.BoardIdentyfier)]
        public virtual string BoardIdentyfier { get; set; }

        /// <summary>
        /// Gets or sets the relative address.
        /// </summary>
        /// <value>The relative address.</value>
        [ProtoMember(Tags.RelativeAddress)]
        public virtual string RelativeAddress { get; set; }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal 
        /// to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type check, not "is", keeps the test symmetric: a ParameterAddress never
            // equals a plain DriveAddress with the same board and address.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            return Equals((DriveAddress) obj);
        }

        /// <summary>
        /// Determines whether the specified <see cref="DriveAddress" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The drive address to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="DriveAddress" /> is equal 
        /// to this instance; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool Equals(DriveAddress other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals treats two null parts as equal and compares strings by
            // value, case-sensitively.
            return Equals(other.BoardIdentyfier, BoardIdentyfier) && Equals(other.RelativeAddress, RelativeAddress);
        }
    }
}
