/*
 * Pairs a file name with an open Stream and releases them together. Close shuts the stream and
 * clears both properties.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Core.Lib.Files.Zip;

public class ZipStream : IDisposable
{
    private bool disposed;

    public string FileName { get; set; }
    public Stream Stream { get; set; }

    public void Close()
    {
        if (Stream != null)
        {
            Stream.Close();
            Stream = null;
        }

        FileName = null;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// The disposed flag makes later Dispose calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                Close();
            }

            disposed = true;
        }
    }
}
