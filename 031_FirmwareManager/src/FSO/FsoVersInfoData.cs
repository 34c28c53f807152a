using System.Linq;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FSO {
    /// <summary>
    /// Holds the 38-byte version header read from the start of a firmware image; two instances are
    /// equal only when every field, including the product data bytes, matches.
    /// </summary>
    public class FsoVersInfoData
    {

        #region private Variables

        /// <summary>
        /// Size of the product data block: 0x16 is 22 bytes, stored at offsets 4 to 25 of the
        /// header.
        /// </summary>
        public const uint LenMrpData = 0x16;

        private uint _lansara;
        private ushort _fpgaType;
        private ushort _fpgaVers;
        private byte[] _mrpData;
        private uint _swId;
        private uint _swVers;

        #endregion
        #region c'tor

        [MethodImpl(MethodImplOptions.NoInlining)] public FsoVersInfoData() {
            // Starts with a zero-filled block of the fixed length, so a new instance never has a
            // null MrpData unless a caller sets one.
            _mrpData = new byte[LenMrpData];
        }

        #endregion
        #region public Properties

        /// <summary>Gets or sets the LANSARA.</summary>
        /// <value>The LANSARA.</value>
        public uint Lansara { [MethodImpl(MethodImplOptions.NoInlining)] get => _lansara;
            [MethodImpl(MethodImplOptions.NoInlining)] set => _lansara = value;
        }

        /// <summary>Gets or sets the FPGA tpy</summary>
        /// <value>The type of the FPGA.</value>
        public ushort FpgaType { [MethodImpl(MethodImplOptions.NoInlining)] get => _fpgaType;
            [MethodImpl(MethodImplOptions.NoInlining)] set => _fpgaType = value;
        }

        /// <summary>Gets or sets the FPGA vers</summary>
        /// <value>The FPGA vers.</value>
        public ushort FpgaVers { [MethodImpl(MethodImplOptions.NoInlining)] get => _fpgaVers;
            [MethodImpl(MethodImplOptions.NoInlining)] set => _fpgaVers = value;
        }

        /// <summary>
        ///     Returns the FPGA version as a hexadecimal string.
        /// </summary>
        /// <value>The FPGA vers string.</value>
        public string FpgaVersString { [MethodImpl(MethodImplOptions.NoInlining)] get => FpgaVers.ToString("X2");
        }

        /// <summary>Gets or sets the MRP data.</summary>
        /// <value>The MRP data.</value>
        public byte[] MrpData { [MethodImpl(MethodImplOptions.NoInlining)] get => _mrpData;
            [MethodImpl(MethodImplOptions.NoInlining)] set => _mrpData = value;
        }

        /// <summary>Gets or properties the sw identifier.</summary>
        /// <value>The software identifier.</value>
        public uint SwId { [MethodImpl(MethodImplOptions.NoInlining)] get => _swId;
            [MethodImpl(MethodImplOptions.NoInlining)] set => _swId = value;
        }

        /// <summary>Gets or prperties the sw vers.</summary>
        /// <value>The software vers.</value>
        public uint SwVers { [MethodImpl(MethodImplOptions.NoInlining)] get => _swVers;
            [MethodImpl(MethodImplOptions.NoInlining)] set => _swVers = value;
        }

        /// <summary>
        ///      Returns the SW version in format major.submajor.submain.subsub<br />
        ///      byte3 is the major version, byte2 is the sub-major, byte1 is sub-main, byte0 is sub-sub
        /// </summary>
        /// <value>The software version string.</value>
        public string SwVersString { [MethodImpl(MethodImplOptions.NoInlining)] get {
                uint major;
                uint subMajor;

                // Each byte becomes one part, most significant first; for example 0x01020A05 gives
                // major 1, sub-major 2, sub-main 10, sub-sub 5.
                major = (SwVers >> 24) & 0xFF;
                subMajor = (SwVers >> 16) & 0xFF;
                var subMain = (SwVers >> 8) & 0xFF;
                var subSub = SwVers & 0xFF;

                return major.ToString().PadLeft(3, '0') + "." + subMajor.ToString().PadLeft(3, '0') + "." +
                       subMain.ToString().PadLeft(3, '0') + "." + subSub.ToString().PadLeft(3, '0');
            }
        }

        #endregion
        #region public Methods

        /// <summary>Determines whether the specified <see cref="T:System.Object"></see> is equal to this instance.</summary>
        /// <param name="obj">The <see cref="T:System.Object"></see> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="T:System.Object"></see> is equal to this instance; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public override bool Equals(object obj) {
            var item = obj as FsoVersInfoData;

            if (item == null) {
                return false;
            }

            // A null MrpData on either side makes the headers unequal, even if both are null.
            return SwId == item.SwId && SwVers == item.SwVers
                   && FpgaVers == item.FpgaVers && FpgaType == item.FpgaType
                   && MrpData != null && item.MrpData != null
                   && MrpData.SequenceEqual(item.MrpData) && Lansara == item.Lansara;
        }

        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public override int GetHashCode() {
            // FNV-1a style mixing over the fields. MrpData adds a hash of its byte contents, so two
            // equal headers with separate arrays hash the same.
            return unchecked((int) ((((((((((((2166136261U * 16777619) ^ (uint) Lansara.GetHashCode()) * 16777619) ^ (uint) SwId.GetHashCode()) * 16777619)
                              ^ (uint) SwVers.GetHashCode()) * 16777619) ^ (uint) FpgaVers.GetHashCode()) * 16777619)
                          ^ (uint) FpgaType.GetHashCode()) * 16777619) ^ (uint) (MrpData != null ? MrpData.Aggregate(17, (h, b) => unchecked(h * 31 + b)) : 0)));
        }

		#endregion
	}
}
