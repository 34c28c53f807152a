/*
 * Returns the larger of two integers, so 3.Max(7) and 7.Max(3) both yield 7, and equal values
 * return max.
 */
using System.Runtime.CompilerServices;
namespace DRAVEVIO.DriveStartup.Utils.Extensions.IntegerExtensions
{
    public static class IntegerExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Max(this int integer, int max)
        {
            if (integer > max)
            {
                return integer;
            }
            return max;
        }
    }
}
