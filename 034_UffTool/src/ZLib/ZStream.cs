/*
 * Mirrors zlib's z_stream for native calls, with sequential layout packed to four bytes. It holds
 * input and output pointers with their remaining and total byte counts, and the running adler
 * checksum.
 */
namespace UffTool.ZLib
{
    using System;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Sequential, Pack=4)]
    internal struct ZStream
    {
        public IntPtr next_in;
        public uint avail_in;
        public uint total_in;
        public IntPtr next_out;
        public uint avail_out;
        public uint total_out;
        [MarshalAs(UnmanagedType.LPStr)]
        private string msg;
        private uint state;
        private uint zalloc;
        private uint zfree;
        private uint opaque;
        private int data_type;
        public uint adler;
        private uint reserved;
    }
}
