/*
 * Contract for the project currently open: its file name, packages and info, IsDirty with
 * MarkProjectDirty, and whether any project is present. Projects are created from info, opened
 * with an optional file name, renamed, fetched, or unloaded.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Packaging;

namespace DRAVEVIO.WizardEngine.Api.ProjectManagement
{
    public interface IProjectManagementService
    {
        string CurrentFile { get; }
        IPackage[] CurrentPackages { get; }
        ProjectInfo CurrentProject { get; }

        bool IsDirty { get; }
        bool IsProjectPresent { get; }

        void CreateNewProject(ProjectInfo projInfo);
        Project GetProject();

        void MarkProjectDirty();

        void OpenProject(Project project, string filename = null);

        void SetName(string name);
        void UnloadProject();
    }
}
