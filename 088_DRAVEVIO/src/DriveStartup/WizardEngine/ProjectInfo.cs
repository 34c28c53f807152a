/*
 * Holds a project's file location, name and package version list, and derives the containing
 * directory from the location.
 */
using DRAVEVIO.WizardEngine.Api;
using System.Collections.Generic;
using System.IO;

namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public class ProjectInfo
    {
        public ProjectInfo()
        {
            PackagesInformations = new List<PackageInformation>();
        }

        /// <summary>
        /// Chaining to this() creates the list before the single package entry is added.
        /// </summary>
        public ProjectInfo(string location, string packageVersion, string stepsDefinition) : this()
        {
            Location = location;
            PackagesInformations.Add(new PackageInformation()
            {
                PackageVersion = packageVersion,
                StepsDefinitionVersion = stepsDefinition
            });
        }

        /// <summary>
        /// The base class answers false to both questions.
        /// </summary>
        public virtual bool IsMultiDriveProject() { return false; }
        public virtual bool IsCommonFieldReport() { return false; }

        /// <summary>
        /// Follows Location, so "C:\proj\a.prj" gives "C:\proj".
        /// </summary>
        public virtual string DirectoryPath => Path.GetDirectoryName(Location);

        public virtual string Location { get; set; }

        public virtual string Name { get; set; }

        public virtual List<PackageInformation> PackagesInformations { get; set; }
    }
}
