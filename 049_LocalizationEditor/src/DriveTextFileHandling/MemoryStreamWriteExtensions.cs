/*
 * Extension overloads that append integers or byte arrays to a MemoryStream. Integers are written
 * with BitConverter in the platform's native byte order. A null stream writes nothing.
 */
using System;
using System.IO;

namespace LocalizationEditor.DriveTextFileHandling
{
    public static class MemoryStreamWriteExtensions
    {
        public static void Write(this MemoryStream memoryStream, uint value)
        {
            memoryStream?.Write(BitConverter.GetBytes(value));
        }

        public static void Write(this MemoryStream memoryStream, ulong value)
        {
            memoryStream?.Write(BitConverter.GetBytes(value));
        }

        public static void Write(this MemoryStream memoryStream, ushort value)
        {
            memoryStream?.Write(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// A null stream or null array writes nothing instead of throwing.
        /// </summary>
        public static void Write(this MemoryStream memoryStream, byte[] bytes)
        {
            if (memoryStream == null || bytes == null) { return; }

            memoryStream?.Write(bytes, 0, bytes.Length);
        }
    }
}
