/*
 * Answers two project-wide yes/no questions by scanning the packages in PackagesInformations. Only
 * packages that are DriveStartupPackage instances count, and any other package types are ignored.
 */
using System.Linq;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.DriveStartup.Services.ProjectManager
{
    public class DriveStartupProjectInfo : ProjectInfo
    {
        /// <summary>
        /// Returns true as soon as one drive-startup package is flagged as a common field report.
        /// Returns false when there are no packages or none of them is a DriveStartupPackage.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool IsCommonFieldReport()
            => PackagesInformations
                .Select(pck => pck.Package)
                .OfType<DriveStartupPackage>()
                .Any(pckg => pckg.IsCommonFieldReport);

        /// <summary>
        /// Every drive-startup package is checked, not only the first one, so a single
        /// multi-package entry marks the whole project as multi-drive.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool IsMultiDriveProject()
            => PackagesInformations
                .Select(pck => pck.Package)
                .OfType<DriveStartupPackage>()
                .Any(pckg => pckg.Multipackage);
    }
}
