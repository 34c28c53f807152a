/*
 * Reads a whole file into a rewound in-memory stream, and writes a stream's full content to a
 * file. Failures are logged through the injected logger instead of being thrown. Load returns
 * Stream.Null when it has nothing to give, and Save ignores exactly that instance, so passing a
 * failed load straight to Save writes no file.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Core.Lib.Interface;

namespace Core.Lib.Utils
{
	public class FileStreamProvider : IFileStreamProvider, IDisposable
	{
		private bool _disposed;
		private ICustomLogger _logger;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FileStreamProvider(ICustomLogger logger)
		{
			_logger = logger;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Dispose(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Stream Load(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				try
				{
					// The file is closed on leaving the using block, so the caller holds only the
					// memory copy and no file handle.
					using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
					{
						var memoryStream = new MemoryStream();
						fileStream.CopyTo(memoryStream);
						// Rewound so the caller reads from the first byte without seeking.
						memoryStream.Position = 0L;

						return memoryStream;
					}
				}
				catch (Exception ex)
				{
					_logger.Error(string.Format(GetString(13778), ex.ToString()));
				}

			}

			return Stream.Null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Save(Stream stream, string path)
		{
			// This is a reference comparison with the shared Stream.Null instance, which is the
			// value Load returns on an empty path or an error.
			if (stream == null || (object)stream == Stream.Null)
			{
				return;
			}

			if (string.IsNullOrEmpty(path))
			{
				return;
			}

			try
			{
				// The whole source is read from its start before the target is opened.
				var memoryStream = new MemoryStream();
				if (stream.CanSeek)
				{
					stream.Position = 0L;
				}
				stream.CopyTo(memoryStream);
				var bytes = memoryStream.ToArray();

				// FileMode.Create truncates an existing file or creates a new one.
				using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
				{
					fileStream.Write(bytes, 0, bytes.Length);
					// The source is closed only after a successful write; if anything throws, it
					// stays open.
					stream.Close();
				}
			}
			catch (Exception ex)
			{
				_logger.Error(string.Format(GetString(13836), ex.ToString()));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose(bool disposing)
		{
			// Calls after the first do nothing.
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				_logger = null;
			}

			_disposed = true;
		}

		private static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
