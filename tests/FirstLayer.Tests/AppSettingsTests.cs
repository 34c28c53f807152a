/*
 * Checks the static AppSettings store. A value set, saved and reloaded comes back; a missing key
 * reads as null, and an empty key throws. A save that fails returns false and sends a
 * SaveSettingsFailedMessage through Messager.Instance. The second test puts a directory where the
 * settings file lives to make the save fail, and restores the file in finally.
 */
using System;
using System.IO;
using System.Threading;
using Dravevio.Tools.Common.AppSettings;
using Dravevio.Tools.Common.AppSettings.Messages;
using Dravevio.Tools.Common.Messaging;
using Xunit;

namespace FirstLayer.Tests
{
    public class AppSettingsTests
    {
        [Fact]
        public void ValueIsSavedToTheSettingsFileAndReadBackAfterReload()
        {
            // A key unique to this run cannot match a value left in the shared settings file.
            string key = "test-" + Guid.NewGuid().ToString("N");

            Assert.True(AppSettings.SetValue(key, "42"));
            // Reloading makes GetValue read what was written to the file, not only what is held in
            // memory.
            AppSettings.Reload();

            Assert.Equal("42", AppSettings.GetValue(key));
            Assert.Null(AppSettings.GetValue(key + "-missing"));
            Assert.Throws<ArgumentNullException>(() => AppSettings.GetValue(""));
        }

        [Fact]
        public void FailedSaveIsReportedThroughTheMessager()
        {
            string error = null;
            var received = new ManualResetEventSlim();
            // Delivery may be posted to the context the messager captured, so the test waits for it.
            Action<SaveSettingsFailedMessage> onFailed = m => { error = m.ErrorMessage; received.Set(); };
            // A folder where the settings file belongs makes the save fail; the file is put back after.
            AppSettings.Reload();
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "E3", "Reporting", "settings.xml");
            // The test needs the settings file to exist; its text is kept so it can be written
            // back.
            string saved = File.ReadAllText(file);
            File.Delete(file);
            Directory.CreateDirectory(file);
            Messager.Instance.Subscribe(onFailed);
            try
            {
                Assert.False(AppSettings.SetValue("failed-save", "x"));
                // Waits up to ten seconds, since delivery may come on another thread after
                // SetValue returns.
                Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                Messager.Instance.Unsubscribe(onFailed);
                // The directory has to go first, because a file cannot be written where a
                // directory of the same name exists.
                Directory.Delete(file);
                File.WriteAllText(file, saved);
            }

            // The error message names the settings file.
            Assert.Contains("settings.xml", error);
        }
    }
}
