/*
 * Settings lookup that also holds the selected server region.
 */
using Core.Interfaces;
using Core.Utils;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IDibSettingsProvider : IConfigurationSettingsProvider
  {
    RegionDib DibServerLocation { get; set; }
  }
}
