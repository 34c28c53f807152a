/*
 * Stores offline reports: loads the list asynchronously, and saves or removes one report at a
 * time.
 */
using Core.Modules.DrivesInstalledBase.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IOfflineReportsProvider : IDisposable
  {
    Task<List<OfflineReport>> LoadAsync();

    void Remove(OfflineReport report);

    void Save(OfflineReport report);
  }
}
