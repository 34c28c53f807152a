using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    /// <summary>
    /// Where a project keeps its attachments, its downloads and the files it names relative to itself.
    /// </summary>
    public interface IProjectPathProvider
    {
        string GetAttachmentsDirectoryPath(ProjectInfo project);

        string GetAttachmentsDirectoryRelativePath(string file, string projectName);

        string GetFullPath(string projectLocation, string projectRelativePath);

        string GetMORDownloadsDirectoryPath(IConfiguration configuration, ProjectInfo project);

        string GetMultiDrivePrefix(IConfiguration configuration, ProjectInfo project);

        string GetPackageAttachmentsDirectoryPath(IConfiguration configuration, ProjectInfo project);
    }
}
