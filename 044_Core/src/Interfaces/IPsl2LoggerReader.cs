/*
 * Reads the Psl2 logger data of one drive into zip stream entries.
 */
using Core.Lib.Files.Zip;
using System;
using System.Collections.Generic;

namespace Core.Interfaces
{
  public interface IPsl2LoggerReader : IDisposable
  {
    List<ZipStream> Read(int channel, int node);
  }
}
