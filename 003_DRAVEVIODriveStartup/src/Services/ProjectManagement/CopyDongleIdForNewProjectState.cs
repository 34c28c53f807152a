/*
 * Handles connection and project events while a new project is set up. Whenever a device is
 * connected, it tries to copy the board's dongle ids into the project through the base class. If
 * that copy reports failure, it closes communication with the drive. A connection change is
 * checked on every notification, a created or loaded project only when a device is already
 * connected. Project loading is never vetoed here. A guard flag makes OnConnectionChanged ignore
 * calls that arrive while an earlier call is still running.
 */
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    public class CopyDongleIdForNewProjectState : CopyDongleIdStateBase
    {
        /// <summary>
        /// Set for the duration of OnConnectionChanged so a nested call returns at once. It is
        /// cleared in a finally block so an exception cannot leave it stuck true and silence every
        /// later notification.
        /// </summary>
        private bool m_isHandlingDongleIdToken = false;

        public CopyDongleIdForNewProjectState(IDriveConnectivityService driveConnectivityService, IConfigurationManager configurationManager,
                                                IUIService uiService, IComponentScope<IWizardStep> stepsScope,
                                                IDongleIdAssignmentStrategyFactory dongleIdAssignmentFactory,
                                                DongleIdSetEvent dongleIdSetEvent, IEventAggregator eventAggregator, IDSLoggerManager loggerManager)
            : base(driveConnectivityService, configurationManager, uiService, stepsScope, dongleIdAssignmentFactory, dongleIdSetEvent, eventAggregator, loggerManager)
        {
        }

        /// <summary>
        /// A disconnection does nothing apart from setting and clearing the guard.
        /// </summary>
        public override void OnConnectionChanged(bool isConnected)
        {
            if(m_isHandlingDongleIdToken)
            {
                return;
            }

            try
            {
                m_isHandlingDongleIdToken = true;

                if(isConnected)
                {
                    var wasSuccesful = CopyDongleIdsFromBoardIfConnected(false);
                    if(!wasSuccesful)
                    {
                        m_driveConnectivityService.CloseCommunication();
                    }

                    // Returning inside the try still runs the finally block, so the guard is
                    // cleared on this path too.
                    return;
                }
            }
            finally
            {
                m_isHandlingDongleIdToken = false;
            }
        }

        /// <summary>
        /// Without a connected device there is nothing to copy, so the project keeps whatever
        /// dongle ids it has.
        /// </summary>
        public override void OnProjectCreated()
        {
            if(!m_driveConnectivityService.IsConnectedToDevice)
            {
                return;
            }

            if(!CopyDongleIdsFromBoardIfConnected(false))
            {
                m_driveConnectivityService.CloseCommunication();
            }
        }

        public override void OnProjectLoaded()
        {
            //take care not assign dongle if drive is not connected
            if(m_driveConnectivityService.IsConnectedToDevice)
            {
                // Same copy-or-close handling as a connection change, but only attempted when a
                // device is already connected.
                if(!CopyDongleIdsFromBoardIfConnected(false))
                {
                    m_driveConnectivityService.CloseCommunication();
                }
                return;
            }
        }

        /// <summary>
        /// Always allows loading without inspecting the project, unlike
        /// CopyDongleIdWhenFirstConnectsState, which compares dongle ids here.
        /// </summary>
        public override bool OnProjectLoading(Project project)
        {
            return false;
        }
    }
}
