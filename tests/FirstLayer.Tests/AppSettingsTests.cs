using System;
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
            string key = "test-" + Guid.NewGuid().ToString("N");

            Assert.True(AppSettings.SetValue(key, "42"));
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
            Messager.Instance.Subscribe(onFailed);
            try
            {
                // The folder's own name as a key is saved but reported as failed.
                Assert.False(AppSettings.SetValue("E3", "x"));
                Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                Messager.Instance.Unsubscribe(onFailed);
            }

            Assert.Equal("Saving the settings failed for E3.", error);
        }
    }
}
