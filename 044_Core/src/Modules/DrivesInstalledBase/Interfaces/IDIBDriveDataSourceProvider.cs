using Core.CustomWizard.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  /// <summary>
  ///   Provides data from DIB structure.
  /// </summary>
  public interface IDIBDriveDataSourceProvider : IWizardDataSourceProvider
  {
    /// <summary>
    /// Returns whether the data could be used; values come from this structure.
    /// </summary>
    bool Initialize(DIBDriveStructure driveData);
  }
}
