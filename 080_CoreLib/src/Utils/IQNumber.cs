/*
 * Stores a signed fixed-point number in a 32-bit word whose low Iq bits hold the fraction and
 * whose upper bits hold a two's-complement whole part, with Iq fixed at construction between 1 and
 * 31. SetValue parses decimal text or a double into that word and clamps the whole part to the
 * WholeMinimum and WholeMaximum limits. ToString turns the word back into a number formatted with
 * the per-Iq format from IQNumConsts, and GetDoubleValue parses that text. GetRawValue and
 * SetRawValue bypass conversion.
 */
using System;
using System.Runtime.CompilerServices;

namespace Core.Lib.Utils
{
    /// <summary>
    /// Represents an IQ decimal number.
    /// This is a proprietary format that differs from standard IQ format.
    /// This proprietary format is required to match the built in species dependent gains.
    /// </summary>
    public class IQNumber
    {
        /// <summary>
        /// Low Iq bits count the fraction in units of 1/2^Iq; the rest is the whole part; stays 0
        /// until set.
        /// </summary>
        private uint rawValue;
        private uint fractionalBits;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IQNumber(uint iq)
        {
            // Clamping to 1..31 keeps the shift counts used below, such as 32 - Iq and 1 << Iq,
            // inside 1..31.
            Iq = iq;
            if (Iq > 31u)
            {
                Iq = 31u;
            }
            if (Iq < 1u)
            {
                Iq = 1u;
            }
        }

        public uint Iq
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return fractionalBits;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                fractionalBits = value;
            }
        }

        /// <summary>
        /// The upper limit of the whole portion of the number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint WholeMaximum()
        {
            // For Iq = 16: 1 << 16 = 65536, halved to 32768, minus 1 gives 32767, the largest
            // positive whole part.
            return (uint)((1 << (32 - (int)Iq)) / 2 - 1);
        }

        /// <summary>
        /// The lower limit of the whole portion of the number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private uint WholeMinimum()
        {
            // Magnitude of the most negative whole part; for Iq = 16 it is 32768.
            return (uint)((1 << (32 - (int)Iq)) / 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetDoubleValue()
        {
            // The result is only as precise as the display format; a parse failure yields 0.
            var text = ToString();
            try
            {
                var value = Convert.ToDouble(text);
                return value;
            }
            catch
            {
                return 0f;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetRawValue()
        {
            return rawValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRawValue(uint value)
        {
            rawValue = value;
        }

        /// <summary>
        /// Convert a string representation of a number into the IQ number as a 32-bit unsigned integer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetValue(string s)
        {
            try
            {
                // Parsing uses the current culture; bad text, or a whole part too large for Int32,
                // throws and is reported as false.
                double value = Convert.ToDouble(s);
                double wholePart = value >= 0d ? Math.Floor(value) : Math.Ceiling(value);
                int wholeAbs = Convert.ToInt32(Math.Abs(wholePart));
                uint raw = BitConverter.ToUInt32(BitConverter.GetBytes(wholeAbs), 0);
                bool saturated = false;
                // A negative whole part at or past WholeMinimum is pinned and its fraction
                // dropped; a positive one above WholeMaximum is clamped but keeps its fraction.
                if (value < 0d && raw >= WholeMinimum())
                {
                    raw = WholeMinimum();
                    saturated = true;
                }
                else if (raw > WholeMaximum())
                {
                    raw = WholeMaximum();
                }

                raw <<= (int)Iq;
                if (value < 0d)
                {
                    raw = uint.MaxValue - raw + 1u;
                    value += wholeAbs;
                }
                else
                {
                    value -= wholeAbs;
                }

                uint fraction = 0u;
                if (!saturated)
                {
                    uint scale = 1u << (int)Iq;
                    // Convert.ToUInt32 rounds to nearest, so a fraction near 1 can reach scale;
                    // capping at scale - 1 stops it carrying into the whole part.
                    uint scaled = Convert.ToUInt32(Math.Abs(value) * scale);
                    if (scaled >= scale)
                    {
                        scaled = scale - 1u;
                    }
                    fraction = scaled;
                }

                if (value < 0d)
                {
                    // Trace for Iq = 16, "-1.5": whole 1 shifts to 0x10000, negates to 0xFFFF0000,
                    // fraction 0.5 gives 32768, leaving 0xFFFE8000, which is -1.5 * 65536.
                    raw -= fraction;
                }
                else
                {
                    raw += fraction;
                }

                SetRawValue(raw);
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetValue(double val)
        {
            try
            {
                // Formatting first rounds val to this Iq's display precision before the string
                // overload converts it.
                var format = IQNumConsts.IQDisplayFormat(Iq);
                var text = string.Format(format, val);
                SetValue(text);
            }
            catch
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Trace for Iq = 16, raw 0xFFFE8000: fraction is 32768, whole is (-98304 - 32768) >>
            // 16 = -2, the sign bit flips it to 2, and the last branch gives (2 - 0.5) * -1 =
            // -1.5.
            uint fractionMask = uint.MaxValue >> (32 - (int)Iq);
            int fraction = (int)(rawValue & fractionMask);
            int whole = (int)rawValue - fraction;
            whole >>= (int)Iq;
            double sign = 1d;
            uint scale = 1u << (int)Iq;
            double step = 1d / scale;
            if ((rawValue & 2147483648u) != 0u)
            {
                sign = -1d;
                whole = 0 - whole;
            }

            double result = whole;
            if (Iq == 31u && sign < 0d && whole == int.MinValue && fraction == 0)
            {
                result = sign;
            }
            else if (Iq == 1u && sign < 0d && whole == int.MinValue && fraction == 0)
            {
                result = sign * 1.073741824e+09;
            }
            else if (Iq == 1u && sign > 0d && whole == 2147483646 && fraction == 1)
            {
                result = 1.073741823e+09 + step * fraction;
            }
            else if (whole == int.MinValue && fraction == 0)
            {
                result = sign * (whole >> (int)Iq);
            }
            else
            {
                if (sign < 0d)
                {
                    result -= step * fraction;
                }
                else
                {
                    result += step * fraction;
                }
                result *= sign;
            }

            return string.Format(IQNumConsts.IQDisplayFormat(Iq), result);
        }
    }
}
