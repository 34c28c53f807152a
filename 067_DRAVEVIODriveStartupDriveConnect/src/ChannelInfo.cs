/*
 * Holds the identity and state reported for one drive channel behind IChannelInfo, with value
 * equality over every property. The identity fields (name, channel and node numbers, dongle id,
 * software version, platform) have internal setters, so only this assembly fills them in. Board
 * type, drive type, status, channel status and the display-format decoder and encoder stay
 * publicly settable. Equals and GetHashCode are paired so instances can serve as dictionary or set
 * keys: the hash uses only channel and node numbers, which Equals also compares, so equal
 * instances always hash alike.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    #region Using Directives
    using System;
    #endregion

    public class ChannelInfo : IChannelInfo
    {
        private BoardPlatformType _boardPlatform;
        private string _boardType;
        private int _channelNumber;
        private ChannelStatus _channelStatus;
        private IDisplayFormatDecoder _displayFormatDecoder;
        private IDisplayFormatEncoder _displayFormatEncoder;
        private string _dongleId;
        private string _driveType;
        private string _name;
        private int _nodeNumber;
        private string _softwareVersion;
        private int _status;

        public ChannelInfo(string name)
        {
            Name = name;
            // Every new channel starts on the DRAVEVIO_Drive platform; only code in the same
            // assembly can change it afterwards.
            BoardPlatform = BoardPlatformType.DRAVEVIO_Drive;
        }

        #region IChannelInfo implementations
        public BoardPlatformType BoardPlatform
        {
            get => _boardPlatform;
            internal set => _boardPlatform = value;
        }

        public string BoardType
        {
            get => this._boardType;
            set => this._boardType = value;
        }

        public int ChannelNumber
        {
            get => _channelNumber;
            internal set => _channelNumber = value;
        }

        public ChannelStatus ChannelStatus
        {
            get => _channelStatus;
            set => _channelStatus = value;
        }

        public IDisplayFormatDecoder DisplayFormatDecoder
        {
            get => _displayFormatDecoder;
            set => _displayFormatDecoder = value;
        }

        public IDisplayFormatEncoder DisplayFormatEncoder
        {
            get => _displayFormatEncoder;
            set => _displayFormatEncoder = value;
        }

        public string DongleId
        {
            get => this._dongleId;
            internal set => this._dongleId = value;
        }

        public string DriveType
        {
            get => _driveType;
            set => _driveType = value;
        }

        public string Name
        {
            get => this._name;
            internal set => this._name = value;
        }

        public int NodeNumber
        {
            get => this._nodeNumber;
            internal set => this._nodeNumber = value;
        }

        public string SoftwareVersion
        {
            get => this._softwareVersion;
            internal set => this._softwareVersion = value;
        }

        public int Status
        {
            get => _status;
            set => _status = value;
        }
        #endregion IChannelInfo implementations

        #region Object Overrides
        /// <summary>
        /// Requires the exact same runtime type, so a subclass instance never equals a plain
        /// ChannelInfo. Strings compare ordinally, and two nulls count as equal. The decoder and
        /// encoder are interface-typed, so == compares them by reference: two channels holding
        /// equivalent but distinct coder objects are unequal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            ChannelInfo rhs;
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            rhs = obj as ChannelInfo;
            if (rhs == null)
                return false;
            return BoardPlatform == rhs.BoardPlatform &&
                   String.CompareOrdinal(BoardType, rhs.BoardType) == 0 &&
                   (ChannelNumber == rhs.ChannelNumber) &&
                   ChannelStatus == rhs.ChannelStatus &&
                   String.CompareOrdinal(DongleId, rhs.DongleId) == 0 &&
                   String.CompareOrdinal(DriveType, rhs.DriveType) == 0 &&
                   String.CompareOrdinal(Name, rhs.Name) == 0 &&
                   NodeNumber == rhs.NodeNumber &&
                   String.CompareOrdinal(SoftwareVersion, rhs.SoftwareVersion) == 0 &&
                    Status == rhs.Status &&
                    DisplayFormatDecoder == rhs.DisplayFormatDecoder &&
                    DisplayFormatEncoder == rhs.DisplayFormatEncoder;
        }

        public override int GetHashCode()
        {
            // Example: channel 3 and node 5 give RotateLeft(3, 2) = 12, then 12 ^ 5 = 9. Channel 5
            // and node 3 give 20 ^ 3 = 23. Rotating the channel number keeps these swapped pairs
            // from colliding, as they would under a plain XOR.
            return (RotateLeft(ChannelNumber.GetHashCode(), 2) ^ NodeNumber.GetHashCode());
        }
        #endregion Object Overrides

        public bool IsEmpty()
        {
            // A channel whose software version is null or empty counts as empty; no other property
            // is checked.
            return string.IsNullOrEmpty(SoftwareVersion);
        }

        public string ToBoardIdentifier()
        {
            // The identifier depends only on the channel and node numbers.
            return DriveAddress.ToBoardIdentifier(ChannelNumber, NodeNumber);
        }

        public override string ToString()
        {
            // Name fills placeholder 0 and BoardType fills placeholder 1 of the resource format
            // string.
            return String.Format(Strings.ChannelEntryFormat, Name, BoardType);
        }

        private Int32 RotateLeft(Int32 value, Int32 count)
        {
            // Masking keeps the shift count in 0..31. The int is reinterpreted as a uint so the
            // right shift fills with zeros rather than the sign bit. For example, value 3 and
            // count 2 give rot = 3 >> 30 = 0, and the result is 3 << 2 = 12.
            count = count & 0x1F;
            var b = BitConverter.GetBytes(value);
            var rev = BitConverter.ToUInt32(b, 0);
            var rot = (rev >> (32 - count));
            return (BitConverter.ToInt32(BitConverter.GetBytes((uint)((rev << count) | rot)), 0));
        }
    }
}
