/*
 * Startup task that wires script encryption to project saves. Execute builds one
 * EncryptScriptsOnSaveTask from the injected services and subscribes its Execute to
 * ProjectSavedEvent, so each saved ProjectInfo starts an encryption pass.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using System.IO.Abstractions;

namespace DRAVEVIO.DS.StepDesigner.AppStartupTasks
{
    public class HookUpEncryptFileTask : IStartupTask
    {
        private readonly IEventAggregator _agregator;
        private readonly FileEncryptionService _fileEncryptionService;
        private readonly IFileSystem _fileSystem;
        private readonly IDSLoggerManager _logger;

        public HookUpEncryptFileTask(IEventAggregator eventAggregator, FileEncryptionService fileEncryptionService, IFileSystem fileSystem, IDSLoggerManager loggerManager)
        {
            _agregator = eventAggregator;
            _fileEncryptionService = fileEncryptionService;
            _fileSystem = fileSystem;
            _logger = loggerManager;
        }
        public void Execute()
        {
            EncryptScriptsOnSaveTask encryptScriptsOnSaveTask = new EncryptScriptsOnSaveTask(_fileEncryptionService, _fileSystem, _logger);
            // BackgroundThread keeps encryption off the publisher's thread; true keeps a strong
            // reference, since nothing else holds the new task object.
            _agregator.GetEvent<ProjectSavedEvent>().Subscribe(encryptScriptsOnSaveTask.Execute, ThreadOption.BackgroundThread, true);
        }
    }
}
