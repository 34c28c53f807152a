/*
 * Authentication window contract that exposes the resulting code and whether the user closed the
 * window.
 */
using Core.Lib.Interface;
using System;
using System.ComponentModel;

namespace Core.Modules.DrivesInstalledBase.Interfaces
{
  public interface IDibAuthenticationProvider : IBaseWindowProvider, IDisposable, INotifyPropertyChanged
  {
    bool ClosedByUser { get; }

    string Code { get; }
  }
}
