/*
 * Requests a safety backup of a drive to a file by publishing a SafetyBackupRequestEvent through
 * the event aggregator. It then reads back the Result that a subscriber wrote into the same args
 * object.
 */
using Core.Lib.Safety;
using Microsoft.Practices.Prism.PubSubEvents;
using Core.Lib.Interface;

namespace Core.Safety
{
    public class SafetyBackupCreator : ISafetyBackupCreator
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ICustomLogger _logger;

        public SafetyBackupCreator(IEventAggregator eventAggregator, ICustomLogger logger)
        {
            _eventAggregator = eventAggregator;
            _logger = logger;
        }

        public bool CreateBackup(IUiDrive drive, string fileName)
        {
            if (drive == null)
                return false;

            var backupRequestEvent = new SafetyBackupRequestEventArgs();
            backupRequestEvent.Drive = drive;
            backupRequestEvent.FilePath = fileName;

            _eventAggregator.GetEvent<SafetyBackupRequestEvent>().Publish(backupRequestEvent);

            // Result stays false unless a handler set it during Publish. A disconnected drive
            // overrides it to false and logs an error, even when the handler reported success.
            var result = backupRequestEvent.Result;

            if (drive.IsConnected == false)
            {
                _logger.Error(Resources.Resources.LoadFAUError_NotConnected);
                result = false;
            }

            return result;
        }
    }
}
