/*
 * Compresses bytes through the native zlib calls of zlibwapi.dll into the pinned buffers of
 * CodecBase. Add feeds input in buffer-sized chunks and hands out each full output buffer through
 * DataAvailable; Finish flushes the rest, records the adler checksum and resets the stream, so the
 * same object can compress another stream until Dispose calls CleanUp.
 */
using System;
using System.Runtime.InteropServices;

namespace UffTool.ZLib
{
	/// <summary>
	/// zlib compressor, the counterpart of Inflater: its output is a zlib stream with the adler
	/// checksum at its end.
	/// </summary>
	public class Deflater : CodecBase
	{
		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl,CharSet=CharSet.Ansi)]
		private static extern int deflateInit_(ref ZStream strm, int level, string vs, int sz);
		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl)]
		private static extern int deflate(ref ZStream strm, int flush);
		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl)]
		private static extern int deflateReset(ref ZStream strm);
		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl)]
		private static extern int deflateEnd(ref ZStream strm);

		public Deflater(CompressLevel level)
		{
			// zlib checks the version string and the struct size it is given; a nonzero result
			// ends construction with an exception.
			if (deflateInit_(ref _ztream, (int)level, ZLibVersion, Marshal.SizeOf(typeof(ZStream))) != 0)
			{
				throw new Exception("Could not initialize the zlib deflater.");
			}
			resetOutput();
		}

		internal const string ZLibVersion = "1.2.11";

		public override void Add(byte[] data, int offset, int count)
		{
			if (data == null)
			{
				throw new ArgumentNullException();
			}
			if (offset < 0 || count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			if (offset + count > data.Length)
			{
				throw new ArgumentException();
			}
			int end = offset + count;
			while (offset < end)
			{
				// Example: 40000 bytes go in as 16384, 16384 and 7232.
				int chunk = Math.Min(end - offset, kBufferSize);
				copyInput(data, offset, chunk);
				offset += chunk;
				while (_ztream.avail_in > 0)
				{
					deflate(ref _ztream, (int)FlushTypes.None);
					// Only a full output buffer is handed out here; a part-filled one waits for
					// the next Add or for Finish.
					if (_ztream.avail_out == 0)
					{
						OnDataAvailable();
					}
				}
			}
			setChecksum(_ztream.adler);
		}

		public override void Finish()
		{
			int ret;
			// Zero is Z_OK: more output is pending; Z_STREAM_END (1) or an error ends the loop.
			do
			{
				ret = deflate(ref _ztream, (int)FlushTypes.Finish);
				OnDataAvailable();
			}
			while (ret == 0);
			setChecksum(_ztream.adler);
			// The reset keeps the native state for a new stream, while Checksum still holds this
			// stream's adler value.
			deflateReset(ref _ztream);
			resetOutput();
		}

		protected override void CleanUp()
		{
			deflateEnd(ref _ztream);
		}
	}
}
