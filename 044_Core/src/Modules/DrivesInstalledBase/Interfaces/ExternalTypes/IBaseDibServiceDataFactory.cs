/*
 * Prepared by Initialize with a wizard value provider and sender arguments; Initialized reports
 * whether that has happened.
 */
using Core.CustomWizard.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;
using System;

namespace Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes
{
  public interface IBaseDibServiceDataFactory : IDisposable
  {
    bool Initialized { get; }

    void Initialize(IWizardComponentValueProvider provider, DibSenderInputArgs args);
  }
}
