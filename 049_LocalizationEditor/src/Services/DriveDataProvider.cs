/*
 * Reads and writes drive texts and files through an OPC server, addressing each drive by channel
 * and node. File failures are logged, not thrown: a failed read returns null, and a failed write
 * returns false. A successful write also triggers an activation write on the drive.
 */
using System;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper;

namespace LocalizationEditor.Services
{
    public class DriveDataProvider : IDriveDataProvider, IDisposable
    {
        private bool disposed = false;
        private ICustomLogger _logger;
        private IServer _server;

        #region Public Methods

        // Public implementation of Dispose pattern callable by consumers.
        public void Dispose()
        {
            Dispose(true);
        }

        public DriveDataProvider(ICustomLogger logger, IServer server)
        {
            _logger = logger;
            _server = server;
        }

        public string GetDefaultText(int channel, int node, uint textId)
        {
            return _server.GetDefaultText(channel, node, textId);
        }

        public byte[] GetFileContent(int channel, int node, string fileName)
        {
            byte[] data = null;
            // A status of 0 means success; any other status falls through to the warning and a
            // null result.
            if (_server.ReadFile(channel, node, "", fileName, out data) == 0)
            {
                return data;
            }

            _logger.Warn(string.Format(Telegram.Drive_ReadFileError, fileName, channel, node));
            return null;
        }

        public string GetText(int channel, int node, uint textId)
        {
            return _server.GetText(channel, node, textId);
        }

        public bool UpdateFileContent(int channel, int node, string fileName, byte[] fileContent)
        {
            // A nonzero status means the write failed, so activation is skipped.
            if (_server.WriteFile(channel, node, 0, "", fileName, fileContent) != 0)
            {
                _logger.Warn(string.Format(Telegram.Drive_WriteFileError, fileName, channel, node));
                return false;
            }

            UpdateFileInDrive(channel, node);
            return true;
        }
        #endregion

        #region Protected Methods

        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // After this, any public method call throws NullReferenceException because the
                // server field is null.
                _server = null;
                _logger = null;
            }

            disposed = true;
        }
        #endregion

        #region Private Methods

        private void UpdateFileInDrive(int channel, int node)
        {
            string itemAddress;
            // Only drives of this type get the activation write; any other drive, or none, returns
            // silently.
            if (!(_server.GetDrive(channel, node) is OpcDriveACSX80 drive))
            {
                return;
            }

            itemAddress = string.Format(Telegram.Drive_ActiveFileItem, channel, node);
            // Writes the value 1 as an unsigned 16-bit integer to the drive item; a failure is
            // only logged, so UpdateFileContent still returns true.
            if (!drive.WriteValueInFormat(itemAddress, 1, OPC_COM_VARENUM.VT_UI2))
                _logger.Warn(string.Format(Telegram.Drive_ActivateFileSetupError, channel, node));
        }
        #endregion
    }
}
