/*
 * Controls the active drive from a toolbar: start, stop, coast stop, fault reset, reference
 * setting, and switching between local and remote control. Each command has its own Enable flag,
 * and ControlStateChangedEvent signals a change of state.
 */
using System;

namespace Core.Modules.DriveControlToolbar
{
  public interface IDriveControlManager : IDisposable
  {
    event EventHandler ControlStateChangedEvent;

    DriveStateInfo ActiveDriveState { get; set; }

    bool EnableCoastStop { get; set; }

    bool EnableLocalControl { get; set; }

    bool EnableReset { get; set; }

    bool EnableSetReference { get; set; }

    bool EnableStart { get; set; }

    bool EnableStop { get; set; }

    bool IsRequesting { get; }

    bool LocalRemoteControlControllable { get; }

    bool CoastStopActiveDrive();

    void RemoteReferenceToLocalControl();

    void RemoveActiveDriveFromLocalControl();

    bool ResetActiveDrivesFaults();

    void SetActiveDriveToLocalControl();

    void SetReferenceToActiveDrive(double value);

    bool StartActiveDrive();

    bool StopActiveDrive();
  }
}
