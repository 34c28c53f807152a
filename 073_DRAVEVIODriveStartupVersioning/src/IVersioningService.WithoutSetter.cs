/*
 * Exposes required and actual WizardCore versions and resolves the IVersioning to use for a given
 * file name.
 */
using System;

namespace DRAVEVIO.DriveStartup.Versioning
{
	public interface IVersioningService
	{
		Version RequiredWizardCoreVersion { get; }

		Version ActualWizardCoreVersion { get; }

		IVersioning GetVersioning(string fileName);
	}
}
