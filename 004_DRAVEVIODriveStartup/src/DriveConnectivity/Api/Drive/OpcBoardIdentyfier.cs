/*
 * Identifies a drive board by a channel and node number pair, with None (-1/-1) meaning nothing is
 * connected. Parse and IsValid read "64/2"-style text through one shared pattern, and ToString
 * writes the same form back. Equality and hashing use only the two numbers, which are protobuf
 * members.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using ProtoBuf;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    [Serializable]
    [ProtoContract]
    public class OpcBoardIdentyfier : IEquatable<OpcBoardIdentyfier>
    {
        /// <summary>
        /// predefined board if which indicates that there is nothing connected 
        /// </summary>
        public static OpcBoardIdentyfier None = new OpcBoardIdentyfier(-1, -1);

        public OpcBoardIdentyfier()
        {
        }

        public OpcBoardIdentyfier(int channelNumber, int nodeNumber)
        {
            this.ChannelNumber = channelNumber;
            this.NodeNumber = nodeNumber;
        }
        [ProtoMember(Tags.ChannelNumber)]
        public virtual int ChannelNumber { get; private set; }

        /// <summary>
        /// False when either number is -1, so a pair with only one -1 half also counts as not
        /// existing, while other negative values count as existing.
        /// </summary>
        public virtual bool IsExisiting
        {
            get { return this.ChannelNumber != -1 && this.NodeNumber != -1; }
        }

        [ProtoMember(Tags.NodeNumber)]
        public virtual int NodeNumber { get; private set; }

        /// <summary>
        /// Check if string is valid OpcBoardIdentyfier
        /// </summary>
        /// <param name="identyfier">string like 64/2</param>
        /// <returns>true if valid otherwise false</returns>
        public static bool IsValid(string identyfier)
        {
            return Regex.IsMatch(identyfier, DRAVEVIO.CommonUtils.DriveConnectivityRegexes.OPCBoardChannelNodeString);
        }

        /// <summary>
        ///  Parse string onto OpcBoardIdentyfier
        /// </summary>
        /// <param name="identyfier">string like 64/2</param>
        /// <returns>instance of OpcBoardIdentyfier</returns>
        public static OpcBoardIdentyfier Parse(string identyfier)
        {
            if (identyfier == null)
            {
                throw new ArgumentNullException(nameof(identyfier));
            }

            Match matches = Regex.Match(identyfier, DRAVEVIO.CommonUtils.DriveConnectivityRegexes.OPCBoardChannelNodeString);

            if (!matches.Success)
            {
                throw new ArgumentException(@"Given string does not match OpcBoard format (<ChanneNo>/<NodeNo>)", nameof(identyfier));
            }

            return new OpcBoardIdentyfier(int.Parse(matches.Groups["channel"].Value.Trim()), int.Parse(matches.Groups["node"].Value.Trim()));
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Any object that is not a board becomes null here, and the typed overload returns
            // false for it.
            var other = obj as OpcBoardIdentyfier;
            return this.Equals(other);
        }

        public virtual bool Equals(OpcBoardIdentyfier other)
        {
            if (other == null)
            {
                return false;
            }

            return this.ChannelNumber == other.ChannelNumber && this.NodeNumber == other.NodeNumber;
        }

        public override int GetHashCode()
        {
            // Rotating the channel hash by two bits keeps swapped pairs apart: 1/2 gives 4^2=6,
            // while 2/1 gives 8^1=9.
            return RotateLeft(this.ChannelNumber.GetHashCode(), 2) ^ this.NodeNumber.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format($@"{this.ChannelNumber}/{this.NodeNumber}");
        }

        private int RotateLeft(int o, int p)
        {
            // Folds any shift into 0–31; for p=0 the right shift is by 32, which C# masks to 0, so
            // the value is ORed with itself and comes back unchanged.
            p = (((p % 32) + 32) % 32);
            // The byte round trip reinterprets the int as a uint, so the right shift is logical
            // and fills with zeros, not sign bits.
            uint convertedInput = (uint)BitConverter.ToInt32(BitConverter.GetBytes(o), 0);

            uint rotatedByOffset = convertedInput >> 32 - p;
            return BitConverter.ToInt32(BitConverter.GetBytes(convertedInput << p | rotatedByOffset), 0);
        }

        /// <summary>
        /// These tags fix the protobuf field numbers; changing one stops data written earlier from
        /// reading back into the same property.
        /// </summary>
        public class Tags
        {
            public const int ChannelNumber = 1;
            public const int NodeNumber = 2;
        }
    }
}
