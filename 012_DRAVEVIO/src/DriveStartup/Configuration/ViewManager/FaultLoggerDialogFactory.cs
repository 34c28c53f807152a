/*
 * Produces one fault logger dialog for each channel that the drive connectivity service reports.
 * Each dialog gets the shared language-change event, its channel, and the fault logger that the
 * provider returns for that channel. Creation is deferred, so the channel list is read when the
 * result is enumerated, not when Create is called. Enumerating again builds new dialogs against
 * whatever channels exist at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.ViewManager;

namespace DRAVEVIO.DriveStartup.Configuration.ViewManager
{
    public class FaultLoggerDialogFactory : IViewAffectedByConnectionRefreshFactory, IViewFactory
    {
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        private readonly IDriveConnectivityService _driveConnectivityService;
        private readonly IFaultLoggerProvider _faultLoggerProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultLoggerDialogFactory"/> class.
        /// </summary>
        public FaultLoggerDialogFactory(IDriveConnectivityService driveConnectivityService, IFaultLoggerProvider faultLoggerPriovider, ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        {
           _driveConnectivityService = driveConnectivityService;
           _faultLoggerProvider = faultLoggerPriovider;
           _applicationLanguageChangedEvent = applicationLanguageChangedEvent;
        }

        /// <summary>
        /// Create control
        /// </summary>
        public IEnumerable<System.Windows.Forms.Control> Create()
        {
            // If the service reports no channels, no dialogs are yielded.
            foreach (var channel in _driveConnectivityService.Channels)
            {
                var faultControl = new FaultLoggerDialog(_applicationLanguageChangedEvent);
                faultControl.Channel = channel;
                // The logger is looked up by the channel's node number and channel number
                // together.
                faultControl.FaultLogger = _faultLoggerProvider.GetFaultLogger(channel.NodeNumber, channel.ChannelNumber);
                // Text initialization runs only after Channel and FaultLogger are assigned, so
                // both are in place when it executes.
                faultControl.InitializeComponentText();
                yield return faultControl;
            }
        }
    }
}
