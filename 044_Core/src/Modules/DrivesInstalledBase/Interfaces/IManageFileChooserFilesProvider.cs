/*
 * Turns an offline report into a list of zip files for the file chooser.
 */
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.Providers;
using System;
using System.Collections.Generic;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IManageFileChooserFilesProvider : IDisposable
  {
    List<ZipManageFile> PrepareFiles(OfflineReport report);
  }
}
