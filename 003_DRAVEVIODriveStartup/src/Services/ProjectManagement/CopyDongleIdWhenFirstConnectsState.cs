/*
 * Handles connection and project events for a project whose dongle ids are taken from the drive on
 * connection. A connection copies the board's ids and closes communication if the copy fails.
 * Loading a project is decided by CompareProjectDongleId. After loading, a failed copy aborts with
 * a translated exception, while a successful one refreshes step states. Creating a project is
 * rejected in this state, and there is no re-entrancy guard as in the new-project state.
 */
using System;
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
    public class CopyDongleIdWhenFirstConnectsState : CopyDongleIdStateBase
    {
        public CopyDongleIdWhenFirstConnectsState(IDriveConnectivityService driveConnectivityService, IConfigurationManager configurationManager,
                                                IUIService uiService, IComponentScope<IWizardStep> stepsScope,
                                                IDongleIdAssignmentStrategyFactory dongleIdAssignmentStrategyFactory,
                                                DongleIdSetEvent dongleIdSetEvent, IEventAggregator eventAggregator, IDSLoggerManager loggerManager)
                                                : base(driveConnectivityService, configurationManager, uiService, stepsScope,
                                                dongleIdAssignmentStrategyFactory, dongleIdSetEvent, eventAggregator, loggerManager)
        {
        }

        /// <summary>
        /// Disconnection is ignored, and every connect notification triggers a fresh copy attempt.
        /// </summary>
        public override void OnConnectionChanged(bool isConnected)
        {
            // could copy dongle id means that operation was successful
            if(isConnected )
            {
                if(!CopyDongleIdsFromBoardIfConnected(false))
                {
                    m_driveConnectivityService.CloseCommunication();
                }
            }
        }

        public override void OnProjectCreated()
        {
            // Creating a project is not a valid event in this state, so any call fails
            // immediately.
            throw new InvalidOperationException();
        }

        public override void OnProjectLoaded()
        {
            // Unlike the new-project state, this does not check IsConnectedToDevice first, so a
            // failed copy always ends in the exception below.
            if(CopyDongleIdsFromBoardIfConnected(false))
            {
                // Step states are refreshed only after a successful copy, then the method returns
                // before the throw.
                RefreshStepsStates();
                return;
            }

            throw new Exception(Translator.Translate("#LID_MSG_CommunicationProblemWhenOpeningProject"));
        }

        public override bool OnProjectLoading(Project project)
        {
            // The returned flag decides whether loading may proceed, based on how the project's
            // dongle id compares with the connected drive.
            return CompareProjectDongleId(project);
        }
    }
}
