namespace Core.UserAuthentication
{
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Helper class for manipulating endianness.
    /// </summary>
    public sealed class AuthenticationDataEndianness
    {
        /// <summary>
        /// Returns an array of bytes from a value represented using big endian.
        /// </summary>
        /// <param name="value">The value to convert to as an array of bytes.</param>
        /// <returns>The endian encoded byte array.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetBigEndianBytes(ushort value)
        {
            // Most significant byte first, for example 0x1234 gives { 0x12, 0x34 }.
            return [
                (byte)((value >> 8) & 0xFF),
                (byte)(value & 0xFF)
            ];
        }

        /// <summary>
        /// Private constructor: the class is only used through its static members.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private AuthenticationDataEndianness()
        {

        }
    }
}
