/*
 * Fetches a drive structure asynchronously by serial number.
 */
using Core.Modules.DrivesInstalledBase.Models;
using System;
using System.Threading.Tasks;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IDibDriveStructureProvider : IDisposable
  {
    Task<DIBDriveStructure> GetDriveStructureAsync(string serialNumber);
  }
}
