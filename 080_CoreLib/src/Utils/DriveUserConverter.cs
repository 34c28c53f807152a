using System;
using System.Text;

namespace Core.Lib.Utils
{
    public static class DriveUserConverter
    {
        /// <summary>
        /// Returns a 32-bit pattern, not always a numeric value. An int of -1 becomes bytes FF FF
        /// FF FF, which gives 4294967295. A short of -2 is sign-extended to give 4294967294. A
        /// float returns its IEEE bits, so 1.0f gives 1065353216.
        /// </summary>
        public static UInt32 ConvertToUInt32(this object value)
        {
            if (value == null) return 0;

            if(value.GetType() == typeof(double))
            {
                // Convert.ToInt64 rounds half to even, so 2.5 becomes 2. Values outside the Int64
                // range throw OverflowException, and this branch does not catch it.
                var val = Convert.ToInt64(value);
                var lval = BitConverter.GetBytes(val);
                // On a little-endian machine, offset 0 holds the low 32 bits of the Int64.
                return BitConverter.ToUInt32(lval, 0);
            }
            else if(value.GetType() == typeof(int))
            {
                var val = Convert.ToInt32(value);
                var lval = BitConverter.GetBytes(val);
                return BitConverter.ToUInt32(lval, 0);
            }
            else if(value.GetType() == typeof(float))
            {
                float val = Convert.ToSingle(value);
                var lval = BitConverter.GetBytes(val);
                return BitConverter.ToUInt32(lval, 0);
            }
            else if(value.GetType() == typeof(short))
            {
                var val = Convert.ToInt32(value);
                var lval = BitConverter.GetBytes(val);
                return BitConverter.ToUInt32(lval, 0);
            }
            else
            {
                try
                {
                    // 可能是标准byte或者其他类型直接强制转换就行了
                    return Convert.ToUInt32(value);
                }
                catch(Exception ex)
                {
                    // Negative, out-of-range or non-convertible values fall back to 0 after
                    // logging.
                    Core.Lib.BaseClass.Logger.Instance.Error("[UInt32 Convert OtherClass]" + ex.Message);
                    return 0;
                }
            }
        }
    }
}
