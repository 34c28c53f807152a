/*
 * Reads the firmware logs of the drive at a channel and node as zip stream entries.
 */
using Core.Lib.Files.Zip;
using System;
using System.Collections.Generic;

namespace Core.Interfaces
{
  public interface IFirmwareLogsReader : IDisposable
  {
    List<ZipStream> Read(int channel, int node);
  }
}
