using System;
using System.Linq;
using System.Text.RegularExpressions;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using Core.Lib.Extensions;
using ProtoBuf;
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters
{
    [Serializable]
    [ProtoContract]
    public partial class ParameterAddress : DriveAddress, IComparable<ParameterAddress>
    {
        /// <summary>
        /// This text is put in front of the relative address in every OPC address built here, and
        /// between the board and group in ParameterForm.
        /// </summary>
        public const string ParameterInFix = "Par.";

        #region Constructor
        public ParameterAddress()
        {
        }
        #endregion

        #region Fileds

        private OpcAddress boardIdentyfierOpc;
        private int groupNumber;
        private int index;
        #endregion

        #region Properties

        /// <summary>
        /// Gets  the address in OPC format
        /// </summary>
        [ProtoMember(PATags.BoardIdentyfierOPC)]
        public virtual OpcAddress BoardIdentyfierOPC
        {
            get { return this.boardIdentyfierOpc; }
            set { this.boardIdentyfierOpc = value; }
        }

        [ProtoMember(PATags.GroupNumber)]
        public virtual int GroupNumber
        {
            get { return this.groupNumber; }
            // The setter is private, so the value changes only inside this class or through
            // protobuf-net deserialization.
            private set { this.groupNumber = value; }
        }

        [ProtoMember(PATags.Index)]
        public virtual int Index
        {
            get { return this.index; }
            private set { this.index = value; }
        }

        public virtual string ParameterForm
        {
            // With board "B", group 1 and index 2, this gives "BPar.1.2". There is no separator
            // between the board and the "Par." infix.
            get { return string.Format("{0}{1}{2}.{3}", this.BoardIdentyfier, ParameterInFix, this.GroupNumber, this.Index); }
        }

        public virtual string UnifiedForm
        {
            get { return string.Format("{0}.{1}.{2}", this.BoardIdentyfier, this.GroupNumber, this.Index); }
        }

        public virtual string IdentifierForm
        {
            get
            {
                string address = "";

                if (!string.IsNullOrWhiteSpace(BoardIdentyfier))
                {
                    // A board wrapped in braces, such as "{ch1}\{n1}", loses its outer two; any other
                    // board, such as the one-character "P" of a parsed address, is kept as it is.
                    // Null or whitespace leaves the board part empty.
                    address = BoardIdentyfier.StartsWith("{") && BoardIdentyfier.EndsWith("}") ? BoardIdentyfier.Substring(1, BoardIdentyfier.Length - 2) : BoardIdentyfier;
                }

                return string.Format("{0}.{1}.{2}", address, this.GroupNumber, this.Index);
            }
        }

        #endregion

        #region StaticMethods

        /// <summary>
        /// Determines whether the specified address string is valid.
        /// </summary>
        /// <param name="address">The address string.</param>
        /// <returns><c>true</c> if the specified address is valid; otherwise, <c>false</c>.
        /// <remarks>
        /// public void Test(string address)
        /// {
        ///      if(!ParameterAddress.IsValid(address))
        ///      {
        ///          //Show error to the user.
        ///          return;
        ///      }
        ///      var parAddress = ParameterAddress.Parse(address);
        ///      //Well formed address
        /// 
        /// }
        /// </remarks>
        public static bool IsValid(string address)
        {
            if (address.IsNullOrEmpty())
            {
                return false;
            }
            return DrivePatternDefinitions.ParameterAddressValidator.IsMatch(address);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="left">The left object to be compared.</param>
        /// <param name="right">The right object to be compared.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(ParameterAddress left, ParameterAddress right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="left">The left object to be compared.</param>
        /// <param name="right">The right object to be compared.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(ParameterAddress left, ParameterAddress right)
        {
            // This check also covers both sides being null, which counts as equal. The null check
            // below then only handles one side being null.
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            // The cast sends the call to the DriveAddress equality overload, so this operator is
            // not entered again. Equality is therefore whatever the base class defines.
            return left.Equals((DriveAddress)right);
        }

        /// <summary>
        /// Creates the parse.
        /// </summary>
        /// <param name="address">The address.</param>
        public static ParameterAddress Parse(string address)
        {
            ParameterAddress parameterAddress;
            if (!TryParse(address, out parameterAddress))
            {
                // The address text comes first, with no separator before the message.
                throw new FormatException(address + "Failed to be parse as ParameterAddress object");
            }
            return parameterAddress;
        }

        /// <summary>
        /// Gets the relative address from the given string.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="result">The result.</param>
        /// <returns><c>true</c> if the specified address was relative address; otherwise, <c>false</c>.</returns>
        public static bool TryParse(string address, out ParameterAddress result)
        {
            // Whitespace is removed before matching, but IsValid matches the raw text. A string
            // with spaces can therefore parse here yet fail IsValid.
            Match match = DrivePatternDefinitions.ParameterAddressValidator.Match(address.RemoveWhiteSpaces());

            if (!match.Success)
            {
                result = null;
                return false;
            }

            // int.Parse relies on the validator's groups capturing only numeric text. The
            // validator decides which inputs reach this point; its groups are the address (the
            // group number) and the name, whose leading digits are the index.
            int groupNumber = int.Parse(match.Groups[DrivePatternDefinitions.Groups.Addr].Value);

            string boardType = match.Groups[DrivePatternDefinitions.Groups.BoardType].Value;
            int index = int.Parse(Regex.Match(match.Groups[DrivePatternDefinitions.Groups.Name].Value, @"^\d+").Value);

            // The board part is taken from the BoardType group and passed to the constructor as
            // the board identifier.
            result = new ParameterAddress(groupNumber, index, boardType);
            return true;
        }
        #endregion

        #region IComparable<ParameterAddress> Members

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns> A value that indicates the relative order of the objects being compared.
        /// The return value has the following meanings:
        /// Value Meaning Less than zero This object is less than the <paramref name="other" /> parameter.
        /// Zero This object is equal to <paramref name="other" />.
        /// Greater than zero This object is greater than <paramref name="other" />.
        /// </returns>
        public virtual int CompareTo(ParameterAddress other)
        {
            // This is a text comparison of UnifiedForm, not a numeric one. Group "10" sorts before
            // group "2", and index 10 before index 9. Other must not be null, because its
            // UnifiedForm is read.
            return string.Compare(this.UnifiedForm, other.UnifiedForm, StringComparison.InvariantCulture);
        }
        #endregion

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Both this and GetHashCode defer to DriveAddress, so the == and != operators, Equals
            // and hashing follow the same base definition.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Converts to opcaddress.
        /// </summary>
        /// <param name="channelInfo">The channel information.</param>
        /// <returns>OPC String.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="channelInfo"/> is null.</exception>
        public override OpcAddress ToOpcFormat(IChannelInfo channelInfo)
        {
            // When the board identifier is itself a valid OPC board identifier, channelInfo is not
            // used and may be null. The null check applies only to the channel/node path.
            if (OpcBoardIdentyfier.IsValid(this.BoardIdentyfier))
            {
                return new OpcAddress(OpcBoardIdentyfier.Parse(this.BoardIdentyfier), ParameterInFix + this.RelativeAddress);
            }

            if (channelInfo == null)
            {
                throw new ArgumentNullException("channelInfo");
            }

            return
                new OpcAddress(
                    "{ch" + channelInfo.ChannelNumber + "}\\{n" + channelInfo.NodeNumber + "}",
                                                                          ParameterInFix + this.RelativeAddress,
                                                                          channelInfo.ChannelNumber,
                                                                          channelInfo.NodeNumber);
        }

        /// <summary>
        /// This always builds the address from the channel and node, even when the board identifier
        /// is an OPC identifier. It has no null check, so a null channelInfo throws when its
        /// members are read.
        /// </summary>
        public virtual OpcAddress ToOpcParameterFormat(IChannelInfo channelInfo)
        {
            return
                new OpcAddress(
                    "{ch" + channelInfo.ChannelNumber + "}\\{n" + channelInfo.NodeNumber + "}",
                                                                          ParameterInFix + this.RelativeAddress,
                                                                          channelInfo.ChannelNumber,
                                                                          channelInfo.NodeNumber);
        }
        /// <summary>
        /// Returns a <see cref="System.String" /> (id:P1.1) that represents the relative address in the specified addess format
        /// This format will use to separate the board, group number and parameter number.
        /// </summary>
        /// <returns>This <see cref="System.String" /> (id:P1.1) Unified form string representation this instance.</returns>
        public override string ToString()
        {
            // ToString and CompareTo both use UnifiedForm, so the displayed text is also the sort
            // key.
            return this.UnifiedForm;
        }

        /// <summary>
        /// form like P1.1 is returned; TWO digit group number is formatted.
        /// Reason for two digit formatting is to support history data import between old and new file structure
        /// TwoDigit search feature is supported only in DriveDetails api
        /// So to avoid code outside of this library referencing parameterInfo.ToUnifiedString(addressformat.Simple)
        /// use this libaray function
        /// If group number is three digit it has no effect since the format still uses string interpolation
        /// </summary>
        public virtual string ToUnifiedTwoDigitForm()
        {
            // The group is padded to at least two digits, so group 3 gives "03". Groups of three
            // or more digits are written unchanged, so 123 stays "123". The index is never padded.
            return $"{BoardIdentyfier}.{GroupNumber:00}.{Index}";
        }

        /// <summary>
        /// These numbers are the protobuf field tags for the members above. Changing or reusing one
        /// breaks reading of data that was already serialized.
        /// </summary>
        public class PATags
        {
            public const int BoardIdentyfierOPC = 101;
            public const int GroupNumber = 102;
            public const int Index = 103;
        }
    }
}
