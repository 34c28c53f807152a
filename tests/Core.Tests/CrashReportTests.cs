using System;
using System.IO;
using System.IO.Abstractions;
using Core.Common;
using Core.Lib.Emailing;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Tests.Shared;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// The Pro shell's crash handler (made as App.OnStartup makes it, with the error dialog and the mail
    /// sender standing in) on a fresh folder: Mono gives no common documents folder, so the handler's
    /// DRAVALIX folder falls in the working directory, made new here (so it runs when no other test does).
    /// </summary>
    [Collection(nameof(CrashReportTests))]
    public sealed class CrashReportTests : IDisposable
    {
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string directory = Path.Combine(Path.GetTempPath(), "crash-" + Guid.NewGuid().ToString("N"));

        public CrashReportTests()
        {
            Directory.CreateDirectory(directory);
            Environment.CurrentDirectory = directory;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(directory, true);
        }

        [Fact]
        public void CrashWritesItsReportAndHandsTheSenderAWellFormedMessage()
        {
            bool dialogShown = false;
            EmailDefinition sent = null;
            var dialog = Fake<IErrorDialogProvider>.Of((name, args) => dialogShown = true);
            var sender = Fake<IEmailSender>.Of((name, args) => { sent = (EmailDefinition)args[0]; return true; });
            var handler = new ExceptionHandler(DriveUserVersion.Pro, new FileSystem(), dialog, sender);
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "DRAVALIX");

            handler.HandleException(new InvalidOperationException("drive lost"), false);

            Assert.Contains("drive lost", File.ReadAllText(Path.Combine(folder, "VerticalGlaze_Exceptions.log")));
            Assert.True(dialogShown);
            Assert.Equal(new[] { "support@company.example" }, sent.Recipients);
            Assert.Equal("DRAVALIX CUSTOMER REPORT: TrackIQ Drive Exception", sent.Subject);
            Assert.StartsWith("TrackIQ Pro Application", sent.Body);
            string attachment = Assert.Single(sent.Attachments);
            Assert.Equal("VerticalGlaze_Exceptions_Reported.log", Path.GetFileName(attachment));
            Assert.Contains("drive lost", File.ReadAllText(attachment));
        }
    }

    [CollectionDefinition(nameof(CrashReportTests), DisableParallelization = true)]
    public sealed class CrashReportCollection
    {
    }
}
