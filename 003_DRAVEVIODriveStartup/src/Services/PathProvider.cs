/*
 * Derives folder and file paths for a project's attachments from its location and name, resolving
 * them through the injected file system abstraction. GetAttachmentsDirectoryPath gives the base
 * folder beside the project file. The MOR downloads and package paths nest a subfolder inside it
 * when GetMultiDrivePrefix yields a non-empty prefix from the configuration, and otherwise use
 * fixed names.
 */
namespace DRAVEVIO.DriveStartup.Services
{
  using System;
  using System.Globalization;
  using System.IO.Abstractions;
  using System.Text.RegularExpressions;

  using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
  using DRAVEVIO.DriveStartup.WizardEngine;
  using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
  using DRAVEVIO.Model.Configuration;

  public class PathProvider : IProjectPathProvider
  {
    private readonly IFileSystem filesystem;

    public PathProvider(IFileSystem fileSystem)
    {
      this.filesystem = fileSystem;
    }

    public string GetAttachmentsDirectoryPath(ProjectInfo project)
    {
      const string OriginalFolder = "_original";
      const string ProjectFileExtension = ".aqp";
      const string AlternativeProjectFileExtension = ".placeholder";

      var projectLocation = project.Location;
      var projectName = project.Name;

      // With a recognised extension, the name is replaced by the location minus its extension:
      // Location C:\P\a.aqp gives C:\P\a, and because that string is rooted, the Combine below
      // yields C:\P\a_attachments_original. A name without such an extension is used as it stands.
      if (this.filesystem.Path.GetExtension(projectName) == ProjectFileExtension
          || this.filesystem.Path.GetExtension(projectName) == AlternativeProjectFileExtension)
      {
        projectName = this.filesystem.Path.ChangeExtension(projectLocation, null);
      }

      var attachmentsPath = string.Format(CultureInfo.InvariantCulture, "{0}_attachments{1}", projectName, OriginalFolder);
      return this.filesystem.Path.Combine(this.filesystem.Path.GetDirectoryName(projectLocation), attachmentsPath);
    }

    public string GetAttachmentsDirectoryRelativePath(string file, string projectName)
    {
      const string OriginalFolder = "_original";

      // Only the file name is kept, so the result is relative: D:\x\r.pdf with project a gives
      // a_attachments_original\r.pdf, which GetFullPath can resolve against the project location.
      var originalFile = this.filesystem.Path.GetFileName(file);
      return this.filesystem.Path.Combine(projectName + "_attachments" + OriginalFolder, originalFile);
    }

    public string GetFullPath(string projectLocation, string projectRelativePath)
    {
      return this.filesystem.Path.Combine(this.filesystem.Path.GetDirectoryName(projectLocation), projectRelativePath);
    }

    public string GetMORDownloadsDirectoryPath(IConfiguration configuration, ProjectInfo project)
    {
      const string MORDownloadsRelativePath = @"MOR Downloads";
      var multiDrivePrefix = this.GetMultiDrivePrefix(configuration, project);
      var subFolder = MORDownloadsRelativePath;

      // A prefix X makes the subfolder X_attachmentsMOR Downloads, with no separator before the
      // fixed name.
      if (!string.IsNullOrEmpty(multiDrivePrefix))
      {
        subFolder = string.Format(CultureInfo.InvariantCulture, "{0}_attachments{1}", multiDrivePrefix, MORDownloadsRelativePath);
      }

      return this.filesystem.Path.Combine(this.GetAttachmentsDirectoryPath(project), subFolder);
    }

    public string GetMultiDrivePrefix(IConfiguration configuration, ProjectInfo project)
    {
      const string PrefixCleanupPattern = "placeholder";

      if (configuration == null)
      {
        return string.Empty; 
      }

      if (project == null)
      {
        return string.Empty;
      }

      // A prefix exists only for multi-drive or common field report projects whose configuration
      // holds a non-empty string under the auxiliary drive identifier; every other case yields an
      // empty string.
      if (!project.IsMultiDriveProject() && !project.IsCommonFieldReport())
      {
        return string.Empty;
      }

      if (!configuration.Contains(WellKnownConfigurationNames.MultiDriveAuxiliaryDriveIdentifier))
      {
        return string.Empty;
      }

      var multiDriveName = (string)configuration[WellKnownConfigurationNames.MultiDriveAuxiliaryDriveIdentifier].Value;

      if (string.IsNullOrEmpty(multiDriveName))
      {
        return string.Empty;
      }

      // The pattern has no regex metacharacters, so each literal occurrence of it is removed.
      return Regex.Replace(multiDriveName, PrefixCleanupPattern, string.Empty);
    }

    public string GetPackageAttachmentsDirectoryPath(IConfiguration configuration, ProjectInfo project)
    {
      var multiDrivePrefix = this.GetMultiDrivePrefix(configuration, project);

      if(!string.IsNullOrEmpty(multiDrivePrefix))
      {
        var subFolder = string.Format(CultureInfo.InvariantCulture, "{0}_attachments{1}", multiDrivePrefix, "_original");
        return this.filesystem.Path.Combine(this.GetAttachmentsDirectoryPath(project), subFolder);
      }
      else
      {
        return this.GetAttachmentsDirectoryPath(project);
      }
    }
  }
}
