/*
 * Decompresses zlib data through the native inflate functions of zlibwapi.dll, keeping stream
 * state in _ztream. The constructor initializes the stream, Add feeds input in chunks of at most
 * kBufferSize and hands output on through OnDataAvailable, Finish drains the rest, records the
 * Adler-32 value and resets the stream for another use, and CleanUp frees the native state.
 */
using System;
using System.Runtime.InteropServices;

namespace UffTool.ZLib
{
	public class Inflater : CodecBase
	{
		public Inflater()
		{
			// The version string and the marshalled size of ZStream let zlib check that this
			// struct layout matches the library.
			inflateInit_(ref _ztream, Deflater.ZLibVersion, Marshal.SizeOf(typeof(ZStream)));
			resetOutput();
		}

		/// <summary>
		/// zlib's Z_FINISH flush value; Add passes 0, the no-flush value.
		/// </summary>
		private const int ZFinish = 4;

		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl,CharSet=CharSet.Ansi)]
		private static extern int inflateInit_(ref ZStream strm,
			string vs,int sz);
		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl)]
		private static extern int inflate(ref ZStream strm,int flush);
		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl)]
		private static extern int inflateReset(ref ZStream strm);
		[DllImport("zlibwapi.dll",CallingConvention=CallingConvention.Cdecl)]
		private static extern int inflateEnd(ref ZStream strm);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Add(byte[] data, int offset, int count)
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

			int length = offset + count;
			int end = offset;
			int ret = 0;
			while (end < length)
			{
				copyInput(data, end, Math.Min(length - end, kBufferSize));
				ret = inflate(ref _ztream, 0);
				if (ret != 0)
				{
					end++;
				}
				else
				{
					// An avail_out of zero means the output buffer is full, so it is emptied
					// before inflate can continue.
					while (_ztream.avail_out == 0)
					{
						OnDataAvailable();
						ret = inflate(ref _ztream, 0);
					}
				}
				// Z_BUF_ERROR (-5) only means no progress was possible and is not fatal.
				if (ret < 0 && ret != -5)
				{
					throw new InvalidOperationException("inflate failed with code " + ret);
				}
				end += (int)_ztream.total_in;
			}
			setChecksum(_ztream.adler);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public override void Finish()
		{
			int ret;
			// Loops while inflate returns 0 (Z_OK); stream end or any error code stops it.
			do
			{
				ret = inflate(ref _ztream, ZFinish);
				OnDataAvailable();
			}
			while (ret == 0);

			setChecksum(_ztream.adler);
			// The reset keeps the allocated state but clears it, so later Add calls begin a new
			// stream.
			inflateReset(ref _ztream);
			resetOutput();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected override void CleanUp()
		{
			inflateEnd(ref _ztream);
		}

	}
}
