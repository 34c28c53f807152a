/*
 * Reads and writes files on a drive addressed by channel and node. Reads can return a stream or a
 * byte array, or copy into a caller's stream. SetServer supplies the server used for these calls.
 */
using Core.Lib.Interface;
using System;
using System.IO;

namespace Core.Interfaces
{
  public interface IDriveFileSystem : IDisposable
  {
    bool ReadFile(Stream target, string fileName, int channel, int driveNode, string drive);

    Stream ReadFileAsStream(int channel, int node, string fileName, string drive);

    // this override removes InterfaceWithState as dependency
    Stream ReadFileAsStream(int channel, int node, string fileName);

    /// <summary>
    /// isBluetoothDrive is optional and is false unless given.
    /// </summary>
    byte[] ReadFileContent(int channel, int node, string fileName, string drive, bool isBluetoothDrive = false);

    // this override removes InterfaceWithState as dependency
    byte[] ReadFileContent(int channel, int node, string fileName);

    /// <summary>
    /// Adds a numeric file type, which the stream-based WriteFile also takes.
    /// </summary>
    byte[] ReadFileContent(int channel, int node, string fileName, string drive, int fileType);

    void SetServer(IServer server);

    bool WriteFile(MemoryStream source, int fileType, string fileName, int channel, int driveNode,
        string drive);

    /// <summary>
    /// Writes raw bytes to a drive file path, naming the target file system by an identifier
    /// instead of a file type.
    /// </summary>
    bool WriteFile(byte[] data, string driveFilePath, int channel, int driveNode, string driveFileSystemIdentifier);
  }
}
