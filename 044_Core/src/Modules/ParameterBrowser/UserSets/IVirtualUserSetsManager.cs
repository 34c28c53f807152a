/*
 * Declares the contract for managing virtual user sets keyed by a real drive identifier: enabling,
 * disabling or closing them all, and reaching each set's drives and parameter sources by index.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
	public interface IVirtualUserSetsManager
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
		void Dispose();
	}
}
