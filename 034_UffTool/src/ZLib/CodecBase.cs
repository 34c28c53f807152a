namespace UffTool.ZLib
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Shared part of the zlib codecs: the native stream, pinned input and output buffers, and
    /// the hand-over of each filled output buffer through DataAvailable.
    /// </summary>
    public abstract class CodecBase : Codec, IDisposable
    {
        protected const int kBufferSize = 16384;

        internal ZStream _ztream;

        private readonly byte[] _inBuffer = new byte[kBufferSize];
        private readonly byte[] _outBuffer = new byte[kBufferSize];
        private GCHandle _hInput;
        private GCHandle _hOutput;
        private uint _checksum;
        private bool _disposed;

        protected CodecBase()
        {
            _hInput = GCHandle.Alloc(_inBuffer, GCHandleType.Pinned);
            _hOutput = GCHandle.Alloc(_outBuffer, GCHandleType.Pinned);
            resetOutput();
        }

        ~CodecBase()
        {
            Dispose(false);
        }

        public event DataAvailableHandler DataAvailable;

        public uint Checksum => _checksum;

        public void Add(byte[] data)
        {
            Add(data, 0, data.Length);
        }

        public abstract void Add(byte[] data, int offset, int count);

        public abstract void Finish();

        /// <summary>
        /// Ends the native stream.
        /// </summary>
        protected abstract void CleanUp();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            CleanUp();
            _hInput.Free();
            _hOutput.Free();
            _disposed = true;
        }

        protected void setChecksum(uint value)
        {
            _checksum = value;
        }

        /// <summary>
        /// Puts count bytes from data[startIndex] into the input buffer; total_in then counts
        /// what the codec took of them.
        /// </summary>
        protected void copyInput(byte[] data, int startIndex, int count)
        {
            Array.Copy(data, startIndex, _inBuffer, 0, count);
            _ztream.next_in = _hInput.AddrOfPinnedObject();
            _ztream.avail_in = (uint)count;
            _ztream.total_in = 0;
        }

        protected void resetOutput()
        {
            _ztream.total_out = 0;
            _ztream.next_out = _hOutput.AddrOfPinnedObject();
            _ztream.avail_out = kBufferSize;
        }

        /// <summary>
        /// Hands on what the output buffer holds, if anything, and empties it.
        /// </summary>
        protected void OnDataAvailable()
        {
            int count = kBufferSize - (int)_ztream.avail_out;
            if (count > 0)
                DataAvailable?.Invoke(_outBuffer, 0, count);
            resetOutput();
        }
    }
}
