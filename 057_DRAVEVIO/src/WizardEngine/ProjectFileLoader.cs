/*
 * Loads project files through a serializer and saves the current project back to disk. A loaded
 * project can be rejected by a compatibility callback; otherwise it is opened in the project
 * management service. Saving renames the project after the file, serializes it and copies its
 * companion folder from the old location to the new one. It then updates the project location and
 * publishes a saved event. The loader subscribes to the before-closing event so that a dirty
 * project is saved on exit, and Dispose removes that subscription.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.DirectoryInfoBaseExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

using Microsoft.Practices.Prism.PubSubEvents;

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Abstractions;

namespace DRAVEVIO.WizardEngine
{
    public class ProjectFileLoader : IProjectFileLoader, IDisposable
    {
        private IFileSystem fileSystem;
        private IDSLoggerManager loggerManager;
        private ServiceFactory<IProjectManagementService> projectManagmentService;
        private IProjectSerializer projectSerializer;
        private ProjectSavedEvent projectSavedEvent;
        private IEventAggregator eventAggregator;

        [SuppressMessage("Style", "IDE0051:Remove unused private members", Justification = "It's used by Autofac."), System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "CA2214:Do not call overridable methods in constructors", Justification = "Method does not use state in derived class.")]
        public ProjectFileLoader(ServiceFactory<IProjectManagementService> projectManagmentService, IEventAggregator eventAggregator, IFileSystem fileSystem, IProjectSerializer projectSerializer, IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
            this.projectManagmentService = projectManagmentService;
            this.fileSystem = fileSystem;
            this.projectSerializer = projectSerializer;

            // The saved event is cached here so that SaveProjectToFile can publish it without
            // looking it up again.
            this.projectSavedEvent = eventAggregator.GetEvent<ProjectSavedEvent>();
            this.eventAggregator = eventAggregator;
            // This subscription holds a reference to this loader until Dispose unsubscribes it.
            this.eventAggregator?.GetEvent<BeforeApplicationClosingEvent>()?.Subscribe(ApplicationClosing);
        }

        public Project LoadFile(string filename, Func<Project, bool> checkProjectCompatiblity)
        {
            Project project = projectSerializer.Deserialize(filename);

            // A null callback skips the check. A false result returns null and the project is
            // never opened.
            if (checkProjectCompatiblity != null && !checkProjectCompatiblity(project))
            {
                return null;
            }

            projectManagmentService.Invoke().OpenProject(project, filename);
            return project;
        }

        public void SaveProjectToFile(string filename)
        {
            IProjectManagementService projectManagementService = projectManagmentService.Invoke();

            // The project name is the file name without its extension, so "C:\p\Motor.xml" gives
            // "Motor".
            string projectName = fileSystem.Path.GetFileNameWithoutExtension(filename);

            projectManagementService.SetName(projectName);

            Project project = (Project)projectManagementService.GetProject();

            projectSerializer.Serialize(project, filename);

            ProjectInfo projectInfo = (ProjectInfo)projectManagementService.CurrentProject;

            // This must run before Location is overwritten below. The copy reads
            // CurrentProject.Location as its source, and the equality check needs the old value.
            SaveProjectFileToProjectFolder(projectInfo.Location, filename, "Project.xml");

            projectInfo.Location = filename;
            projectSavedEvent.Publish(projectInfo);
        }

        private void ApplicationClosing(ApplicationClosingEventArgument c)
        {
            // The cast to ProjectManager is needed because IsDirty and CurrentFile are read from
            // that concrete type.
            ProjectManager projectManager = (ProjectManager)(object)projectManagmentService.Invoke();
            if (projectManager.CurrentProject != null && projectManager.IsDirty)
            {
                SaveProjectToFile(projectManager.CurrentFile);
            }
        }

        private void SaveProjectFileToProjectFolder(string oldLocation, string newLocation, string projectFilename)
        {
            ProjectInfo currentProject = (ProjectInfo)projectManagmentService.Invoke().CurrentProject;
            try
            {
                // When the file is saved to the same path, there is no companion folder to copy.
                // string.Equals here is an ordinal, case-sensitive comparison.
                if (string.Equals(newLocation, oldLocation))
                {
                    return;
                }

                loggerManager.LogInformation("Trying to save the project, which is already saved at new location. No save required {0} {1}", oldLocation == null ? "" : oldLocation, newLocation == null ? "" : newLocation);

                var oldFolder = GetDirectoryInfoBase(currentProject.Location, projectFilename);
                var newDestination = GetDirectoryInfoBase(newLocation, projectFilename);

                // The Copy extension receives the file system abstraction, so the copy goes
                // through fileSystem rather than System.IO directly.
                oldFolder.Copy(newDestination, fileSystem);
            }
            catch (Exception ex)
            {
                loggerManager.LogError("Failed to save the project as {0}. Error occrred while copying project file from {1}", newLocation, currentProject.Location);
                loggerManager.LogError(ex);
                // The rethrow makes SaveProjectToFile stop before it updates Location or publishes
                // the saved event.
                throw;
            }
        }
        
        /// <summary>
        /// Builds a folder path from the file's directory, the file name without its extension, and
        /// the suffix. For example, "C:\p\Motor.xml" with "Project.xml" gives
        /// "C:\p\MotorProject.xml", which is treated as a directory.
        /// </summary>
        private DirectoryInfoBase GetDirectoryInfoBase(string oldLocation, string projectFilename)
        {
            var sandboxProjectFile = fileSystem.FileInfo.FromFileName(oldLocation);
            string projectFileName = fileSystem.Path.GetFileNameWithoutExtension(sandboxProjectFile.Name) + projectFilename;
            string oldProjectXmlFile = fileSystem.Path.Combine(sandboxProjectFile.Directory.FullName, projectFileName);

            var destination = fileSystem.DirectoryInfo.FromDirectoryName(oldProjectXmlFile);
            return (DirectoryInfoBase)destination;
        }

        #region IDisposable Support

        /// <summary>
        /// Only managed references are released: the closing handler is unsubscribed and the fields
        /// are nulled. Calling it more than once is harmless because of the eventAggregator null
        /// check.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                projectManagmentService = null;
                projectSavedEvent = null;

                if (eventAggregator != null)
                {
                    eventAggregator.GetEvent<BeforeApplicationClosingEvent>()?.Unsubscribe(ApplicationClosing);
                }
                fileSystem = null;
                loggerManager = null;
                projectSerializer = null;
                eventAggregator = null;
            }
        }


        /// <summary>
        /// Cleanup
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
