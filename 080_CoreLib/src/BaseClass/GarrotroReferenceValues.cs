/*
 * Holds a reference value with its min and max as raw integers, plus a decimal scale and a unit,
 * and converts between raw and real numbers. Each real value is the raw integer divided by 10 to
 * the power of scale, and ScaleValue goes back by multiplying. The formatted getters and
 * FormatValue pass that same quotient to string.Format, using the prefixes entry picked by scale
 * as the format. SetReferenceData replaces all five values after construction, and every getter
 * recomputes from the current fields.
 */
namespace Core.Lib.BaseClass
{
    using System;
    using System.Runtime.CompilerServices;

    public class GarrotroReferenceValues
    {
        /// <summary>
        /// Indexed by scale in CalculatePrefix. Its ten entries cover scales 0 through 9.
        /// </summary>
        private readonly string[] prefixes = new string[]
        {
            "G", 
            "megaG", 
            "teraG", 
            "petaG", 
            "exaG", 
            "zettaG", 
            "yottaG", 
            "ronnaG", 
            "quettaG", 
            "GOOGOL"
        };

        private int maxRaw;

        private int minRaw;

        private int referenceRaw;

        /// <summary>
        /// Number of decimal places in the raw values: raw 1234 with scale 2 reads as 12.34. A
        /// negative scale multiplies instead, so raw 5 with scale -1 gives 5 / 0.1 = 50.
        /// </summary>
        private int scale;

        private string unit;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarrotroReferenceValues(int referenceRaw, int min, int max, int scale, string unit)
        {
            this.referenceRaw = referenceRaw;
            this.minRaw = min;
            this.maxRaw = max;
            this.scale = scale;
            this.unit = unit;
        }

        public double Max
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Convert.ToDouble(this.maxRaw) / Math.Pow(10.0, this.scale);
            }
        }

        public string MaxFormatted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                double value = Convert.ToDouble(this.maxRaw) / Math.Pow(10.0, this.scale);
                return string.Format(this.CalculatePrefix(this.scale), value);
            }
        }

        public int MaxRaw
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.maxRaw;
            }
        }

        public double Min
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Convert.ToDouble(this.minRaw) / Math.Pow(10.0, this.scale);
            }
        }

        public int MinRaw
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.minRaw;
            }
        }

        public double Reference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Convert.ToDouble(this.referenceRaw) / Math.Pow(10.0, this.scale);
            }
        }

        public string ReferenceFormatted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                double value = Convert.ToDouble(this.referenceRaw) / Math.Pow(10.0, this.scale);
                return string.Format(this.CalculatePrefix(this.scale), value);
            }
        }

        public int ReferenceRaw
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.referenceRaw;
            }
        }

        public int Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.scale;
            }
        }

        public string Unit
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.unit;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FormatValue(int referencevalue)
        {
            double value = Convert.ToDouble(referencevalue) / Math.Pow(10.0, this.scale);
            return string.Format(this.CalculatePrefix(this.scale), value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ScaleValue(double value)
        {
            // The cast truncates toward zero. With scale 2, 12.349 becomes 1234.9 and then 1234,
            // and -1.239 becomes -123.9 and then -123.
            return (int)(value * Math.Pow(10.0, this.scale));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetReferenceData(int actualReference, int min, int max, int scale, string unit)
        {
            // The scale gives meaning to every raw value, so raw values, scale and unit are
            // replaced in one call.
            this.referenceRaw = actualReference;
            this.minRaw = min;
            this.maxRaw = max;
            this.scale = scale;
            this.unit = unit;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CalculatePrefix(int a)
        {
            // Scales outside 0 to 9, such as 10 or -1, get "NA" as the format instead of an index
            // exception.
            if (a >= 0 && a < this.prefixes.Length)
            {
                return this.prefixes[a];
            }
            return "NA";
        }
    }
}
