using Core.CustomWizard.Models;
using System;

namespace Core.CustomWizard.Interfaces
{
  /// <summary>
  ///   Provides wizard configuration information for wizard which is used during firmware update process
  /// </summary>
  public interface IFirmwareUpdateWizardConfigurationProvider : IDisposable
  {
    /// <summary>
    /// Gives the template every firmware update run starts from.
    /// </summary>
    WizardConfiguration LoadTemplate();
  }
}
