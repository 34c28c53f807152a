/*
 * Holds the decoded fields of an FSO version record and provides display strings, value equality
 * and a matching hash code.
 */
using System.Linq;

namespace FirmwareManager.FSO
{
    public class FsoVersInfoData
    {
        /// <summary>
        /// Length of the MRP block in bytes; the parser uses it to slice the record, and the
        /// default array has this size.
        /// </summary>
        public const uint LenMrpData = 22;

        public byte[] MrpData { get; set; } = new byte[LenMrpData];

        public uint Lansara { get; set; }

        public ushort FpgaType { get; set; }

        public ushort FpgaVers { get; set; }

        /// <summary>
        /// Formats FpgaVers as four uppercase hex digits after a 0x prefix, so 26 becomes "0x001A".
        /// </summary>
        public string FpgaVersString => "0x" + FpgaVers.ToString("X4");

        public uint SwId { get; set; }

        public uint SwVers { get; set; }

        public string SwVersString
        {
            get
            {
                var firstByte = (byte)((SwVers >> 24) & 0xFF);
                var secondByte = (byte)((SwVers >> 16) & 0xFF);
                var thirdByte = (byte)((SwVers >> 8) & 0xFF);
                var fourthByte = (byte)(SwVers & 0xFF);

                return $"{firstByte.ToString().PadLeft(3, '0')}." +
                       $"{secondByte.ToString().PadLeft(3, '0')}." +
                       $"{thirdByte.ToString().PadLeft(3, '0')}." +
                       $"{fourthByte.ToString().PadLeft(3, '0')}";
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as FsoVersInfoData;
            if (other == null)
            {
                return false;
            }

            // Two instances are equal only when every numeric field matches and both MrpData
            // arrays are non-null with identical bytes; if either array is null, the instances are
            // unequal.
            if (Lansara != other.Lansara ||
                SwId != other.SwId ||
                SwVers != other.SwVers ||
                FpgaVers != other.FpgaVers ||
                FpgaType != other.FpgaType ||
                MrpData == null ||
                other.MrpData == null ||
                !MrpData.SequenceEqual(other.MrpData))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses FNV-1 style mixing: it starts from the 32-bit offset basis, multiplies by
                // the FNV prime and XORs in each field's hash, and unchecked lets the products
                // wrap. MrpData adds a rolling hash of its bytes with base 31, or 0 when null, so
                // instances that are equal also hash alike.
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ Lansara.GetHashCode();
                hash = (hash * 16777619) ^ SwId.GetHashCode();
                hash = (hash * 16777619) ^ SwVers.GetHashCode();
                hash = (hash * 16777619) ^ FpgaVers.GetHashCode();
                hash = (hash * 16777619) ^ FpgaType.GetHashCode();
                hash = (hash * 16777619) ^ (MrpData != null ? MrpData.Aggregate(0, (h, b) => unchecked(h * 31 + b)) : 0);
                return hash;
            }
        }
    }
}
