/*
 * Reads and writes files on a drive node by delegating to an IServer, or to an
 * IBluetoothConnection for Bluetooth reads, and turns the returned bytes into streams or boolean
 * results. A backend result code of 0 means success. The read helpers turn any other code, or a
 * caught exception, into null, which the wrappers then map to Stream.Null or false. SetServer
 * swaps the backend, and Dispose drops it.
 */
using System;
using System.IO;
using Core.Bluetooth;
using Core.Interfaces;
using Core.Lib.Interface;

namespace Core.Common;

internal class DriveFileSystem : IDriveFileSystem, IDisposable
{
    private readonly ICustomLogger _logger;
    /// <summary>
    /// Only used when ReadFileContent gets isBluetoothDrive true; no member here passes true.
    /// </summary>
    private IBluetoothConnection _bluetoothConnection;
    private bool _disposedValue;
    /// <summary>
    /// Not readonly so that SetServer can replace it and Dispose can clear it; all writes and
    /// non-Bluetooth reads use the current instance.
    /// </summary>
    private IServer _server;

    public DriveFileSystem(IServer server, ICustomLogger logger, IBluetoothConnection bluetoothConnection)
    {
        _server = server;
        _logger = logger;
        _bluetoothConnection = bluetoothConnection;
    }

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Copies the file into target one byte at a time, without seeking or flushing target. An empty
    /// file also returns true, because only a null result counts as failure: a missing name, a
    /// nonzero code or an exception.
    /// </summary>
    public bool ReadFile(Stream target, string filename, int channel, int drivenode, string drive)
    {
        if (target is null || target == Stream.Null)
        {
            return false;
        }

        var fileContent = ReadFileContent(channel, drivenode, filename, drive);

        int byteCounter = 0;
        if (fileContent is not null)
        {
            var content = fileContent;
            for (; byteCounter < content.Length; byteCounter++)
            {
                target.WriteByte(content[byteCounter]);
            }

            return true;
        }

        return false;
    }

    public Stream ReadFileAsStream(int channel, int node, string fileName)
    {
        return ReadFileAsStream(channel, node, fileName, "");
    }

    /// <summary>
    /// An empty file and a failed read both give Stream.Null, so callers cannot tell them apart.
    /// </summary>
    public Stream ReadFileAsStream(int channel, int node, string fileName, string drive)
    {
        byte[] fileContent = ReadFileContent(channel, node, fileName, drive);

        if (fileContent is not null && fileContent.Length > 0)
        {
            return new MemoryStream(fileContent);
        }

        return Stream.Null;
    }

    /// <summary>
    /// Example: a result code of 3 returns null even if data was filled.
    /// </summary>
    public byte[] ReadFileContent(int channel, int node, string fileName, string drive, bool isBluetoothDrive = false)
    {
        if(string.IsNullOrEmpty(fileName))
        {
            return null;
        }

        try
        {
            if (isBluetoothDrive)
            {
                var result = _bluetoothConnection.ReadFile(channel, node, drive, fileName, out var data);
                return result == 0 ? data : null;
            }
            else
            {
                var result = _server.ReadFile(channel, node, drive, fileName, out var data);
                return result == 0 ? data : null;
            }
        }
        catch (Exception e)
        {
            _logger.Error(e.ToString());
            return null;
        }
    }

    public byte[] ReadFileContent(int channel, int node, string fileName)
    {
        return ReadFileContent(channel, node, fileName, "");
    }

    /// <summary>
    /// Unlike the overload above, this one passes fileType to the server and never uses Bluetooth.
    /// It logs a warning for an empty name and an error for a nonzero code.
    /// </summary>
    public byte[] ReadFileContent(int channel, int node, string fileName, string drive, int fileType)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            _logger.Warn("Tried to read a invalid filepath");
            return null;
        }

        try
        {
            byte[] fileContent;
            if (_server.ReadFile(channel, node, drive, fileType, fileName, out fileContent) == 0)
            {
                return fileContent;
            }
            else
            {
               _logger.Error($"ReadFileContent({fileName},{channel},{node},{fileType},{drive}) returned with error!");
                return null;
            }
       }
        catch (Exception exception)
        {
        _logger.Error(exception.ToString());
           return null;
       }
   }

    public void SetServer(IServer server)
    {
        _server = server;
    }

    /// <summary>
    /// A null or Stream.Null source still calls the server, sending an empty array.
    /// </summary>
    public bool WriteFile(MemoryStream source, int fileType, string fileName, int channel, int driveNode, string drive)
    {
        byte[] data;
        if (source is not null && source != Stream.Null)
        {
            source.Seek(0, SeekOrigin.Begin);
            data = source.ToArray();
        }
        else
        {
            data = new byte[0];
        }
        
        var result = _server.WriteFile(channel, driveNode, fileType, drive, fileName, data);
        _logger.Debug(string.Concat(new[] { "Result from writing stream is ", result.ToString(), " (opened file with ID ", fileName, ")" }));

        return result == 0;
    }

    /// <summary>
    /// Unlike the stream overload, this returns false without calling the server when data is null
    /// or the path is blank. The file type is fixed at 0.
    /// </summary>
    public bool WriteFile(byte[] data, string driveFilePath, int channel, int driveNode, string driveFileSystemIdentifier)
    {
        if (data is null || string.IsNullOrWhiteSpace(driveFilePath))
        {
            return false;
        }

        var result = _server.WriteFile(channel, driveNode, 0, driveFileSystemIdentifier, driveFilePath, data);
        _logger.Debug(string.Concat(new[] { "Result from writing stream is ", result.ToString(), " (opened file with ID ", driveFilePath, ")" }));

        return result == 0;
    }

    /// <summary>
    /// Releases only the server reference and leaves the logger and Bluetooth connection untouched;
    /// calls after the first do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposedValue)
        {
            if (disposing)
            {
                _server = null;
            }

            _disposedValue = true;
        }
    }
}
