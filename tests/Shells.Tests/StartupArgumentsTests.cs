/*
 * Tests DriveComposerArguments and its ABStartUpArgs. StartupFile writes an ABStartUp.xml with a
 * fixed instance identifier "#2" and the given save location, mode and target into a per-instance
 * temp folder, which Dispose deletes. One test checks that the command line is kept with no
 * startup file active. Another parses startup files into mode, target and location, and the last
 * checks that an unusable or missing file is refused with a message.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using Core.Lib.Interface;
using Core.Services;
using Core.Utils;
using Xunit;

namespace Shells.Tests
{
    /// <summary>
    /// The shells' start arguments: DriveComposerArguments as App.OnStartup builds it, and the startup file
    /// (an automation tool's "ABStartUp" file) that StartupArgsParser hands to its ABStartUpArgs.
    /// (StartupArgsParser itself holds WPF's XmlDataProvider-based LocalizationProvider: it cannot load under Mono.)
    /// </summary>
    public class StartupArgumentsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "shells-" + Guid.NewGuid().ToString("N"));

        public StartupArgumentsTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Every call overwrites the same ABStartUp.xml in dir.
        /// </summary>
        private string StartupFile(string saveLocation, string mode, string target)
        {
            string path = Path.Combine(dir, "ABStartUp.xml");
            File.WriteAllText(path, "<ABStartUpXMLFileItem><InstanceIdentifier>#2</InstanceIdentifier><ParameterFileSaveLocation>" + saveLocation
                + "</ParameterFileSaveLocation><StartUpMode>" + mode + "</StartUpMode><TargetDriveId>" + target + "</TargetDriveId></ABStartUpXMLFileItem>");
            return path;
        }

        [Fact]
        public void TheCommandLineIsKeptAndNoStartupFileIsGiven()
        {
            // The arguments are kept as given, and since no startup file is named, ABStartUpGiven
            // and IsActive stay false.
            var args = new DriveComposerArguments(new[] { "a.pdm", "b.workspace" }, new FileSystem());

            Assert.Equal(new[] { "a.pdm", "b.workspace" }, args.Args);
            Assert.False(args.ABStartUpArgs.ABStartUpGiven);
            Assert.False(args.ABStartUpArgs.IsActive);
            // The constructor without arguments gives an empty Args.
            Assert.Empty(new DriveComposerArguments(new FileSystem()).Args);
        }

        /// <summary>
        /// In the first case "Magnodrive" and a bracketed target give LineScope with the brackets
        /// dropped. In the second an unknown mode gives Normal and braces give UnitBackup. In the
        /// third an empty mode and a bare target give All with an empty id.
        /// </summary>
        [Theory]
        [InlineData("Magnodrive", "[Line15]", ABStartUpMode.Magnodrive, "Line15", ABTargetDriveIdType.LineScope)]
        [InlineData("other", "{Drive3}", ABStartUpMode.Normal, "Drive3", ABTargetDriveIdType.UnitBackup)]
        [InlineData("", "Drive3", ABStartUpMode.Normal, "", ABTargetDriveIdType.All)]
        public void TheStartupFileSetsModeAndTarget(string mode, string target, ABStartUpMode startUpMode, string targetId, ABTargetDriveIdType targetType)
        {
            var args = new DriveComposerArguments(new string[0], new FileSystem());

            // The save location is dir, which exists, so parsing succeeds and leaves the message
            // empty.
            Assert.True(args.ABStartUpArgs.ParseABStartupFile(StartupFile(dir, mode, target), out string message, new CustomLoggerLog4Net()));

            Assert.Equal(string.Empty, message);
            Assert.True(args.ABStartUpArgs.IsActive);
            Assert.Equal(startUpMode, args.ABStartUpArgs.StartUpMode);
            Assert.Equal(targetId, args.ABStartUpArgs.TargetDriveId);
            Assert.Equal(targetType, args.ABStartUpArgs.TargetDriveIdType);
            Assert.Equal("#2", args.ABStartUpArgs.InstanceIdentifier);
            // The file's ParameterFileSaveLocation is read back as ParameterFileOpenLocation.
            Assert.Equal(dir, args.ABStartUpArgs.ParameterFileOpenLocation);
        }

        [Fact]
        public void AStartupFileThatCannotBeUsedIsRefused()
        {
            var args = new DriveComposerArguments(new string[0], new FileSystem());

            // A save location that does not exist is refused with this exact message.
            Assert.False(args.ABStartUpArgs.ParseABStartupFile(StartupFile(Path.Combine(dir, "missing"), "Magnodrive", ""), out string message, new CustomLoggerLog4Net()));
            Assert.Equal("Parameterfile save location missmatch", message);

            // A missing file is caught and reported through the message instead of being thrown,
            // and IsActive stays false.
            Assert.False(args.ABStartUpArgs.ParseABStartupFile(Path.Combine(dir, "none.xml"), out message, new CustomLoggerLog4Net()));
            Assert.StartsWith("Exception in AB Startup", message);
            Assert.False(args.ABStartUpArgs.IsActive);
        }
    }
}
