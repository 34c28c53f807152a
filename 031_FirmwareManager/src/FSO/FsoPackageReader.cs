/*
 * Opens a firmware package, expands it into zip entries and serves single entries decrypted.
 * Initialize first decompresses the file as a plain archive; if that yields no entries, it
 * decrypts the whole file with one configured key and decompresses the result. The flash script
 * entry is then read through GetContent and passed to the mapper, whose readiness sets
 * IsInitialized. GetContent resolves names through that mapper and decrypts each entry with a
 * second key.
 */
using Core.Lib.Files.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FirmwareManager.FSO
{

  internal class FsoPackageReader : IFsoPackageReader, IDisposable
  {
    private const string FlashScriptFileName = "FlashScript.fml";

    private readonly ICompressor m_Compressor;
    private readonly IFileSystem m_FileSystem;
    private readonly IFlashScriptMapper m_FlashScriptParser;
    private readonly Core.Lib.Interface.ICustomLogger m_Logger;
    private readonly Core.Interfaces.IConfigurationSettingsProvider m_SettingsProvider;
    private readonly Core.Lib.Streams.IStreamConverter m_StreamConverter;
    private readonly Core.Lib.Streams.IStreamProtection m_StreamProtection;
    /// <summary>
    /// Makes a second Dispose call do nothing.
    /// </summary>
    private bool m_Disposed;
    /// <summary>
    /// Shared by GetContent and both Initialize methods; its entries are disposed and the list is
    /// cleared at the start of each public Initialize call and on Dispose.
    /// </summary>
    private List<ZipStream> m_ZipStreams;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FsoPackageReader(
      ICompressor compressor,
      IFileSystem fileSystem,
      IFlashScriptMapper flashScriptParser,
      Core.Interfaces.IConfigurationSettingsProvider settingsProvider,
      Core.Lib.Streams.IStreamProtection streamProtection,
      Core.Lib.Streams.IStreamConverter streamConverter,
      Core.Lib.Interface.ICustomLogger logger)
    {
      m_Compressor = compressor;
      m_FileSystem = fileSystem;
      m_FlashScriptParser = flashScriptParser;
      m_SettingsProvider = settingsProvider;
      m_StreamProtection = streamProtection;
      m_StreamConverter = streamConverter;
      m_Logger = logger;

      m_ZipStreams = new List<ZipStream>();
    }

    public string FirmwarePackageName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    public bool IsInitialized { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Stream GetContent(string fsoFileName)
    {
      // The mapper may translate a requested name to a data file name; when it returns null, the
      // requested name is used unchanged.
      string fileName = m_FlashScriptParser.GetDataFileName(fsoFileName) ?? fsoFileName;
      // Matching is by case-insensitive suffix, so "a.bin" also matches "dir/a.bin", and the first
      // entry with that suffix wins.
      ZipStream zippedStream = m_ZipStreams.FirstOrDefault(x => x.FileName.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));

      // A missing entry, a null decryption result and an exception all yield Stream.Null rather
      // than null, so callers can read without null checks.
      if (zippedStream?.Stream == null)
      {
        return Stream.Null;
      }

      try
      {
        return m_StreamProtection.Decrypt(m_StreamConverter.ToMemoryStream(zippedStream.Stream), m_SettingsProvider["QualifierKey"]) ?? Stream.Null;
      }
      catch (Exception ex)
      {
        m_Logger.Error(ex.ToString());
        return Stream.Null;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize(string firmwarePath)
    {
      // Runs before the path checks, so a call with a bad path still drops the previous package
      // and leaves the reader uninitialized.
      Cleanup();

      if (string.IsNullOrWhiteSpace(firmwarePath))
      {
        const string Message = "Supplied firmwarePath is null or empty.";
        m_Logger.Warn(Message);
        return;
      }

      if (!m_FileSystem.File.Exists(firmwarePath))
      {
        m_Logger.Warn("Firmware package '" + firmwarePath + "' does not exist.");
        return;
      }

      FirmwarePackageName = firmwarePath;

      m_ZipStreams = Initialize();
      // m_ZipStreams must be assigned first because GetContent searches it; with no entries the
      // mapper receives Stream.Null.
      m_FlashScriptParser.Initialize(GetContent(FlashScriptFileName));
      IsInitialized = m_FlashScriptParser.IsInitialized;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected virtual void Dispose(bool disposing)
    {
      if (m_Disposed)
      {
        return;
      }

      if (disposing)
      {
        Cleanup();
      }

      m_Disposed = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Cleanup()
    {
      m_ZipStreams?.ForEach(x => x.Dispose());
      m_ZipStreams?.Clear();
      IsInitialized = false;
      FirmwarePackageName = string.Empty;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private List<ZipStream> Initialize()
    {
      try
      {
        List<ZipStream> zipStreams = m_Compressor.Decompress(FirmwarePackageName, false);

        // A null or empty result is taken to mean the file is not a plain archive, so the
        // encrypted path is tried next.
        if (zipStreams != null && zipStreams.Count > 0)
        {
          return zipStreams;
        }

        using (Stream stream = m_FileSystem.File.Open(FirmwarePackageName, FileMode.Open, FileAccess.Read))
        {
          MemoryStream encryptedStream = m_StreamProtection.Decrypt(stream, m_SettingsProvider["FirmwareEncryptionKey"]);
          return encryptedStream == null ? new List<ZipStream>() : m_Compressor.Decompress(encryptedStream, false);
        }
      }
      catch (Exception ex)
      {
        // Any failure is logged and yields an empty list, so the public Initialize still runs the
        // mapper.
        m_Logger.Error(ex.ToString());
        return new List<ZipStream>();
      }
    }
  }
}
