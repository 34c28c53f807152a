/*
 * Ensures attachment directories exist on disk whenever a project finishes loading. Execute only
 * registers a handler on ProjectLoadedEvent, so nothing is created during startup itself. Each
 * later publication calls OnProjectLoaded, which discards the payload and works from
 * projectManagementService.CurrentProject. For a project that passes IsCommonFieldReport, it
 * creates the project's attachments directory and then one directory per configuration from
 * configurationManager. pathProvider supplies every path and fileSystem does the disk work.
 */
using System.IO;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using Microsoft.Practices.Prism.PubSubEvents;
using System.IO.Abstractions;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    public class CreateAttachmentsFolders : IStartupTask
    {
        private readonly IConfigurationManager configurationManager;
        private readonly IEventAggregator eventAggregator;
        private readonly IProjectManagementService projectManagementService;
        private readonly IProjectPathProvider pathProvider;
        private readonly IFileSystem fileSystem;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CreateAttachmentsFolders(IEventAggregator eventAggregator, IProjectPathProvider pathProvider, IFileSystem fileSystem,
            IProjectManagementService projectManagementService, IConfigurationManager configurationManager)
        {
            this.projectManagementService = projectManagementService;
            this.fileSystem = fileSystem;
            this.pathProvider = pathProvider;
            this.configurationManager = configurationManager;
            this.eventAggregator = eventAggregator;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // Passing true makes Prism keep a strong reference to the handler, so the
            // subscription, and this task with it, stays alive after startup instead of being
            // garbage-collected.
            eventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(OnProjectLoaded, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateAttachmentsFolder()
        {
            string attachmentsFolder;

            // Projects that fail this check get no folders. The method reads CurrentProject when
            // the event is handled rather than using the event payload, so it acts on whatever
            // project is current at that moment.
            if (!projectManagementService.CurrentProject.IsCommonFieldReport())
                return;

            //project folder
            attachmentsFolder = pathProvider.GetAttachmentsDirectoryPath(projectManagementService.CurrentProject);

            if (!fileSystem.Directory.Exists(attachmentsFolder))
            {
                fileSystem.Directory.CreateDirectory(attachmentsFolder);
            }

            //configuration folders
            foreach (var config in configurationManager.GetAll())
            {
                // Each configuration is tried on its own: an exception while resolving or creating
                // one package folder is swallowed and the loop moves to the next. A failure on the
                // project folder above is not caught here and leaves the handler.
                try
                {
                    attachmentsFolder = pathProvider.GetPackageAttachmentsDirectoryPath(config, projectManagementService.CurrentProject);
                    if (!fileSystem.Directory.Exists(attachmentsFolder))
                    {
                        fileSystem.Directory.CreateDirectory(attachmentsFolder);
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnProjectLoaded(ProjectInfo _)
        {
            CreateAttachmentsFolder();
        }
    }
}
