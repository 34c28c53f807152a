/*
 * Exposes the running and required core versions and picks a file's versioning handler.
 */
using System;

namespace DRAVEVIO.DriveStartup.Versioning
{
	public interface IVersioningService
	{
		Version ActualWizardCoreVersion { get; }

		Version RequiredWizardCoreVersion { get; set; }

		IVersioning GetVersioning(string filename);

	}

}
