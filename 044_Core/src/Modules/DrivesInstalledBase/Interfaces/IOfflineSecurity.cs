/*
 * Reads a file from disk as a stream and writes an Ionic ZipFile to a path.
 */
using Ionic.Zip;
using System;
using System.IO;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IOfflineSecurity : IDisposable
  {
    Stream LoadFileFromDisk(string path);

    void SaveZipFile(ZipFile file, string path);
  }
}
