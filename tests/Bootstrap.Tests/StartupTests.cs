/*
 * Tests the startup step that creates the app-data settings file. StartupExecutor must order tasks
 * by their ExecutionOrder rather than by array order: a task marked Order 5 and listed first still
 * finds the file that CreateAppDataSettingsFile makes. The creating task must leave an existing
 * file untouched, and a file cut off in the middle of an element must read as default settings
 * rather than fail. Provider builds a real file-system settings provider over a new temporary
 * folder for each test.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.Configuration.Settings.Storage;
using DRAVEVIO.DS.DriveStartup.Core.Settings;
using DRAVEVIO.DS.DriveStartup.Core.StartupTasks;
using DRAVEVIO.DriveStartup.Utils;
using Xunit;

namespace Bootstrap.Tests
{
    public class StartupTests
    {
        private sealed class TempStorage : IVersionedProductAppDataSettingsStorageProvider
        {
            /// <summary>
            /// GetRandomFileName gives a new name for each provider; the path is only named here,
            /// not created.
            /// </summary>
            public readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public string GetVersionedAppDataSettingsStoragePath() => Dir;
        }

        [ExecutionOrder(Order = 5)]
        private sealed class LaterTask : IStartupTask
        {
            public readonly List<bool> SawFile = new List<bool>();
            public string File;
            /// <summary>
            /// One entry per run, recording whether the settings file existed then; the single true
            /// expected means it ran once, after the file was made.
            /// </summary>
            public void Execute() => SawFile.Add(System.IO.File.Exists(File));
        }

        private static (DriveStartupAppDataSettingsProvider, IDSLoggerManager) Provider()
        {
            var fs = new FileSystem();
            var logger = new DSLoggerManager(null, "test", fs);
            return (new DriveStartupAppDataSettingsProvider(fs, logger, new TempStorage()), logger);
        }

        [Fact]
        public void Start_RunsTasksInExecutionOrder_SettingsFileFirst()
        {
            var (provider, logger) = Provider();
            var later = new LaterTask { File = provider.SettingsFilePath };
            var tasks = new IStartupTask[] { later, new CreateAppDataSettingsFile(new FileSystem(), provider) };

            new StartupExecutor(tasks, logger).Start();

            Assert.Equal(new[] { true }, later.SawFile);
        }

        [Fact]
        public void CreateAppDataSettingsFile_KeepsAnExistingFile()
        {
            var (provider, _) = Provider();
            File.WriteAllText(provider.SettingsFilePath, "kept");

            new CreateAppDataSettingsFile(new FileSystem(), provider).Execute();

            Assert.Equal("kept", File.ReadAllText(provider.SettingsFilePath));
        }

        [Fact]
        public void SettingsFileCutShortBySaveGivesDefaultSettings()
        {
            var (provider, _) = Provider();
            // The XML stops inside an element, as a save cut short would leave it; GetSettings
            // must still return settings, with an empty package list.
            File.WriteAllText(provider.SettingsFilePath, "<?xml version=\"1.0\"?>\n<ApplicationSettings><Install");

            var settings = provider.GetSettings();

            Assert.NotNull(settings);
            Assert.Empty(settings.InstalledPackages);
        }
    }
}
