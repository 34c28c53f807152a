/*
 * Holds a 64-bit item identifier as two 32-bit halves and converts implicitly to and from ulong.
 * Ordering compares the high half first, then the low half. In ordering and in ulong conversion a
 * null identifier counts as zero.
 */
using System;

namespace LocalizationEditor.DriveTextFileHandling
{
    public class ItemIdentifier : IComparable<ItemIdentifier>
    {
        private readonly uint high;
        private readonly uint low;

        public ItemIdentifier(ulong itemIdentifier)
        {
            low = ExtractLow(itemIdentifier);
            high = ExtractHigh(itemIdentifier);
        }

        public ItemIdentifier(uint low, uint high)
        {
            this.high = high;
            this.low = low;
        }

        public uint High => high;

        /// <summary>
        /// True only when the high half is nonzero, so any value up to uint.MaxValue counts as
        /// 32-bit.
        /// </summary>
        public bool Is64Bit => High != 0;

        public uint Low => low;

        /// <summary>
        /// Takes the top 8 bits of whichever half carries the value. For example,
        /// 0x0300000000000005 has High 0x03000000, giving Type 3, while 0x05000001 has High 0 and
        /// uses Low, giving Type 5.
        /// </summary>
        public ushort Type => Is64Bit ? (ushort) (High >> 24) : (ushort) (Low >> 24);

        public static ItemIdentifier FromUlong(ulong identifier)
        {
            return new ItemIdentifier(identifier);
        }

        public static implicit operator ItemIdentifier(ulong identifier)
        {
            return FromUlong(identifier);
        }

        public static implicit operator ulong(ItemIdentifier identifier)
        {
            return ToUlong(identifier);
        }

        public static bool operator !=(ItemIdentifier lhs, ItemIdentifier rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(ItemIdentifier lhs, ItemIdentifier rhs)
        {
            return Compare(lhs, rhs) < 0;
        }

        public static bool operator <=(ItemIdentifier lhs, ItemIdentifier rhs)
        {
            return Compare(lhs, rhs) <= 0;
        }

        public static bool operator ==(ItemIdentifier lhs, ItemIdentifier rhs)
        {
            // Uses lifted nullable comparison: two nulls are equal, but a null never equals a
            // non-null identifier, even one whose halves are zero.
            return (uint?) lhs?.High == rhs?.High && (uint?) lhs?.Low == rhs?.Low;
        }

        public static bool operator >(ItemIdentifier lhs, ItemIdentifier rhs)
        {
            return Compare(lhs, rhs) > 0;
        }

        public static bool operator >=(ItemIdentifier lhs, ItemIdentifier rhs)
        {
            return Compare(lhs, rhs) >= 0;
        }

        public static ItemIdentifier ToItemIdentifier(ulong identifier)
        {
            return FromUlong(identifier);
        }

        public static ulong ToUlong(ItemIdentifier identifier)
        {
            // The shifted high half fills bits 32–63 and the low half fills bits 0–31, so they
            // never overlap and the addition acts like a bitwise OR.
            return identifier == null ? 0 : ((ulong) identifier.High << 32) + identifier.Low;
        }

        public int CompareTo(ItemIdentifier other)
        {
            int comparer;

            // The high half decides unless it ties, so High 1, Low 0 sorts above High 0, Low
            // uint.MaxValue. A null other compares as zero.
            if ((comparer = High.CompareTo(other?.High ?? 0)) == 0)
                comparer = Low.CompareTo(other?.Low ?? 0);

            return comparer;
        }

        public override bool Equals(object obj)
        {
            return obj is ItemIdentifier other && this == other;
        }

        public override int GetHashCode()
        {
            return (unchecked(-168569421 * -1521134295 + High.GetHashCode()) * -1521134295) + Low.GetHashCode();
        }

        public override string ToString()
        {
            return ToUlong(this).ToString();
        }

        private static int Compare(object lhs, object rhs)
        {
            // Nulls become a zero identifier, so the relational operators accept null operands
            // without throwing.
            if (lhs == null) lhs = new ItemIdentifier(0);
            if (rhs == null) rhs = new ItemIdentifier(0);

            return ((ItemIdentifier) lhs).CompareTo(((ItemIdentifier) rhs));
        }

        private static uint ExtractHigh(ulong itemIdentifier)
        {
            // Shifts the top 32 bits down. The mask keeps the cast to exactly those bits.
            return (uint) ((itemIdentifier >> 32) & uint.MaxValue);
        }

        private static uint ExtractLow(ulong itemIdentifier)
        {
            return (uint) (uint.MaxValue & itemIdentifier);
        }
    }
}
