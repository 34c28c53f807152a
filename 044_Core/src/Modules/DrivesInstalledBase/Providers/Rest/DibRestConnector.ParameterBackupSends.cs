/*
 * Sends drive parameter backups to a REST service, either as a service event or as a package
 * uploaded for a drive serial number. Both paths first fetch the user profile through the
 * authorization wrapper and return early whenever CanContinueAsync yields a non-null result list.
 * Otherwise the final call's result is turned into the returned list by ProcessResults.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;

using Core.Modules.DrivesInstalledBase.Interfaces.Rest;

using Newtonsoft.Json.Linq;

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
	internal partial class DibRestConnector : IDibRestConnector, IDisposable
	{
		public async Task<List<Result>> SendParameterBackupAsync(DriveComposerServiceEvent serviceEvent, CancellationToken token)
		{
			if (serviceEvent == null)
				throw new ArgumentException("NULL");

			var profile = await CallServiceWithAuthorizationAsync(() => GetUserProfileAsync(token));

			// A null result means the profile check passed; anything else is returned as is.
			var continuationResults = await CanContinueAsync(profile, null, token);
			if (continuationResults != null)
				return continuationResults;

			var eventResult = await CallServiceWithAuthorizationAsync(() => SendParameterBackupAsync(serviceEvent, profile.Data, token));
			return ProcessResults(eventResult);
		}

		public async Task<List<Result>> SendParameterBackupAsync(string serialNumber, PackageDetails package, CancellationToken token)
		{
			if (package == null)
				throw new ArgumentException("NULL");

			if (String.IsNullOrEmpty(serialNumber))
				throw new ArgumentException("EMPTY");

			var profile = await CallServiceWithAuthorizationAsync(() => GetUserProfileAsync(token));

			var continuationResults = await CanContinueAsync(profile, null, token);
			if (continuationResults != null)
				return continuationResults;

			var packages = await CallServiceWithAuthorizationAsync(() => restServiceProvider.GetDIBPackagesAsync(serialNumber, token));

			// The package list must also pass this check before a version is chosen from it.
			continuationResults = await CanContinueAsync(packages, null, token);
			if (continuationResults != null)
				return continuationResults;

			package.Version = (packages?.Data?.LastOrDefault()?.Version ?? 0) + 1;

			// The version was set above to the last listed package's version plus one, so 4 gives
			// 5 and an empty or missing list gives 1.
			var eventResult = await CallServiceWithAuthorizationAsync(() => restServiceProvider.UploadDIBPackageAsync(serialNumber, package, profile.Data, token));
			return ProcessResults(eventResult);
		}
	}
}
