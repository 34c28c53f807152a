/*
 * Declares a disposable manager of virtual user sets, keyed by a real drive's string identifier. A
 * caller enables a count of sets of one drive type, reaches each set by identifier and index as a
 * drive or a parameter source, and later disables or closes them.
 */
using Core.Lib.Interface;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public interface IVirtualUserSetsManager : IDisposable
    {
        bool IsAnyUserSetRunning { get; }
        int UserSetSeriesCount { get; }
        IGarrotroServer UserSetServer { get; }

        Task<bool> CloseAllVirtualUserSets();
        Task<bool> DisableVirtualUserSets(string realDriveIdentifier);
        Task<bool> EnableVirtualUserSets(string realDriveIdentifier, string virtualDriveType, int count);
        List<string> GetAvailableDriveTypes();
        IDeviceDrive GetDrive(string realDriveIdentifier, int index);
        IDriveParameterSource GetParameterSource(string realDriveIdentifier, int index);
        bool IsVirtualUserSetsEnabled(string realDriveIdentifier);
    }
}
