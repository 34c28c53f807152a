using System;
using System.IO;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Safety;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using Tests.Shared;
using Unity;
using Unity.Extension;
using Unity.Lifetime;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The backup creator as Core's safety registrations make it, in a container that holds the shell's
    /// one event aggregator (registered as the bootstrapper registers it, under IEventAggregator only).
    /// </summary>
    public class SafetyBackupTests
    {
        [Fact]
        public void BackupRequestIsAnsweredOnTheShellsAggregator()
        {
            var container = new UnityContainer();
            container.RegisterInstance<ICustomLogger>(new CustomLoggerLog4Net());
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.AddExtension((UnityContainerExtension)Activator.CreateInstance(typeof(ISafetyBackupCreator).Assembly.GetType("Core.Safety.CoreSafetyBootstrapperExtension"), true));
            string file = Path.Combine(Path.GetTempPath(), "safety-backup.zip");
            // The safety module subscribes on the shell's aggregator so (SafetySettingModule2's constructor,
            // which does not run under Mono: the menu bar's members name WPF types).
            container.Resolve<IEventAggregator>().GetEvent<SafetyBackupRequestEvent>().Subscribe(request => request.Result = request.FilePath == file);
            var drive = Fake<IUiDrive>.Of((name, args) => name == "get_IsConnected" ? (object)true : null);

            Assert.True(container.Resolve<ISafetyBackupCreator>().CreateBackup(drive, file));
        }
    }
}
