/*
 * Sends service event data, built from stored wizard values and sender arguments, and returns a
 * bool asynchronously.
 */
using Core.CustomWizard.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;
using System;
using System.Threading.Tasks;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IServiceEventDibSender : IDisposable
  {
    Task<bool> Send(IWizardComponentValueProvider provider, DibSenderInputArgs args);
  }
}
