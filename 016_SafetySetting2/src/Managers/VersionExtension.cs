/*
 * Converts a 32-bit version number to four bytes and back, in the machine's byte order. It also
 * formats the version as a dotted string and bumps it by working on those bytes.
 */
using System;

namespace SafetySetting2.Managers
{
    static class VersionExtension
    {
        public static int DigitsAsVersion(byte[] digits)
        {
            // Fewer than four bytes gives 0, and any bytes after the fourth are ignored.
            if (digits.Length < 4)
                return 0;
            var src = new int[1];
            Buffer.BlockCopy(digits, 0, src, 0, 4);
            return src[0];
        }

        public static int IncreaseVersionNumber(this int version)
        {
            var digits = (byte[])version.VersionAsDigits();
            // Clears byte 0 and increments byte 1. At 255, byte 1 wraps to 0 and nothing carries
            // into byte 2.
            digits[0] = 0;
            digits[1]++;
            return DigitsAsVersion(digits);
        }

        public static byte[] VersionAsDigits(this int version)
        {
            var dst = new byte[4];
            Buffer.BlockCopy(new int[] { version }, 0, dst, 0, 4);
            return dst;
        }

        public static string VersionAsString(this int version)
        {
            string versionText = string.Empty;
            var number = (byte[])version.VersionAsDigits();
            for (var index = number.Length - 1; index >= 0; index--)
            {
                versionText = versionText + number[index].ToString();
                if (index > 0)
                    versionText = versionText + ".";
            }
            return versionText;
        }
    }
}
