/*
 * Reads a drive's parameter structure by serial number through the REST connector, running the
 * call under a cancellable progress display. Exceptions from the read do not reach callers of
 * GetDriveStructureAsync. Cancellation maps to DIBDriveStructure.Canceled, and any other error is
 * logged and maps to DIBDriveStructure.Empty, so callers must compare the result against those
 * values. Dispose disposes the REST connector and message window provider and only clears its
 * other references.
 */
using System;
using System.Threading.Tasks;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Utils.Interfaces;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class DibDriveStructureProvider : IDibDriveStructureProvider
    {
        private IActionWithProgressProvider actionWithProgressProvider;

        private IDibRestConnector dibRestConnector;

        private bool disposed;
        private LocalizationProvider localizationProvider;
        private ICustomLogger logger;

        private IMessageWindowProvider messageWindowProvider;

        public DibDriveStructureProvider(LocalizationProvider localizationProvider,
            IActionWithProgressProvider actionWithProgressProvider,
            IDibRestConnector dibRestConnector,
            IMessageWindowProvider messageWindowProvider,
            ICustomLogger logger)
        {
            this.localizationProvider = localizationProvider;
            this.actionWithProgressProvider = actionWithProgressProvider;
            this.dibRestConnector = dibRestConnector;
            this.messageWindowProvider = messageWindowProvider;
            this.logger = logger;
        }

        /// <summary>
        ///     Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// The token supplied by the progress provider is passed to the REST read so cancelling the
        /// progress display can stop the request. A resulting TaskCanceledException maps to
        /// Canceled rather than Empty.
        /// </summary>
        public async Task<DIBDriveStructure> GetDriveStructureAsync(string serialNumber)
        {
            try
            {
                return await this.actionWithProgressProvider.ProgressWithCancellation(
                           async (token) =>
                               await this.dibRestConnector.ReadDriveParametersAsync(serialNumber, token),
                           string.Format(this.localizationProvider.GetTranslation("LocCommon0201"), "LocCommon0075"),
                           this.localizationProvider.GetTranslation("LocCommon0340"),
                           false,
                           false,
                           false);
            }
            catch (TaskCanceledException)
            {
                // Cancellation is treated as a normal outcome, so it returns the Canceled value
                // without logging.
                return DIBDriveStructure.Canceled;
            }
            catch (Exception e)
            {
                // The full exception text, including the stack trace, is logged because the caller
                // only receives Empty.
                this.logger.Error(e.ToString());
                return DIBDriveStructure.Empty;
            }
        }

        /// <summary>
        /// Repeated calls return early through the disposed flag. Only the connector and message
        /// window provider are disposed here; the localization, progress and logger references are
        /// just set to null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                this.actionWithProgressProvider = null;
                this.localizationProvider = null;
                
                if (this.dibRestConnector != null)
                {
                    this.dibRestConnector.Dispose();
                    this.dibRestConnector = null;
                }

                if (this.messageWindowProvider != null)
                {
                    this.messageWindowProvider.Dispose();
                    this.messageWindowProvider = null;
                }

                this.logger = null;
            }

            // Set even when disposing is false so that a later call does not run the release
            // again.
            this.disposed = true;
        }
    }
}
